// Stand-in for Utage, a visual-novel engine, with the members the tutorial uses. No scenario is read or shown:
// JumpScenario records the label, and the host hands a scenario's SendMessage command (built from its text,
// "StartType 1 0") to the receiver on the page, as the scenario would. Written for this project; not Utage's code.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Utage
{
	public class AdvConfig { public bool IsMouseWheelSendMessage; }
	public class AdvPage { public void UpdateText() { } }
	public class AdvSelectionManager { public bool IsWaitInput; }

	public class AdvEngine : MonoBehaviour
	{
		public AdvConfig Config = new AdvConfig();
		public AdvPage Page = new AdvPage();
		public AdvSelectionManager SelectionManager = new AdvSelectionManager();
		/// <summary>The label of the scenario last jumped to.</summary>
		public string ScenarioLabel { get; private set; }
		public void JumpScenario(string label) { ScenarioLabel = label; }
	}

	/// <summary>A scenario's SendMessage command: Name and its arguments Arg2, Arg3.</summary>
	public class AdvCommandSendMessage
	{
		public string Name, Arg2, Arg3;
		public bool IsWait { get; set; } = true;

		/// <summary>From the command's text: "StartType 1 0" gives Name "StartType", Arg2 "1", Arg3 "0"; missing
		/// arguments are empty.</summary>
		public AdvCommandSendMessage(string text)
		{
			string[] a = (text ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			string At(int i) { return i < a.Length ? a[i] : ""; }
			Name = At(0); Arg2 = At(1); Arg3 = At(2);
		}
		/// <summary>Delivers the command to the receivers on the object as the scenario does (OnDoCommand, then
		/// OnWait); true while the scenario would keep waiting.</summary>
		public bool Send(GameObject target)
		{
			target.SendMessage("OnDoCommand", this);
			target.SendMessage("OnWait", this);
			return IsWait;
		}
	}

	public static class InputUtil
	{
		public static bool IsInputScrollWheelUp() { return false; }
		public static bool IsInputScrollWheelDown() { return false; }
		public static bool IsInputKeyboadReturnDown() { return Input.GetKeyDown(KeyCode.Return); }
	}

	/// <summary>The message window's manager: no window is shown; input only marks IsInputTrig.</summary>
	public class AdvUguiManager : MonoBehaviour
	{
		public enum UiStatus { Default }
		public AdvEngine engine;
		public bool disableMouseWheelBackLog;
		public AdvEngine Engine { get { if (engine == null) engine = GetComponent<AdvEngine>() ?? gameObject.AddComponent<AdvEngine>(); return engine; } }
		public UiStatus Status { get; set; }
		public bool IsShowingMessageWindow { get; set; }
		public bool IsInputTrig { get; set; }
		public virtual void OnInput(BaseEventData data = null) { IsInputTrig = true; }
		protected virtual void OnTapCloseWindow() { }
		protected virtual void Update() { }
	}
}

/// <summary>Utage's scene-side controller the tutorial page holds: it jumps its engine (added when missing).</summary>
public class AdvEngineController : MonoBehaviour
{
	public Utage.AdvEngine engine;
	public void JumpScenario(string label)
	{
		if (engine == null) engine = GetComponent<Utage.AdvEngine>() ?? gameObject.AddComponent<Utage.AdvEngine>();
		engine.JumpScenario(label);
	}
}
