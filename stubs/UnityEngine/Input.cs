// Stand-in for Unity's Time, Input, Event and KeyCode. The host says which keys go down, stay held or go up in a
// frame and which characters were typed; each key that goes down is also one Event for OnGUI.
// Written for this project; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// The simulated clock, not wall time: it moves only when Engine steps a frame, unlike
		/// Unity, where realtimeSinceStartup keeps counting real seconds.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
		internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, PageUp = 280, PageDown = 281, F5 = 286, F11 = 292, F12 = 293,
		RightShift = 303, LeftShift = 304
	}

	public enum EventType { KeyDown = 4, KeyUp = 5, Layout = 8, ValidateCommand = 13, ExecuteCommand = 14 }

	[Flags]
	public enum EventModifiers { None = 0, Shift = 1, FunctionKey = 64 }

	public class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public char character;
		public EventModifiers modifiers;
		public string commandName = "";
		public EventType rawType { get { return type; } }
		public static Event current;
		static readonly Queue<Event> s_Queue = new Queue<Event>();

		public Event() { }
		public Event(Event other) { type = other.type; keyCode = other.keyCode; character = other.character; modifiers = other.modifiers; }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public bool functionKey { get { return (modifiers & EventModifiers.FunctionKey) != 0; } }

		/// <summary>Takes the next event of this frame's queue into outEvent; false when none is left.</summary>
		public static bool PopEvent(Event outEvent)
		{
			if (s_Queue.Count == 0) return false;
			Event e = s_Queue.Dequeue();
			outEvent.type = e.type; outEvent.keyCode = e.keyCode; outEvent.character = e.character; outEvent.modifiers = e.modifiers;
			return true;
		}
		internal static void Queue(IEnumerable<Event> events) { s_Queue.Clear(); foreach (Event e in events) s_Queue.Enqueue(e); }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>(), s_Held = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		static readonly List<(KeyCode key, char c, bool shift, float hold)> s_Next = new List<(KeyCode, char, bool, float)>();
		static readonly List<(KeyCode key, float until)> s_Release = new List<(KeyCode, float)>();
		static readonly List<Event> s_Events = new List<Event>();
		static readonly bool[] s_Mouse = new bool[3];
		static readonly bool[] s_NextMouse = new bool[3];
		public static string inputString { get; private set; } = "";
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return s_Mouse[button]; }

		// ---- the host's side ----
		/// <summary>A key goes down at the next frame (with the character it types, 0 for none) and is held for the given seconds.</summary>
		public static void Press(KeyCode key, char c = '\0', bool shift = false, float hold = 0)
		{
			s_Next.Add((key, c, shift, hold));
		}
		/// <summary>A mouse button goes down at the next frame (1 is the right button).</summary>
		public static void Click(int button) { s_NextMouse[button] = true; }
		/// <summary>The key and shift state that type a character on a JIS keyboard.</summary>
		public static (KeyCode, bool) KeyOf(char c)
		{
			if (c >= 'a' && c <= 'z') return (KeyCode.A + (c - 'a'), false);
			if (c >= 'A' && c <= 'Z') return (KeyCode.A + (c - 'A'), true);
			if (c >= '0' && c <= '9') return (KeyCode.Alpha0 + (c - '0'), false);
			int i = "!\"#$%&'()".IndexOf(c);
			if (i >= 0) return (KeyCode.Alpha1 + i, true);
			switch (c)
			{
				case ' ': return (KeyCode.Space, false);
				case '-': return (KeyCode.Minus, false);
				case '=': return (KeyCode.Minus, true);
				case ',': return (KeyCode.Comma, false);
				case '<': return (KeyCode.Comma, true);
				case '.': return (KeyCode.Period, false);
				case '>': return (KeyCode.Period, true);
				case '/': return (KeyCode.Slash, false);
				case '?': return (KeyCode.Slash, true);
				case ';': return (KeyCode.Semicolon, false);
				case '+': return (KeyCode.Semicolon, true);
				case ':': return (KeyCode.Colon, false);
				case '*': return (KeyCode.Colon, true);
				case '@': return (KeyCode.At, false);
				case '[': return (KeyCode.LeftBracket, false);
				case ']': return (KeyCode.RightBracket, false);
				case '^': return (KeyCode.Caret, false);
				case '\\': return (KeyCode.Backslash, false);
				case '_': return (KeyCode.Backslash, true);
				case '\n': return (KeyCode.Return, false);
				case '\b': return (KeyCode.Backspace, false);
			}
			return (KeyCode.None, false);
		}

		internal static void BeginFrame()
		{
			s_Down.Clear(); s_Up.Clear(); s_Events.Clear();
			inputString = "";
			foreach (var r in s_Release.ToArray())
				if (r.until <= Time.time) { s_Release.Remove(r); s_Held.Remove(r.key); s_Up.Add(r.key); }
			for (int i = 0; i < 3; i++) { s_Mouse[i] = s_NextMouse[i]; s_NextMouse[i] = false; }
			foreach (var k in s_Next)
			{
				if (k.shift) { s_Down.Add(KeyCode.LeftShift); s_Held.Add(KeyCode.LeftShift); s_Release.Add((KeyCode.LeftShift, Time.time + k.hold)); }
				s_Down.Add(k.key); s_Held.Add(k.key);
				s_Release.Add((k.key, Time.time + k.hold));
				// Return and backspace are left out of inputString here, unlike Unity, which puts
				// '\n' and '\b' into it; a script sees those keys only through GetKeyDown or the
				// KeyDown events.
				if (k.c != '\0' && k.c != '\n' && k.c != '\b') inputString += k.c;
				EventModifiers m = k.shift ? EventModifiers.Shift : EventModifiers.None;
				bool func = k.key >= KeyCode.UpArrow && k.key <= KeyCode.F12;
				s_Events.Add(new Event { type = EventType.KeyDown, keyCode = k.key, character = '\0', modifiers = m | (func ? EventModifiers.FunctionKey : 0) });
				if (k.c != '\0') s_Events.Add(new Event { type = EventType.KeyDown, keyCode = KeyCode.None, character = k.c, modifiers = m });
			}
			s_Next.Clear();
			// The frame's queue ends with its Layout event, as Unity's does
			Event.Queue(s_Events.Append(new Event { type = EventType.Layout }));
		}
		internal static List<Event> TakeEvents() { return new List<Event>(s_Events); }
		internal static void Reset()
		{
			s_Down.Clear(); s_Held.Clear(); s_Up.Clear(); s_Next.Clear(); s_Release.Clear(); s_Events.Clear();
			inputString = "";
		}
	}
}
