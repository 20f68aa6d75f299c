// Stand-in for Unity's scene loading: a scene is built at the next frame by the builder the host registered for its
// name, each load in the order it was asked for; unloading destroys what the scene built. SceneFill does what Unity's
// deserialisation of a scene does for the game's components. Written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Additive }

	public class Scene
	{
		public string name { get; internal set; }
		public GameObject[] GetRootGameObjects() { return GameObject.s_Roots.Where(g => g.m_Scene == this).ToArray(); }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<(Scene scene, AsyncOperation op)> s_Pending = new List<(Scene, AsyncOperation)>();
		static readonly List<Scene> s_Loaded = new List<Scene>();
		internal static Scene s_Building;

		/// <summary>The host's side: what building the named scene does.</summary>
		public static void Register(string name, Action build) { s_Builders[name] = build; }
		internal static void Reset() { s_Pending.Clear(); s_Loaded.Clear(); s_Building = null; }

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			if (!s_Builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered by the host");
			AsyncOperation op = new AsyncOperation();
			s_Pending.Add((new Scene { name = name }, op));
			return op;
		}
		/// <summary>Builds the scene now (the host's first scene).</summary>
		public static void LoadScene(string name) { LoadSceneAsync(name, LoadSceneMode.Additive); BuildPending(); }

		public static AsyncOperation UnloadSceneAsync(string name)
		{
			Scene s = s_Loaded.LastOrDefault(x => x.name == name);
			if (s != null)
			{
				foreach (GameObject g in s.GetRootGameObjects()) Object.Destroy(g);
				s_Loaded.Remove(s);
			}
			return new AsyncOperation { isDone = true };
		}

		internal static void BuildPending()
		{
			while (s_Pending.Count > 0)
			{
				var (scene, op) = s_Pending[0];
				s_Pending.RemoveAt(0);
				s_Building = scene;
				Engine.s_nDeferAwake++;
				try { s_Builders[scene.name](); }
				finally { Engine.s_nDeferAwake--; s_Building = null; }
				s_Loaded.Add(scene);
				Engine.Flush();
				op.isDone = true;
			}
		}
	}

	/// <summary>
	/// What Unity's deserialisation of a scene gives a component: every unset public field of a UI type, a
	/// GameObject, a Transform or an array or list of them gets fresh child objects (arrays at their declared
	/// length, or the length given); a GameObject field may be named to carry a component, which is filled too.
	/// </summary>
	public static class SceneFill
	{
		public static void Fill(Component c, Dictionary<string, int> lengths = null, Dictionary<string, Type> carries = null)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || f.IsLiteral) continue;
				Type t = f.FieldType;
				int n = 0;
				lengths?.TryGetValue(f.Name, out n);
				carries ??= new Dictionary<string, Type>();
				carries.TryGetValue(f.Name, out Type carry);
				if (t == typeof(string)) { if (f.GetValue(c) == null) f.SetValue(c, ""); continue; }
				if (t == typeof(string[])) { string[] sa = (string[])f.GetValue(c); if (sa != null) for (int i = 0; i < sa.Length; i++) sa[i] ??= ""; continue; }
				if (carry != null && !Fillable(t.IsArray ? t.GetElementType() : t)) t = t.IsArray ? carry.MakeArrayType() : carry;
				if (t.IsArray && Fillable(t.GetElementType()))
				{
					Array a = (Array)f.GetValue(c);
					if (a == null || (n > 0 && a.Length != n))
					{
						Array b = Array.CreateInstance(t.GetElementType(), n > 0 ? n : (a?.Length ?? 0));
						if (a != null) Array.Copy(a, b, Math.Min(a.Length, b.Length));
						a = b;
						f.SetValue(c, a);
					}
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) == null || (a.GetValue(i) is Object o && o == null)) a.SetValue(Make(c, f.Name + i, t.GetElementType(), carry), i);
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Fillable(t.GetGenericArguments()[0]))
				{
					IList l = (IList)f.GetValue(c);
					if (l == null) { l = (IList)Activator.CreateInstance(t); f.SetValue(c, l); }
					while (l.Count < n) l.Add(Make(c, f.Name + l.Count, t.GetGenericArguments()[0], carry));
				}
				else if (Fillable(t) && (f.GetValue(c) == null || (f.GetValue(c) is Object o && o == null)))
					f.SetValue(c, Make(c, f.Name, t, carry));
			}
		}

		static bool Fillable(Type t)
		{
			if (t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t)) return true;
			if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) return false;
			if (t.Namespace == null) return t.Name != "Touch" && !Below(t, "PageAbstract");
			string ns = t.Namespace;
			return ns.StartsWith("UnityEngine.UI") || ns.StartsWith("UnityEngine.EventSystems") || t == typeof(CanvasGroup) || t == typeof(Canvas)
				|| ns == "DG.Tweening";
		}

		static bool Below(Type t, string name) { for (; t != null; t = t.BaseType) if (t.Name == name) return true; return false; }

		/// <summary>A child object named after the field, carrying the component the field wants.</summary>
		public static object Make(Component owner, string name, Type t, Type carry = null)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			if (t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t))
			{
				if (carry != null) Fill(go.AddComponent(carry));
				return t == typeof(GameObject) ? go : (object)go.transform;
			}
			Component c = UI.Defaults.Add(go, t);
			if (!(t.Namespace ?? "").StartsWith("UnityEngine")) Fill(c);
			return c;
		}
	}
}
