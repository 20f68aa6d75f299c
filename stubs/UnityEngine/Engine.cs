// Stand-in for the Unity player loop: a simulated clock that moves only when the host steps a frame, and Unity's
// order of calls (Awake, OnEnable, Start, Update, coroutines, LateUpdate, OnGUI once per queued key event).
// Methods are found by name whatever their access, as Unity does. Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingAwake = new List<MonoBehaviour>();
		static readonly List<Action<float>> s_Updaters = new List<Action<float>>();
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		internal static int s_nDeferAwake;

		/// <summary>Exceptions thrown by the game's calls since the last Reset.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>True once Application.Quit was called.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>Seconds one Step moves the clock.</summary>
		const float FRAME = 1f / 60f;

		/// <summary>Forgets every object and setting: a fresh world (tests call it before each start).</summary>
		public static void Reset()
		{
			foreach (GameObject g in GameObject.s_Roots.ToArray()) g.DestroyTree();
			GameObject.s_Roots.Clear();
			s_Behaviours.Clear(); s_PendingAwake.Clear(); s_Updaters.Clear();
			s_nDeferAwake = 0;
			Errors.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			SceneManagement.SceneManager.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Screen.fullScreen = false;
		}

		/// <summary>Something that moves every frame outside the objects (tween engines register here); adding one
		/// that is already there does nothing, so a tween engine can add itself again after a Reset.</summary>
		public static void AddUpdater(Action<float> update) { if (!s_Updaters.Contains(update)) s_Updaters.Add(update); }

		/// <summary>One frame of the player loop.</summary>
		public static void Step()
		{
			Time.Advance(FRAME);
			Input.BeginFrame();
			SceneManagement.SceneManager.BuildPending();
			foreach (MonoBehaviour b in Live()) if (!b.m_bStarted && b.m_bAwoken) { b.m_bStarted = true; Call(b, "Start", null); }
			foreach (MonoBehaviour b in Live()) if (b.m_bStarted) Call(b, "Update", null);
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				foreach (Coroutine co in b.m_Coroutines.ToArray())
					if (b.gameObject.activeInHierarchy && !b.m_bDestroyed) Step(co);
			foreach (Action<float> u in s_Updaters.ToArray()) u(Time.deltaTime);
			foreach (MonoBehaviour b in Live()) if (b.m_bStarted) Call(b, "LateUpdate", null);
			foreach (Event e in Input.TakeEvents())
			{
				Event.current = e;
				foreach (MonoBehaviour b in Live()) if (b.m_bStarted) Call(b, "OnGUI", null);
			}
			Event.current = null;
		}

		/// <summary>Steps frames until the simulated clock has moved by the given seconds.</summary>
		public static void Wait(float seconds)
		{
			float end = Time.time + seconds;
			do Step(); while (Time.time < end - 0.0001f);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (!b.m_bDestroyed && b.enabled && b.gameObject.activeInHierarchy) yield return b;
		}

		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour b)) return;
			s_Behaviours.Add(b);
			if (s_nDeferAwake > 0) s_PendingAwake.Add(b);
			else if (b.gameObject.activeInHierarchy) Awake(b);
		}
		internal static void Removed(Component c)
		{
			if (!(c is MonoBehaviour b)) return;
			if (b.m_bAwoken && b.gameObject.activeInHierarchy && b.enabled) Call(b, "OnDisable", null);
			if (b.m_bAwoken) Call(b, "OnDestroy", null);
			b.m_Coroutines.Clear();
			s_Behaviours.Remove(b);
		}
		static void Awake(MonoBehaviour b)
		{
			if (b.m_bAwoken) return;
			b.m_bAwoken = true;
			Call(b, "Awake", null);
			if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
		}
		/// <summary>Awakes what was added while a scene was being built, in the order it was added.</summary>
		internal static void Flush()
		{
			if (s_nDeferAwake > 0) return;
			while (s_PendingAwake.Count > 0)
			{
				MonoBehaviour b = s_PendingAwake[0];
				s_PendingAwake.RemoveAt(0);
				if (!b.m_bDestroyed && b.gameObject.activeInHierarchy) Awake(b);
			}
		}
		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (!b.gameObject.activeInHierarchy && active) continue;
				if (active)
				{
					if (!b.m_bAwoken) { if (s_nDeferAwake == 0) Awake(b); }
					else if (b.enabled) Call(b, "OnEnable", null);
				}
				else
				{
					if (b.m_bAwoken && b.enabled) Call(b, "OnDisable", null);
					b.m_Coroutines.Clear();
				}
			}
		}

		/// <summary>Calls a method by name on an object, whatever its access; null when there is none.</summary>
		public static object Call(object target, string method, object arg)
		{
			MethodInfo m = Find(target.GetType(), method, arg);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				// As Unity does, an exception ends only this call; it is logged and kept.
				Errors.Add(e.InnerException);
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}
		static MethodInfo Find(Type type, string name, object arg)
		{
			var key = (type, name + (arg == null ? "" : "/1"));
			if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo m = null;
			for (Type t = type; t != null && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name) continue;
					int n = mi.GetParameters().Length;
					if (n == 1 && arg != null && !mi.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) continue;
					if (n == 0 || n == 1) { if (m == null || (arg != null && n == 1)) m = mi; }
				}
			}
			s_Methods[key] = m;
			return m;
		}

		/// <summary>Moves a coroutine on as far as its waits allow.</summary>
		internal static void Step(Coroutine co)
		{
			while (!co.m_bDone)
			{
				object w = co.m_Wait;
				if (w is WaitForSeconds) { if (Time.time < co.m_fUntil) return; }
				else if (w is AsyncOperation op) { if (!op.isDone) return; }
				else if (w != null && co.m_nFrame >= Time.frameCount) return;
				co.m_Wait = null;
				bool more;
				try { more = co.m_Routine.MoveNext(); }
				catch (Exception e) { Errors.Add(e); Console.Error.WriteLine(e); more = false; }
				if (!more) { co.m_bDone = true; co.m_Owner.m_Coroutines.Remove(co); return; }
				object y = co.m_Routine.Current;
				if (y is WaitForSeconds ws) co.m_fUntil = Time.time + ws.m_fSeconds;
				co.m_Wait = y ?? Coroutine.s_Frame;
				co.m_nFrame = Time.frameCount;
			}
		}
	}
}
