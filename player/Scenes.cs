// The scenes' part: what each scene file would hold. A builder a scene name makes the page object with its Canvas
// and page class, sets the values the scene sets (name, button targets and keys, close key, fades) and lets
// SceneFill make the controls; Setup wires what the scene wires to the page's handlers. Prefabs the code
// instantiates are registered the same way.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utage;

public class SceneDef
{
	public Type Page;
	/// <summary>m_strScene and m_strButton: the scene each page button opens and its key.</summary>
	public string[] Scene = new string[0], Button = new string[0];
	public string Close = "Escape";
	public int CloseNum;
	public bool CloseChangeBgm, Shortcut = true;
	/// <summary>Array lengths the scene gives, and the component a GameObject field carries.</summary>
	public Dictionary<string, int> Lengths;
	public Dictionary<string, Type> Carries;
	/// <summary>Anything else the scene sets, after the controls are made.</summary>
	public Action<PageAbstract> Setup;
}

public static class Scenes
{
	static string[] A(string s) { return s.Split(','); }
	static Dictionary<string, int> N(string s) { return s?.Split(' ').ToDictionary(x => x.Split('=')[0], x => int.Parse(x.Split('=')[1])); }
	static Dictionary<string, Type> C(string f, Type t) { return new Dictionary<string, Type> { [f] = t }; }
	static Action<PageAbstract> S<T>(Action<T> a) where T : PageAbstract { return p => a((T)p); }

	static SceneDef Typing(Type page, string lengths = null, Action<PageAbstract> setup = null, Dictionary<string, Type> carries = null)
	{
		return new SceneDef { Page = page, CloseChangeBgm = true, Lengths = N(lengths), Setup = setup, Carries = carries };
	}
	static SceneDef Result(Type page, string lengths, Action<PageAbstract> setup = null)
	{
		return new SceneDef { Page = page, Button = A("Return"), CloseNum = 2, CloseChangeBgm = true, Lengths = N(lengths), Setup = setup };
	}

	// Shared set-ups of the pages that more than one scene name loads
	static readonly Action<PageAbstract> CourseSetup = S<PageCourse>(c =>
	{
		c.m_ButtonText = Label(c.m_Button.Take(3));
		c.m_rtButton = c.m_Button.Take(3).Append(c.m_CloseButton).Select(b => (RectTransform)b.transform).ToArray();
		c.m_Check[0].onValueChanged.AddListener(b => c.OnCheckChanged());
		c.m_Check[1].onValueChanged.AddListener(b => c.OnCheckChanged2());
	});
	static readonly Action<PageAbstract> ThemeSetup = S<PageTheme>(t =>
	{
		Group(t.m_Toggle, t.OnToggleChanged, 1);
		t.m_Button[0].transform.SetParent(t.m_gFirst.transform, false);
		t.m_Button[0].onClick.AddListener(t.OnNext);
		t.m_Button[1].transform.SetParent(t.m_gNormal.transform, false);
		t.m_Button[1].onClick.AddListener(t.OnOK);
		t.m_CloseButton.transform.SetParent(t.m_gNormal.transform, false);
		Tw(t.m_SimpleTween, "punch fadein");
		Tw(t.m_YesTween, "punch fadein");
	});
	static readonly Action<PageAbstract> LowSetup = S<PageLow>(l =>
	{
		l.m_Button[0].onClick.AddListener(l.OnCustom);
		for (int i = 0; i < 6; i++) l.m_GageText[i].transform.SetParent(l.m_Gage[i / 2].transform, false);
		foreach (Image i in l.m_Effect) Tw(i, "punch fadein");
		// The letter images show as texts; in Low the one-letter panel holds the first, the five-letter panel the
		// other five with the input and its bar
		if (l.m_strName != "Low")
		{
			Letters.Add(l, l.m_Image);
			return;
		}
		l.m_Image[0].transform.SetParent(l.m_Typing[0].transform, false);
		Letters.Add(l.m_Typing[0].transform, l.m_Image.Take(1));
		foreach (Component c in l.m_Image.Skip(1).Take(5).Concat<Component>(l.m_Bar).Append(l.m_Input).Append(l.m_ImageBar))
			c.transform.SetParent(l.m_Typing[1].transform, false);
		Letters.Add(l.m_Typing[1].transform, l.m_Image.Skip(1).Take(5));
	});
	static readonly Action<PageAbstract> MiddleSetup = S<PageMiddle>(m => m.m_Button[0].onClick.AddListener(m.OnCustom));
	static readonly Action<PageAbstract> HighSetup = S<PageHigh>(h => { Lines(h); h.m_Button[0].onClick.AddListener(h.OnCustom); });
	static readonly Action<PageAbstract> ResultSetup = S<PageTopic2>(t =>
	{
		t.m_Button[1].gameObject.SetActive(false);
		// The pass stamp, the second failure picture and the new-record marks: only the code turns them on
		Marks(t.m_Image.Skip(3));
		MyEffekseer e = t.m_ClearEffect;
		e.gameObject.AddComponent<Image>();
		e.scale = new[] { 1f, 1f };
		e.color = new[] { 1f, 1f, 1f, 1f };
	});
	static readonly Dictionary<string, Type> AIR = C("m_SimpleEffect", typeof(Effect));
	const string LOW = "m_Slider=2 m_Fill=2 m_Frame=6 m_CoolEffect=3", MIDDLE = "m_Frame=3 m_CoolEffect=2", HIGH = "m_Frame=3 m_BestText=2";

	static readonly Dictionary<string, SceneDef> s_Defs = new Dictionary<string, SceneDef>
	{
		["Touch"] = new SceneDef { Page = typeof(PageTouch), Close = "", Scene = A("Course,Course,Course,Course"), Setup = S<PageTouch>(t =>
		{
			foreach (Image c in t.m_Cat) c.gameObject.AddComponent<EventTrigger>();
			t.m_Mark = Enumerable.Range(0, 6).Select(i => new ObjectList(L<GameObject>(t, "Mark" + i, 5))).ToArray();
			Sound(t.m_Sound, t.OnChangeBgm, t.OnChangeSE);
			Group(t.m_Toggle, t.OnChangeCat);
			t.m_Button[4].onClick.AddListener(t.OnMenu);
			// Home has no close button to click (closing it would leave no page in front)
			t.m_CloseButton.interactable = false;
			Tw(t.m_MenuTween, "menu");
		}) },
		["First"] = new SceneDef { Page = typeof(PageFirst), Close = "", Shortcut = false, Setup = S<PageFirst>(f =>
		{
			Sound(f.m_Sound, f.OnChangeBgm, f.OnChangeSE);
			Group(f.m_Toggle, f.OnToggleChanged, 0);
			// The page's one button goes on (before the close the base class wires, which the started fade then stops)
			f.m_CloseButton.onClick.AddListener(f.OnNext);
		}) },
		["First2"] = new SceneDef { Page = typeof(PageTheme), Close = "", Shortcut = false, Lengths = N("m_rtAlphabet=7 m_gEffect=3"), Setup = ThemeSetup },
		["Theme"] = new SceneDef { Page = typeof(PageTheme), Lengths = N("m_rtAlphabet=7 m_gEffect=3"), Setup = ThemeSetup },
		["Course"] = new SceneDef { Page = typeof(PageCourse), Scene = A("Lesson,Lesson,Lesson"), Button = A("F,J,K"), Lengths = N("m_Check=2"), Setup = CourseSetup },
		["Course2"] = new SceneDef { Page = typeof(PageCourse), Scene = A("Speed,Rank"), Button = A("F,J"), Lengths = N("m_Check=2"), Setup = CourseSetup },
		["Lesson"] = new SceneDef { Page = typeof(PageLesson), Carries = C("m_gLesson", typeof(LessonNode)), Setup = S<PageLesson>(l =>
		{
			l.m_Simple.onValueChanged.AddListener(b => l.OnSimpleClearChanged());
			for (int i = 0; i < 14; i++) { int n = i; l.m_gLesson[i].GetComponent<LessonNode>().button.onClick.AddListener(() => l.OnLessonClick(n)); }
		}) },
		["Topic"] = new SceneDef { Page = typeof(PageTopic), Button = A("Return"), Lengths = N("m_Check=2"), Setup = S<PageTopic>(t => t.m_Button[1].onClick.AddListener(t.OnRome)) },
		["Low"] = Typing(typeof(PageLow), LOW, LowSetup, AIR),
		["Low2"] = Typing(typeof(PageLow), LOW, LowSetup, AIR),
		["Low3"] = Typing(typeof(PageLow), LOW, LowSetup, AIR),
		["Middle"] = Typing(typeof(PageMiddle), MIDDLE, MiddleSetup),
		["Middle2"] = Typing(typeof(PageMiddle), MIDDLE, MiddleSetup),
		["HighMenu"] = new SceneDef { Page = typeof(PageHighMenu), Button = A("1,2,3,4,5,6"), Setup = S<PageHighMenu>(h =>
		{
			Group(h.m_Tab, h.OnTabChanged, 0, h.m_ToggleGroup);
			h.m_TabText = Label(h.m_Tab);
			h.m_ButtonText = Label(h.m_Button);
			for (int i = 0; i < 6; i++) h.m_RecordText[i].transform.SetParent(h.m_Button[i].transform, false);
			h.m_RecordButton.onClick.AddListener(h.OnRecordClick);
		}) },
		["High"] = Typing(typeof(PageHigh), HIGH, HighSetup),
		["High2"] = Typing(typeof(PageHigh), HIGH, HighSetup),
		["Topic2"] = Result(typeof(PageTopic2), "m_Image=6", ResultSetup),
		["Topic3"] = Result(typeof(PageTopic2), "m_Image=6", ResultSetup),
		["Topic4"] = Result(typeof(PageTopic3), "m_Image=1", S<PageTopic3>(t => Marks(t.m_Image))),
		["Speed"] = Typing(typeof(PageSpeed)),
		["Speed2"] = Typing(typeof(PageSpeed2)),
		["Speed3"] = Typing(typeof(PageSpeed3), null, Lines),
		["Rank"] = new SceneDef { Page = typeof(PageRank), Scene = A("Regist"), CloseChangeBgm = true, Carries = C("m_gRank", typeof(SpeedNode)) },
		["Regist"] = new SceneDef { Page = typeof(PageRegist), Setup = S<PageRegist>(r =>
		{
			r.m_InputName.textComponent = r.m_Text[0];
			// The comment field, which the page reads through its text only
			r.m_Text[1].gameObject.AddComponent<InputField>().textComponent = r.m_Text[1];
		}) },
		["Regist2"] = new SceneDef { Page = typeof(PageRegist2), Lengths = N("m_Text=10 m_Arrow=3"), Setup = S<PageRegist2>(r => r.m_Button[0].onClick.AddListener(r.OnRanking)) },
		["Menu"] = new SceneDef { Page = typeof(PageMenu), Scene = A("Regist,,Popup2,Effekseer,Debug"), Lengths = N("m_Data=3 m_Up=3"), Setup = S<PageMenu>(m => m.m_Button[1].onClick.AddListener(m.OnHomePage)) },
		["Setting"] = new SceneDef { Page = typeof(PageSetting), Scene = A("Theme,Rome"), Lengths = N("m_gTheme=3 m_ThemeAlphabet=3"), Setup = S<PageSetting>(s =>
		{
			Group(s.m_RomeToggle, s.OnRomeToggle, 0);
			Group(s.m_BgmToggle, s.OnBgmToggle, 0);
			s.m_BgmText = Label(s.m_BgmToggle);
			s.m_Button[2].onClick.AddListener(s.OnChangePage);
			for (int i = 0; i < 10; i++) { int n = i; On(s.m_BkgndImage[i].gameObject, () => s.OnClick(n)); }
		}) },
		["Custom"] = new SceneDef { Page = typeof(PageCustom), Setup = S<PageCustom>(c =>
		{
			Group(c.m_TypeToggle, c.OnTypeChanged, 0);
			Group(c.m_WordSetToggle, c.OnWordSetChanged, 0);
			Group(c.m_GageToggle, c.OnGageChanged, 0);
			Group(c.m_FrameToggle, c.OnFrameChanged, 0);
			Group(c.m_EffectToggle, c.OnEffectChanged, 0);
			c.m_Check[0].onValueChanged.AddListener(b => c.OnWayakuChanged());
			c.m_Check[1].onValueChanged.AddListener(b => c.OnRubyChanged());
			c.m_Check[2].onValueChanged.AddListener(b => c.OnInputChanged());
			foreach (int i in new[] { 2, 5, 6, 7 }) c.m_Block[i].SetActive(false);
		}) },
		["Achieve"] = new SceneDef { Page = typeof(PageAchieve), Carries = C("m_gAchieve", typeof(AchieveNode)) },
		["Popup"] = new SceneDef { Page = typeof(PageCatPopup), Lengths = N("m_Pack=4 m_CatEffect=4 m_Alpha=26 m_Plus=3 m_Critical=3 m_Tween=1 m_Heart=5"), Setup = S<PageCatPopup>(c =>
		{
			c.m_AnimatorTbl = L<Animator>(c, "Cute", 3).ToArray();
			// The letter images (A-Z) carry their letter; the hand toggle and the touch count are in the second pack
			for (int i = 0; i < c.m_Alpha.Length; i++) ((Text)SceneFill.Make(c.m_Alpha[i], "Letter", typeof(Text))).text = ((char)('A' + i)).ToString();
			c.m_Toggle.transform.SetParent(c.m_Pack[1].transform, false);
			c.m_TouchText.transform.SetParent(c.m_Pack[1].transform, false);
			c.m_Toggle.onValueChanged.AddListener(b => c.OnCatHandChanged());
			c.m_Button[0].onClick.AddListener(c.OnSwitch);
			c.m_ButtonText.text = "スタート";
			foreach (Image i in c.m_CatEffect) Tw(i, "punch fade");
			foreach (Image i in c.m_Heart) Tw(i, "fadein poyon");
			Tw(c.m_Tween[0], "shake");
			foreach (DOTweenAnimation t in c.m_HandNode.tween) Tw(t, "punch");
		}) },
		["Popup2"] = new SceneDef { Page = typeof(PagePopup) },
		["Popup3"] = new SceneDef { Page = typeof(PagePopup), Button = A("Y,N") },
		["Popup4"] = new SceneDef { Page = typeof(PagePopup), Button = A("Return"), Lengths = N("m_gRome=3") },
		["Rome"] = new SceneDef { Page = typeof(PageRome), Scene = A("Popup3,,Popup4"), Setup = S<PageRome>(r =>
		{
			r.m_Button[1].onClick.AddListener(r.OnChangePage);
			r.m_PageText.text = "1/2";
		}) },
		["Shortcut"] = new SceneDef { Page = typeof(PageShortcut), Shortcut = false },
		["Tuto"] = new SceneDef { Page = typeof(PageTuto), Close = "", Shortcut = false, Lengths = N("m_AlphabetBox=7"), Carries = new Dictionary<string, Type> { ["m_gKeyboard"] = typeof(Keyboard), ["m_Hand"] = typeof(HandNode) }, Setup = S<PageTuto>(t =>
		{
			AdvEngine e = t.m_Controller.engine = t.m_Controller.gameObject.AddComponent<AdvEngine>();
			t.gameObject.AddComponent<UtageRecieveMessage>().engine = e;
			MyAdvUguiManager m = t.m_Controller.gameObject.AddComponent<MyAdvUguiManager>();
			m.m_PageTuto = t;
			m.engine = e;
			t.m_YesnoUtage.AddComponent<CanvasGroup>();
			Group(t.m_EffectToggle, t.OnEffectChanged, 0);
			foreach (Image i in t.m_Effect) Tw(i, "punch fadein");
			// The drill's letters show as texts in their frames: the home drill's one, the word drill's nine
			Letters.Add(t.m_Frame.transform, new[] { t.m_Home });
			Letters.Add(t.m_Frame2.transform, t.m_Image);
			t.m_CloseButton.onClick.AddListener(() => t.OnBack(false));
			On(t.m_gBackBtn, () => t.OnBack(true));
			On(t.m_gAlphabetBtn, t.OnAlphabetMenu);
			foreach (GameObject g in new[] { t.m_Menu, t.m_Yesno, t.m_YesnoUtage, t.m_AlphabetMenu, t.m_Hand, t.m_gKeyboard, t.m_gAlphabetBtn, t.m_Frame, t.m_Frame2, t.m_CloseButton.gameObject })
				g.SetActive(false);
		}) },
		["Debug"] = new SceneDef { Page = typeof(PageDebug), Lengths = N("m_DebugText=2") },
		["Effekseer"] = new SceneDef { Page = typeof(PageEffekseer), Close = "", Lengths = N("m_EfkEuler=3 m_EfkEulerText=3 m_EfkColor=4 m_EfkColorText=4 m_EfkDiff=2 m_EfkDiffText=2"), Setup = S<PageEffekseer>(e =>
		{
			e.m_Dropdown.onValueChanged.AddListener(e.OnDropChanged);
			Slide(e.m_EfkSpeed, 0, 300, true, f => e.OnChangeSpeedEfk());
			Slide(e.m_EfkScale, 0, 300, true, f => e.OnChangeScaleEfk());
			for (int i = 0; i < 3; i++) { int n = i; Slide(e.m_EfkEuler[i], -180, 180, true, f => e.OnChangeEulerEfk(n)); }
			for (int i = 0; i < 4; i++) { int n = i; Slide(e.m_EfkColor[i], 0, 1, false, f => e.OnChangeColorEfk(n)); }
			for (int i = 0; i < 2; i++) { int n = i; Slide(e.m_EfkDiff[i], -1, 1, false, f => e.OnChangeDiffEfk(n)); }
		}) },
	};

	public static void Register()
	{
		SceneManager.Register("Start", () =>
		{
			SceneFill.Fill(new GameObject("ReadyTouch", typeof(Canvas)).AddComponent<ReadyTouch>());
		});
		foreach (var d in s_Defs) SceneManager.Register(d.Key, () => Build(d.Key, d.Value));
		// A kana node of the romaji page: the frame is the node's own image, clicked through its EventTrigger
		Resources.RegisterPrefab("Prefabs/Rome", () =>
		{
			GameObject go = new GameObject("Rome", typeof(Image), typeof(EventTrigger));
			RomeNode rn = go.AddComponent<RomeNode>();
			rn.frame = go.GetComponent<Image>();
			rn.rt = go.GetComponent<RectTransform>();
			SceneFill.Fill(rn);
			return go;
		});
		// The animated cats: one Spine skeleton for each photo the data gives animations
		foreach (PhotoEntity ph in Resources.Load<ExcelData>("Data/ExcelData").Photo)
			Resources.RegisterPrefab("Prefabs/Spine/" + ph.id, () => new GameObject("Spine", typeof(SkeletonAnimation), typeof(MeshRenderer)));
	}

	/// <summary>The Touch object with its notice, which the scene links to it; Awake waits until it is filled.</summary>
	static void MakeTouch()
	{
		GameObject go = new GameObject("Touch");
		go.SetActive(false);
		Touch t = go.AddComponent<Touch>();
		SceneFill.Fill(t, null, C("m_gNotice", typeof(Notice)));
		t.m_gNotice.GetComponent<Notice>().m_Touch = t;
		go.SetActive(true);
	}

	static void Build(string name, SceneDef d)
	{
		if (name == "Touch")
		{
			MakeTouch();
			new GameObject("Main Camera", typeof(Camera));
			new GameObject("EventSystem", typeof(EventSystem));
		}
		GameObject go = new GameObject("Page" + name, typeof(Canvas));
		PageAbstract p = (PageAbstract)go.AddComponent(d.Page);
		p.m_strName = name;
		for (int i = 0; i < d.Scene.Length; i++) p.m_strScene[i] = d.Scene[i];
		for (int i = 0; i < d.Button.Length; i++) p.m_strButton[i] = d.Button[i];
		p.m_strClose = d.Close;
		p.m_nCloseNum = d.CloseNum;
		p.m_fFade = 0.3f;
		p.m_bCloseChangeBgm = d.CloseChangeBgm;
		p.m_bShortcut = d.Shortcut;
		SceneFill.Fill(p, d.Lengths, d.Carries);
		d.Setup?.Invoke(p);
	}

	/// <summary>Fresh child controls of a list (ObjectList, ValueList, a table of animators).</summary>
	static List<T> L<T>(Component owner, string name, int n)
	{
		return Enumerable.Range(0, n).Select(i => (T)SceneFill.Make(owner, name + i, typeof(T))).ToList();
	}

	/// <summary>The five lines of a passage page: four input rows and three part bars each.</summary>
	static void Lines(PageAbstract p)
	{
		foreach (var (f, n) in new[] { ("m_Input", 4), ("m_Bar", 3) })
			p.GetType().GetField(f).SetValue(p, Enumerable.Range(0, 5).Select(i => new ValueList(L<Text>(p, f + i, n))).ToArray());
	}

	/// <summary>Toggles in one group, each reporting its number; def is the one on in the scene.</summary>
	static void Group(Toggle[] t, Action<int> on, int def = -1, ToggleGroup g = null)
	{
		g ??= (ToggleGroup)SceneFill.Make(t[0].transform.parent, "Group", typeof(ToggleGroup));
		for (int i = 0; i < t.Length; i++)
		{
			int n = i;
			t[i].SetIsOnWithoutNotify(i == def);
			t[i].group = g;
			t[i].onValueChanged.AddListener(b => on(n));
		}
	}

	/// <summary>The labels of buttons or toggles.</summary>
	static Text[] Label(IEnumerable<Component> c)
	{
		return c.Select(x => x.GetComponentInChildren<Text>()).ToArray();
	}

	/// <summary>The music and sound toggles, on in the scene.</summary>
	static void Sound(Toggle[] t, UnityAction bgm, UnityAction se)
	{
		foreach (Toggle s in t) s.SetIsOnWithoutNotify(true);
		t[0].onValueChanged.AddListener(b => bgm());
		t[1].onValueChanged.AddListener(b => se());
	}

	static void Slide(Slider s, float min, float max, bool whole, UnityAction<float> on)
	{
		s.minValue = min;
		s.maxValue = max;
		s.wholeNumbers = whole;
		s.onValueChanged.AddListener(on);
	}

	/// <summary>Images the scene starts hidden, which the host says are on once the code turns them on.</summary>
	static void Marks(IEnumerable<Image> images)
	{
		foreach (Image i in images) { i.gameObject.AddComponent<Mark>(); i.gameObject.SetActive(false); }
	}

	/// <summary>A click on an image or panel calls a handler.</summary>
	static void On(GameObject g, UnityAction a)
	{
		g.AddComponent<Button>().onClick.AddListener(a);
	}

	/// <summary>The DOTweenAnimations a scene sets on an object, by id: fades, a shake, the rest punches.</summary>
	static void Tw(Component c, string ids)
	{
		if (c.GetComponent<Graphic>() == null) c.gameObject.AddComponent<Image>();
		foreach (string id in ids.Split(' '))
		{
			DOTweenAnimation a = c.gameObject.AddComponent<DOTweenAnimation>();
			a.id = id;
			a.duration = 0.3f;
			a.animationType = id.StartsWith("fade") ? DOTweenAnimationType.Fade : id == "shake" ? DOTweenAnimationType.ShakePosition : DOTweenAnimationType.PunchScale;
			a.endValueFloat = id == "fadein" ? 1 : 0;
			a.endValueV3 = new Vector3(0.2f, 0.2f, 0);
		}
	}
}

/// <summary>An image a scene starts hidden (a new-record mark, a rank badge).</summary>
public class Mark : MonoBehaviour { }

/// <summary>What a row of letter images shows, as one text the host prints: each sprite is blank art named by its
/// place in the letter set (Touch.CreateAlpha): A-Z, 0-9, - ! ? , .</summary>
public class Letters : MonoBehaviour
{
	const string ALPHA = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-!?,.";
	Image[] m_Image;
	Text m_Text;

	public static void Add(Component parent, IEnumerable<Image> images)
	{
		Letters l = parent.gameObject.AddComponent<Letters>();
		l.m_Image = images.ToArray();
		l.m_Text = (Text)SceneFill.Make(parent, "Letters", typeof(Text));
	}

	void LateUpdate()
	{
		m_Text.text = string.Concat(m_Image.Where(i => i.enabled && i.sprite != null).Select(i => ALPHA[int.Parse(i.sprite.name)]));
	}
}
