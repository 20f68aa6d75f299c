// Stand-in for Unity's UI (UnityEngine.UI), UnityEngine.Events, UnityEngine.EventSystems, Canvas and CanvasGroup:
// the controls keep their state and raise their events (Button.onClick, Toggle.isOn raising onValueChanged when it
// changes, toggle groups, Slider, InputField editing, Dropdown); nothing is drawn. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void Invoke() { foreach (UnityAction c in m_Calls.ToArray()) c(); }
	}
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void Invoke(T0 arg) { foreach (UnityAction<T0> c in m_Calls.ToArray()) c(arg); }
	}
}

namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>
		/// The camera is ignored and the point comes back unchanged, while Unity projects the world
		/// point through the camera when one is given.
		/// </summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world) { return world; }
	}
	public class Canvas : Behaviour { public Camera worldCamera; public int sortingOrder; }
	public class CanvasGroup : Behaviour { public float alpha = 1; public bool interactable = true; }
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() { return isActiveAndEnabled; }
	}
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IUpdateSelectedHandler { void OnUpdateSelected(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem es) { }
		/// <summary>
		/// Use does nothing here, while Unity's marks the event as used.
		/// </summary>
		public void Use() { }
	}
	public class PointerEventData : BaseEventData
	{
		public GameObject pointerPress;
		public Vector2 position;
		public int pointerId = -1;
		public PointerEventData(EventSystem es) : base(es) { }
	}
	public struct RaycastResult { public GameObject gameObject; }

	public class EventSystem : UIBehaviour
	{
		static EventSystem s_Current;
		public static EventSystem current { get { return s_Current != null ? s_Current : null; } set { s_Current = value; } }
		public GameObject currentSelectedGameObject { get; private set; }
		void OnEnable() { s_Current = this; }
		public void SetSelectedGameObject(GameObject go) { currentSelectedGameObject = go; }
		/// <summary>Every active graphic under the pointer, front-most first.</summary>
		public void RaycastAll(PointerEventData data, List<RaycastResult> results)
		{
			results.Clear();
			// The hit test uses only position, lossy scale, sizeDelta and pivot, with no camera or
			// rotation, and orders hits by reverse object order rather than by graphic depth as
			// Unity's raycasters do.
			foreach (UI.Graphic g in GameObject.All().Reverse().SelectMany(o => o.GetComponents<UI.Graphic>()))
			{
				if (!g.isActiveAndEnabled || !g.raycastTarget) continue;
				RectTransform rt = g.rectTransform;
				Vector3 p = rt.position, s = rt.lossyScale;
				float w = rt.sizeDelta.x * s.x, h = rt.sizeDelta.y * s.y;
				if (data.position.x >= p.x - w * rt.pivot.x && data.position.x <= p.x + w * (1 - rt.pivot.x)
					&& data.position.y >= p.y - h * rt.pivot.y && data.position.y <= p.y + h * (1 - rt.pivot.y))
					results.Add(new RaycastResult { gameObject = g.gameObject });
			}
		}
		/// <summary>Each frame the selected object's update handlers get the frame's events (an input field edits).</summary>
		protected virtual void Update()
		{
			if (currentSelectedGameObject == null || !currentSelectedGameObject.activeInHierarchy) return;
			foreach (IUpdateSelectedHandler h in currentSelectedGameObject.GetComponents<IUpdateSelectedHandler>())
				h.OnUpdateSelected(new BaseEventData(this));
		}
	}

	public enum EventTriggerType { PointerClick = 4 }
	public class EventTrigger : MonoBehaviour, IPointerClickHandler
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
		public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
		public List<Entry> triggers = new List<Entry>();
		public void OnPointerClick(PointerEventData data)
		{
			foreach (Entry e in triggers.ToArray()) if (e.eventID == EventTriggerType.PointerClick) e.callback.Invoke(data);
		}
	}

	/// <summary>The host's click: the object's click handlers get a pointer event pressed on it.</summary>
	public static class Pointer
	{
		public static void Click(GameObject go)
		{
			PointerEventData data = new PointerEventData(EventSystem.current) { pointerPress = go };
			foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Outline : UIBehaviour { }

	public struct ColorBlock { public Color normalColor; }
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public ColorBlock colors;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// The pointer data is ignored and no parent CanvasGroup is consulted, while Unity's Button
		/// also requires the left button and honours a CanvasGroup's interactable flag.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData data) { if (IsActive() && interactable) onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		ToggleGroup m_Group;
		internal bool m_bOn;
		public ToggleGroup group
		{
			get { return m_Group; }
			set { m_Group?.m_Toggles.Remove(this); m_Group = value; value?.m_Toggles.Add(this); if (m_bOn) value?.NotifyToggleOn(this); }
		}
		public bool isOn { get { return m_bOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
		void Set(bool value, bool notify)
		{
			if (m_bOn == value) return;
			// The last toggle on in a group stays on.
			if (!value && m_Group != null && m_Group.m_Toggles.Count(t => t.m_bOn) <= 1) return;
			m_bOn = value;
			if (value) m_Group?.NotifyToggleOn(this, notify);
			if (notify) onValueChanged.Invoke(value);
		}
		public virtual void OnPointerClick(PointerEventData data)
		{
			if (IsActive() && interactable) isOn = !isOn;
		}
	}
	public class ToggleGroup : UIBehaviour
	{
		internal readonly List<Toggle> m_Toggles = new List<Toggle>();
		public void NotifyToggleOn(Toggle t, bool notify = true)
		{
			foreach (Toggle o in m_Toggles.ToArray())
				if (o != t && o.isOn) { o.m_bOn = false; if (notify) o.onValueChanged.Invoke(false); }
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		/// <summary>
		/// Changing minValue, maxValue or wholeNumbers does not re-clamp the current value here,
		/// unlike Unity, whose setters re-apply it.
		/// </summary>
		public float minValue = 0, maxValue = 1;
		public bool wholeNumbers;
		float m_fValue;
		public float value
		{
			get { return m_fValue; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == m_fValue) return;
				m_fValue = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour { public float verticalNormalizedPosition = 1; }

	public class Dropdown : Selectable
	{
		public class OptionData { public string text; public OptionData(string text) { this.text = text; } }
		public class DropdownEvent : UnityEvent<int> { }
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		public Text captionText;
		int m_nValue;
		public int value
		{
			get { return m_nValue; }
			set
			{
				// As Unity: the value asked for is compared before it is clamped (-1 raises the event for 0)
				if (value == m_nValue || options.Count == 0) return;
				int v = Mathf.Clamp(value, 0, options.Count - 1);
				m_nValue = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}
		public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > m_nValue ? options[m_nValue].text : ""; }
		public void ClearOptions() { options.Clear(); m_nValue = 0; RefreshShownValue(); }
		public void AddOptions(List<string> list) { options.AddRange(list.Select(s => new OptionData(s))); RefreshShownValue(); }
	}

	/// <summary>A single text field edited by the key events of the frame while it is selected.</summary>
	public class InputField : Selectable, IUpdateSelectedHandler, IPointerClickHandler
	{
		public enum EditState { Continue, Finish }
		public class SubmitEvent : UnityEvent<string> { }
		public Text textComponent;
		public SubmitEvent onEndEdit = new SubmitEvent();
		protected string m_Text = "";
		protected int caretPositionInternal, caretSelectPositionInternal;
		bool m_bFocused;
		readonly Event m_ProcessingEvent = new Event();

		/// <summary>
		/// Setting the text raises no value-changed event here, unlike Unity's InputField.
		/// </summary>
		public string text { get { return m_Text; } set { m_Text = value ?? ""; caretPositionInternal = caretSelectPositionInternal = m_Text.Length; UpdateLabel(); } }
		public bool isFocused { get { return m_bFocused; } }
		public int caretPosition { get { return caretPositionInternal; } set { caretPositionInternal = caretSelectPositionInternal = Mathf.Clamp(value, 0, m_Text.Length); } }

		public void ActivateInputField() { m_bFocused = true; Select(); }
		public void DeactivateInputField() { if (m_bFocused) { m_bFocused = false; onEndEdit.Invoke(m_Text); } }
		public virtual void OnPointerClick(PointerEventData data) { ActivateInputField(); }
		protected void SelectAll() { caretPositionInternal = m_Text.Length; caretSelectPositionInternal = 0; }
		protected void UpdateLabel() { if (textComponent != null) textComponent.text = m_Text; }

		protected EditState KeyPressed(Event e)
		{
			int lo = Math.Min(caretPositionInternal, caretSelectPositionInternal), hi = Math.Max(caretPositionInternal, caretSelectPositionInternal);
			if (e.keyCode == KeyCode.Backspace)
			{
				if (hi > lo) m_Text = m_Text.Remove(lo, hi - lo);
				else if (lo > 0) m_Text = m_Text.Remove(--lo, 1);
				caretPositionInternal = caretSelectPositionInternal = lo;
				return EditState.Continue;
			}
			// Escape keeps the edited text and ends the edit like Return, while Unity's Escape
			// cancels the edit and restores the text from before it.
			if (e.keyCode == KeyCode.Return || e.keyCode == KeyCode.Escape) return EditState.Finish;
			char c = e.character;
			if (char.IsControl(c)) return EditState.Continue;
			m_Text = m_Text.Remove(lo, hi - lo).Insert(lo, c.ToString());
			caretPositionInternal = caretSelectPositionInternal = lo + 1;
			return EditState.Continue;
		}

		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			if (!isFocused) return;
			bool consumed = false;
			while (Event.PopEvent(m_ProcessingEvent))
			{
				if (m_ProcessingEvent.rawType != EventType.KeyDown) continue;
				consumed = true;
				if (KeyPressed(m_ProcessingEvent) == EditState.Finish) { DeactivateInputField(); break; }
			}
			if (consumed) UpdateLabel();
			eventData.Use();
		}
		protected virtual void LateUpdate() { }
	}

	/// <summary>The parts a control carries in a scene: a control's image, a button's or toggle's label, a dropdown's
	/// caption, an input field's text.</summary>
	public static class Defaults
	{
		public static Component Add(GameObject go, System.Type t)
		{
			if (typeof(Selectable).IsAssignableFrom(t) && go.GetComponent<Image>() == null) go.AddComponent<Image>();
			Component c = go.GetComponent(t) ?? go.AddComponent(t);
			if (c is Selectable s) s.targetGraphic = go.GetComponent<Image>();
			Text Label(string n) { GameObject l = new GameObject(n); l.transform.SetParent(go.transform, false); l.AddComponent<Outline>(); return l.AddComponent<Text>(); }
			switch (c)
			{
				case Button _: Label("Text"); break;
				case Toggle _: Label("Label"); break;
				case Dropdown d: d.captionText = Label("Label"); break;
				case InputField f: f.textComponent = Label("Text"); break;
			}
			return c;
		}
	}
}
