// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// RectTransform): a plain object tree with components found by type and Unity's life cycle driven by Engine.
// No rendering. Written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_bDestroyed;
		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.m_bDestroyed, bn = ReferenceEquals(b, null) || b.m_bDestroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			// Destruction is immediate here: the object reads as null and OnDisable and OnDestroy
			// run at once, while Unity waits until the end of the frame; a Transform is only
			// marked destroyed, where Unity refuses to destroy it.
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
			else obj.m_bDestroyed = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Only a prefab template can be copied, as Clone throws for any other object, while
			// Unity clones any live object.
			GameObject go = src.Clone();
			if (parent != null) go.transform.SetParent(parent, false);
			if (original is GameObject) return go as T;
			return go.GetComponent(original.GetType()) as T;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T o = Instantiate(original, null);
			Transform t = (o as GameObject)?.transform ?? (o as Component).transform;
			t.position = position;
			t.localRotation = rotation;
			return o;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.All().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in GameObject.All())
			{
				T c = go.GetComponent<T>();
				if (c != null && go.activeInHierarchy) return c;
			}
			return null;
		}
	}

	/// <summary>A node of the object tree with its components; its transform is always a RectTransform.</summary>
	public class GameObject : Object
	{
		internal static readonly List<GameObject> s_Roots = new List<GameObject>();
		internal readonly List<Component> m_Components = new List<Component>();
		internal Func<GameObject> m_Prefab;     // set on a prefab template: how to build a fresh copy
		internal SceneManagement.Scene m_Scene;
		bool m_bActive = true;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			RectTransform t = new RectTransform();
			t.m_GameObject = this;
			m_Components.Add(t);
			m_Scene = SceneManagement.SceneManager.s_Building;
			s_Roots.Add(this);
			foreach (Type c in components) AddComponent(c);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public bool activeSelf { get { return m_bActive; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_bDestroyed || m_Prefab != null) return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.m_bActive) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_bActive == value) return;
			bool before = activeInHierarchy;
			m_bActive = value;
			bool after = activeInHierarchy;
			if (before != after) Engine.ActiveChanged(this, after);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.Added(c);
			return c;
		}
		internal void RemoveComponent(Component c)
		{
			Engine.Removed(c);
			m_Components.Remove(c);
			c.m_bDestroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && m_Prefab == null) return;
			list.AddRange(m_Components.OfType<T>());
			foreach (Transform t in transform.m_Children.ToArray()) t.gameObject.Collect(list, includeInactive);
		}

		/// <summary>The first active object in the world with this name.</summary>
		public static GameObject Find(string name)
		{
			// Matches the whole name only, unlike Unity, which reads a name containing '/' as a
			// path through the hierarchy.
			return All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		internal static IEnumerable<GameObject> All()
		{
			foreach (GameObject r in s_Roots.ToArray())
				foreach (GameObject g in r.Tree()) yield return g;
		}
		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform t in transform.m_Children.ToArray())
				foreach (GameObject g in t.gameObject.Tree()) yield return g;
		}

		public void SendMessage(string method, object value)
		{
			// A method that no behaviour has is skipped in silence, unlike Unity's default, which
			// logs an error when nothing receives the message.
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour) Engine.Call(c, method, value);
		}

		internal void DestroyTree()
		{
			if (m_bDestroyed) return;
			if (activeInHierarchy) Engine.ActiveChanged(this, false);
			foreach (Transform t in transform.m_Children.ToArray()) t.gameObject.DestroyTree();
			foreach (Component c in m_Components.ToArray()) { Engine.Removed(c); c.m_bDestroyed = true; }
			if (transform.parent != null) transform.parent.m_Children.Remove(transform);
			s_Roots.Remove(this);
			m_bDestroyed = true;
		}

		/// <summary>A fresh copy: a prefab template is built anew by its builder.</summary>
		internal GameObject Clone()
		{
			if (m_Prefab == null) throw new NotSupportedException("Instantiate of a non-prefab object: " + name);
			GameObject go = m_Prefab();
			go.name = name + "(Clone)";
			Engine.Flush();
			return go;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		bool m_bEnabled = true;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value) return;
				m_bEnabled = value;
				if (gameObject.activeInHierarchy && this is MonoBehaviour) Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
		public bool isActiveAndEnabled { get { return m_bEnabled && gameObject.activeInHierarchy; } }
	}

	public sealed class WaitForSeconds
	{
		internal float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}
	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal object m_Wait;
		internal float m_fUntil;
		internal bool m_bDone;
		internal int m_nFrame;
		internal static readonly object s_Frame = new object();
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal bool m_bAwoken, m_bStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Starts even on an inactive object, where Unity refuses with an error; the run to the
			// first yield happens here at once, as in Unity.
			Coroutine co = new Coroutine { m_Owner = this, m_Routine = routine };
			m_Coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public void StopCoroutine(Coroutine co) { if (co != null) { co.m_bDone = true; m_Coroutines.Remove(co); } }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }
		public int childCount { get { return m_Children.Count; } }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		public Vector3 position
		{
			// Parent rotation plays no part: world position is parent position plus parent scale
			// times local position, where Unity also rotates by the parent, e.g. local (1, 0, 0)
			// under a parent at (10, 0, 0) with scale 2 gives (12, 0, 0) whatever the rotation.
			get { return m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition); }
			set { localPosition = m_Parent == null ? value : Vector3.Scale(value - m_Parent.position, Inverse(m_Parent.lossyScale)); }
		}
		static Vector3 Inverse(Vector3 v) { return new Vector3(v.x == 0 ? 0 : 1 / v.x, v.y == 0 ? 0 : 1 / v.y, v.z == 0 ? 0 : 1 / v.z); }
		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			bool before = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			else GameObject.s_Roots.Remove(gameObject);
			m_Parent = p;
			if (p != null) p.m_Children.Add(this);
			else GameObject.s_Roots.Add(gameObject);
			if (worldPositionStays) position = world;
			bool after = gameObject.activeInHierarchy;
			if (before != after) Engine.ActiveChanged(gameObject, after);
		}
		/// <summary>
		/// A root object keeps its place, unlike Unity, which also reorders root objects.
		/// </summary>
		public void SetAsLastSibling() { if (m_Parent != null) { m_Parent.m_Children.Remove(this); m_Parent.m_Children.Add(this); } }
		public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
	}

	public class RectTransform : Transform
	{
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
	}
}
