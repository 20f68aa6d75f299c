// The host: what the Unity player does (runs the load methods, loads the first scene, steps frames) and what the
// scene files do (Scenes.cs), plus the commands a player types on standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
	/// <summary>Seconds of the simulated clock between two typed characters, and after each command.</summary>
	public const float KEY_TIME = 0.1f, SETTLE_TIME = 0.5f;

	/// <summary>A fresh world: scenes and prefabs registered, the load methods run and the Start scene loaded.</summary>
	public Host(string saveFolder = null, int? seed = null)
	{
		Engine.Reset();
		FreshStatics();
		if (saveFolder != null) Application.persistentDataPath = saveFolder;
		if (seed != null) UnityEngine.Random.InitState(seed.Value);
		Scenes.Register();
		foreach (Type t in typeof(PageAbstract).Assembly.GetTypes())
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) m.Invoke(null, null);
		SceneManager.LoadScene("Start");
	}

	static List<(FieldInfo field, object value)> s_Statics;

	/// <summary>The game's static fields as a new process has them: kept at the first start, put back at each later one.</summary>
	static void FreshStatics()
	{
		IEnumerable<FieldInfo> fields = typeof(PageAbstract).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.Append(typeof(Singleton<SoundPlayer>))
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		s_Statics ??= fields.Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToList();
		foreach (var (f, v) in s_Statics) f.SetValue(null, v is Array a ? a.Clone() : v);
	}

	public Touch Touch { get { GameObject g = GameObject.Find("Touch"); return g == null ? null : g.GetComponent<Touch>(); } }

	/// <summary>The page in front: the last one on Touch's stack.</summary>
	public PageAbstract Front { get { Touch t = Touch; return t == null || t.GetPageNum() == 0 ? null : t.GetLastPage(); } }

	/// <summary>Steps frames until the start has reached the home page (or the first-run page).</summary>
	public void WaitStarted()
	{
		float end = Time.time + 10;
		while (Time.time < end && (Touch == null || Touch.Ready || GameObject.Find("ReadyTouch") != null)) Engine.Step();
		Engine.Wait(SETTLE_TIME);
	}

	/// <summary>Carries out one command line and returns what the player sees afterwards.</summary>
	public string Do(string line)
	{
		string[] w = line.Trim().Split(' ', 2);
		string arg = w.Length > 1 ? w[1] : "";
		string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "": case "page": break;
			case "type":
				foreach (char c in arg.Replace("\\n", "\n").Replace("\\b", "\b").Replace("\\s", " "))
				{
					var (k, shift) = Input.KeyOf(c);
					Input.Press(k, c == '\n' || c == '\b' ? '\0' : c, shift);
					Engine.Wait(KEY_TIME);
				}
				break;
			case "key":
				Input.Press(Enum.Parse<KeyCode>(a[0], true), a.Length > 1 && a[1].Length == 1 ? a[1][0] : '\0', a.Contains("shift"));
				Engine.Step();
				break;
			case "hold":
				Input.Press(Enum.Parse<KeyCode>(a[0], true), '\0', false, float.Parse(a[1], CultureInfo.InvariantCulture));
				Engine.Step();
				break;
			case "rclick": Input.Click(1); Engine.Step(); break;
			case "click": Click(Front, "m_Button", int.Parse(a[0])); break;
			case "close": Click(Front, "m_CloseButton", -1); break;
			case "press": Click(Front, Name(a[0]), Index(a[0])); break;
			case "set": Set(Front, Name(a[0]), Index(a[0]), arg.Substring(a[0].Length).Trim()); break;
			case "call": Call(Front, a[0], a.Skip(1).ToArray()); break;
			case "scenario":
				new Utage.AdvCommandSendMessage(arg).Send(Front.gameObject);
				break;
			case "wait": Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
			default: return "unknown command: " + w[0] + "\n";
		}
		Engine.Wait(SETTLE_TIME);
		return Show();
	}

	static string Name(string s) { int i = s.IndexOf('['); return i < 0 ? s : s.Substring(0, i); }
	static int Index(string s) { int i = s.IndexOf('['); return i < 0 ? -1 : int.Parse(s.Substring(i + 1).TrimEnd(']')); }

	/// <summary>A public field of the page (an element when index >= 0).</summary>
	public static object Field(object page, string name, int index = -1)
	{
		FieldInfo f = null;
		for (Type t = page.GetType(); t != null && f == null; t = t.BaseType)
			f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (f == null) throw new ArgumentException(page.GetType().Name + " has no field " + name);
		object v = f.GetValue(page);
		return index < 0 ? v : ((IList)v)[index];
	}

	/// <summary>A click on what a field of the page holds (a button, toggle or event trigger).</summary>
	public static void Click(object page, string name, int index)
	{
		object v = Field(page, name, index);
		GameObject go = v as GameObject ?? (v as Component).gameObject;
		UnityEngine.EventSystems.Pointer.Click(go);
		Engine.Step();
	}

	static void Set(object page, string name, int index, string value)
	{
		object v = Field(page, name, index);
		// A text that carries an input field (Regist's comment) is set through the field
		if (v is Text txt && txt.GetComponent<InputField>() != null) v = txt.GetComponent<InputField>();
		// A greyed-out control (locked music) can't be changed, as a click on it changes nothing
		if (v is Selectable sel && !sel.interactable) throw new ArgumentException(name + " is locked");
		switch (v)
		{
			case Toggle t: t.isOn = value == "on" || value == "true"; break;
			case Slider s: s.value = float.Parse(value, CultureInfo.InvariantCulture); break;
			case Dropdown d: d.value = int.Parse(value); break;
			case InputField f: f.text = value; break;
			default: throw new ArgumentException(name + " is not a control");
		}
		Engine.Step();
	}

	/// <summary>A public handler of the page, as a scene wires it to a control.</summary>
	public static object Call(object page, string method, string[] args)
	{
		MethodInfo m = page.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.First(x => x.Name == method && x.GetParameters().Length == args.Length);
		object[] p = m.GetParameters().Select((pi, i) => Convert.ChangeType(args[i], pi.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		object r = m.Invoke(page, p);
		Engine.Step();
		return r;
	}

	/// <summary>The front page's name and the texts a player sees on it.</summary>
	public string Show()
	{
		PageAbstract p = Front;
		StringBuilder sb = new StringBuilder();
		sb.Append("[").Append(p == null ? "-" : p.m_strName).Append("]");
		if (p != null)
		{
			foreach (Text t in p.GetComponentsInChildren<Text>())
				if (Visible(t)) sb.Append(" | ").Append(t.text.Replace("\n", " / "));
			foreach (FieldInfo f in p.GetType().GetFields())
				if (f.GetValue(p) is Toggle[] ts) { for (int i = 0; i < ts.Length; i++) if (ts[i] != null && ts[i].isOn) sb.Append(" | on:" + f.Name + "[" + i + "]"); }
				else if (f.GetValue(p) is Toggle t && t.isOn) sb.Append(" | on:" + f.Name);
				else if (f.GetValue(p) is Image[] im) { for (int i = 0; i < im.Length; i++) if (im[i] != null && im[i].GetComponent<Mark>() != null && im[i].gameObject.activeSelf) sb.Append(" | on:" + f.Name + "[" + i + "]"); }
		}
		GameObject touch = GameObject.Find("Touch");
		if (touch != null)
			foreach (Text t in touch.GetComponentsInChildren<Text>())
				if (Visible(t)) sb.Append(" | notice: ").Append(t.text.Replace("\n", " / "));
		return sb.Append('\n').ToString();
	}

	static bool Visible(Text t)
	{
		if (!t.enabled || t.text.Length == 0) return false;
		for (Transform p = t.transform; p != null; p = p.parent)
		{
			CanvasGroup g = p.GetComponent<CanvasGroup>();
			if (g != null && g.alpha <= 0) return false;
		}
		return true;
	}

	public static int Main(string[] args)
	{
		Debug.Out = Environment.GetEnvironmentVariable("UNITY_LOG") == "1" ? Console.Error : null;
		string port = Environment.GetEnvironmentVariable("STANDIN_PORT");
		using StandInServer server = port == null ? null : new StandInServer(int.Parse(port));
		server?.Version = Environment.GetEnvironmentVariable("STANDIN_VERSION") ?? server.Version;
		Host host = new Host();
		host.WaitStarted();
		Console.Write(host.Show());
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line == "quit") break;
			try { Console.Write(host.Do(line)); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
		}
		return 0;
	}
}
