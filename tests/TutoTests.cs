/*
 * Tests of the tutorial pages, music and sound effects, the Effekseer preset page and small
 * helpers (FindAllChildren, RECT, MyInputField). Tuto opens a tutorial part through the Course
 * page. Drill sends a scenario command and types its text, so a J test can take a part to
 * completion with further scenario commands. The tests then check User flags, the front page and
 * saved files. Several tests call Start again to see that tutorial marks, m_nConfig[7], the effect
 * slot and the preset file under m_strSave/info come back.
 */
using System;
using System.IO;
using System.Linq;
using Effekseer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TutoTests : GameTest
{
	// Drill texts of PageTuto.RunType as typed: the home drill (0) a letter a command, the word drills a word a command
	const string HOME = "fjfjfjfjfjfjfjfj", WORDS1 = "fjfjfj ffjjffjj ffffjjjj aassddff jjkkll asdfjkl aassddff jjkkll", WORDS4 = "jyjujy jujijy jujijy";

	PageTuto Tuto(int part)
	{
		// The Course click is skipped when Course is already in front, so J4's loop can open each
		// part in turn after End returns to Course.
		if (Front != "Course") Assert.Contains("チュートリアル", Do("click 0"));
		Do("click " + part);
		// The cast throws if the click did not bring a PageTuto to the front.
		return (PageTuto)m_Host.Front;
	}

	void Drill(string start, string text)
	{
		Do("scenario " + start);
		// A command starting with "StartType 0" has its text typed one character per step; any
		// other is typed one space-separated word per step. For example, WORDS1 takes 8 steps.
		foreach (string s in start.StartsWith("StartType 0") ? text.Select(c => c.ToString()) : text.Split(' ')) Do("type " + s);
	}

	/// <summary>
	/// Last throws if no BGMPlayer source has that clip, so a missing track fails the test.
	/// </summary>
	AudioSource Music(string clip) { return UnityEngine.Object.FindObjectsOfType<AudioSource>().Last(a => a.name == "BGMPlayer" && a.clip.name == clip); }
	/// <summary>
	/// A rise in this count between two reads shows that a sound effect was played.
	/// </summary>
	int Se { get { return GameObject.Find("SoundPlayer").GetComponent<AudioSource>().oneShots; } }

	[Fact]
	public void J4_EachTutorialPartRunsItsDrillsMarksItAndTheLastGivesTheAchievement()
	{
		StartHome();
		// These arrays are indexed by part: the label when the part opens, its drill command and
		// the label after completion, which is null for part 0.
		string[] label = { "tuto", "tuto2-1", "tuto3-1" }, start = { "StartType 0 0", "StartType 1 1", "StartType 4 2" }, after = { null, "tuto2-2", "tuto3-3" };
		string[] text = { HOME, WORDS1, WORDS4 };
		string shown = "";
		for (int part = 0; part < 3; part++)
		{
			PageTuto t = Tuto(part);
			Assert.Equal(label[part], t.m_Controller.engine.ScenarioLabel);
			Do("scenario EraseTutoText");
			Drill(start[part], text[part]);
			Assert.Contains("こんぷりーと", Do("wait 1"));
			Assert.Equal(after[part], t.m_Controller.engine.ScenarioLabel);
			Assert.False(t.m_gKeyboard.activeSelf);
			Do("scenario Clear");
			Assert.True(User.m_bTuto[part]);
			shown = Do("scenario End");
			Assert.Equal("Course", Front);
			// The achievement is granted only by the last part, so this is false after parts 0 and
			// 1.
			Assert.Equal(part == 2, User.m_bAchieve[Achieve.TUTO_CLEAR]);
		}
		// shown is the output of the final End, which must carry the achievement's text.
		Assert.Contains(m_Host.Touch.GetAchieveText(Achieve.TUTO_CLEAR), shown);
		Start();
		Assert.All(User.m_bTuto, Assert.True);
	}

	[Fact]
	public void J21_SoundsMusicSwitchWithAFadeAndEffectsPlay()
	{
		StartHome();
		Do("wait 1");
		Assert.True(Music("pastel").isPlaying);
		int se = Se;
		Do("click 1");
		Do("type f");
		Do("call OnLessonClick 0");
		Assert.True(Se > se);
		Do("key Return");
		AudioSource old = Music("pastel"), now = Music("fuusui");
		// Just after Return both tracks play mid-fade: the old one is below full volume and the
		// new one is between 0 and 1. One second later the old one has stopped and the new one is
		// at 1.
		Assert.True(old.isPlaying && now.isPlaying && old.volume < 1 && now.volume > 0 && now.volume < 1);
		Do("wait 1");
		Assert.False(old.isPlaying);
		Assert.Equal(1, now.volume);
		Run();
		Image frame = ((PageTopic2)m_Host.Front).m_ClearEffect.GetComponent<Image>();
		Assert.True(frame.enabled);
		string first = frame.sprite.name;
		Do("wait 0.1");
		// The clear frame's sprite changes within 0.1 s, and the frame is disabled a second later.
		Assert.NotEqual(first, frame.sprite.name);
		Do("wait 1");
		Assert.False(frame.enabled);
		Do("key Return");
		Do("key Escape");
		Do("wait 1");
		Assert.True(Music("pastel").isPlaying);
		Assert.False(now.isPlaying);
	}

	void Preset()
	{
		Directory.CreateDirectory(m_strSave + "/info");
		// The preset file holds one entry before the page opens, so J22 has 3 dropdown options
		// before its add.
		File.WriteAllText(m_strSave + "/info/effekseer", "{\"list\":[{\"path\":\"Effekseer\",\"file\":\"hit\",\"speed\":100,\"scale\":100,\"comment\":\"first\"}]}");
		Do("click 4");
		Do("click 3");
		Do("set m_Dropdown 2");
	}

	PageEffekseer Efk { get { return (PageEffekseer)m_Host.Front; } }
	string[] Options { get { return Efk.m_Dropdown.options.Select(o => o.text).ToArray(); } }

	[Fact]
	public void J22_APresetSavedOnTheEffectPageIsThereAfterARestartAndAutoIsApplied()
	{
		StartHome();
		Preset();
		string shown = Do("call OnFirstEfk"), first = EfkPlayer.File;
		// The counter reads index/count followed by four spaces and the file name: 0/2 for the
		// first file and 1/2 after OnNextEfk.
		Assert.Contains("0/2    " + first, shown);
		shown = Do("call OnNextEfk");
		Assert.Contains("1/2    " + EfkPlayer.File, shown);
		Assert.NotEqual(first, EfkPlayer.File);
		string file = EfkPlayer.File;
		Assert.Contains("150％", Do("set m_EfkSpeed 150"));
		Assert.Contains("90°", Do("set m_EfkEuler[2] 90"));
		Assert.Contains("0.50", Do("set m_EfkColor[3] 0.5"));
		Do("set m_Comment mine");
		Do("call OnAddEfkData");
		// Adding grows the options from 3 to 4 and selects the new last entry, index 3.
		Assert.Equal(4, Options.Length);
		Assert.Equal(3, Efk.m_Dropdown.value);
		Do("call OnPlayEfk");
		Assert.True(EffekseerSystem.Last.exists);
		Assert.Equal(1.5f, EffekseerSystem.Last.speed);
		Do("close");
		Assert.Equal("Menu", Front);
		Start();
		// After the restart the slot still holds speed 1.5 and the file picked by OnNextEfk.
		EfkPlayerSlot slot = EfkPlayer.GetSlotData();
		Assert.Equal(1.5f, slot.m_fSpeed);
		Assert.Equal(file, slot.m_EffekseerEffect.name);
		Do("click 4");
		Assert.Contains("1/2    " + file, Do("click 3"));
		Assert.Contains("150％", Do(""));
		Assert.Contains("[-- AUTO --] mine", Options[1]);
		Assert.StartsWith("Effekseer  " + file, Options[3]);
		Assert.Contains(" mine", Options[3]);
		// A slot changed to with the dropdown at 0 takes the preset chosen next; a slot plays its own file
		Do("call OnSlotChanged 1");
		Do("call OnSlotChanged 2");
		Do("set m_Dropdown 3");
		Assert.Equal(file, EfkPlayer.File);
		Do("call OnSlotChanged 3");
		// Playing slot 2 loads the file from the "Effekseer/" folder path.
		EfkPlayer.Play(2);
		Assert.Equal("Effekseer/" + file, EfkPlayer.GetSlotData().m_strLoadFile);
	}

	[Fact]
	public void J23_TheDebugTextTypesThroughToItsEnd()
	{
		StartHome();
		Do("click 4");
		Assert.Contains("ロヲロン", Do("click 4"));
		// Clear is reset so that only the 20 typed rounds can set it.
		m_Host.Touch.Clear = false;
		for (int i = 0; i < 20; i++) Assert.Contains("ロヲロン", Do("type roworonn"));
		Assert.True(m_Host.Touch.Clear);
		Assert.Equal("Debug", Front);
	}

	MyInputField Field()
	{
		// The field gets a Text component and is activated, so key presses reach it without any
		// page.
		MyInputField f = new GameObject("Field").AddComponent<MyInputField>();
		f.textComponent = new GameObject("Text").AddComponent<Text>();
		f.ActivateInputField();
		return f;
	}

	[Fact]
	public void J24_SmallPartsRunThroughTheirOwnCode()
	{
		StartHome();
		StringWriter log = new StringWriter();
		TextWriter keep = UnityEngine.Debug.Out;
		// Debug output is captured for one wait step only, then restored before the log is
		// checked.
		UnityEngine.Debug.Out = log;
		EventSystem.current.SetSelectedGameObject(new GameObject("Selected", typeof(EventSystemTest)));
		Do("wait 0.1");
		UnityEngine.Debug.Out = keep;
		Assert.Contains("OnUpdateSelected : ", log.ToString());

		GameObject page = m_Host.Front.gameObject, close = m_Host.Front.m_CloseButton.gameObject;
		Assert.Same(close, FindAllChildren.Find(page, close.name));
		Assert.NotNull(FindAllChildren.Find(close, "Text"));
		FindAllChildren.SetActive(page, close.name, false);
		Assert.False(close.activeSelf);
		Assert.Same(close, FindAllChildren.Find(page, close.name));
		// Once close is inactive, Find from page still returns it, but Find from close no longer
		// reaches its Text child.
		Assert.Null(FindAllChildren.Find(close, "Text"));
		FindAllChildren.SetActive(page, close.name, true);
		Assert.True(close.activeSelf);
	}

	[Fact]
	public void RectsTakeTheirLeftAndTopEdgeAndIntersectUniteAndNormalize()
	{
		RECT r = new RECT(0, 0, 10, 4), u = new RECT(), i = new RECT();
		// The left and top edges are inside the rectangle and the right edge is outside, so (10,2)
		// misses a rect whose right is 10.
		Assert.True(r.PtInRect(new Point(0, 0)) && !r.PtInRect(10, 2));
		RECT c = r.Clone();
		// Inflating the 10x4 clone by (3,1) on each side gives 16x6 and leaves r at width 10.
		c.InflateRect(new Size(3, 1));
		Assert.Equal((16, 6, 10), (c.Width(), c.Height(), r.Width()));
		c.DeflateRect(10, 0);
		// Deflating 10 per side takes the width from 16 to -4, and NormalizeRect makes it 4.
		c.NormalizeRect();
		Assert.Equal(4, c.Width());
		Assert.True(i.IntersectRect(r, new RECT(5, 2, 20, 20)));
		Assert.Equal((5, 2, 10, 4), (i.left, i.top, i.right, i.bottom));
		// A rect that only touches the right edge at x=10 gives no intersection.
		Assert.False(i.IntersectRect(r, new RECT(10, 0, 12, 4)));
		u.UnionRect(r, new RECT(-2, 1, 3, 9));
		Assert.Equal((-2, 0, 10, 9), (u.left, u.top, u.right, u.bottom));
		Point p = new Point(1, 2);
		// Offsetting by its own clone doubles (1,2) to (2,4). A rect with zero width and height is
		// empty.
		p.Offset(p.Clone());
		Assert.True(p.Equals(new Point(2, 4)) && new Size(2, 4).Equals(new Size(2, 4)) && new RECT(3, 3, 3, 3).IsRECTEmpty());
	}

	[Theory]
	[InlineData(0, "StartType", typeof(FormatException), false)]
	[InlineData(1, "StartType 1 3", typeof(IndexOutOfRangeException), true)]
	[InlineData(2, "StartType 3 4", null, true)]
	[InlineData(0, "Hello 1 2", null, false)]
	[InlineData(0, "InputFileld", null, false)]
	public void ScenarioCommandsWithBadArguments(int part, string command, Type error, bool drill)
	{
		StartHome();
		PageTuto t = Tuto(part);
		bool wait = new Utage.AdvCommandSendMessage(command).Send(t.gameObject);
		Do("wait 1");
		Assert.Equal(command == "InputFileld", wait);
		// SingleOrDefault throws if errors of more than one type were raised.
		Assert.Equal(error, Engine.Errors.Select(e => e.GetType()).Distinct().SingleOrDefault());
		Assert.Equal(drill, t.m_gKeyboard.activeSelf);
		Engine.Errors.Clear();
	}

	[Fact]
	public void TutorialMenuSetsLetterAndEffectAndBackAsksYesOrNo()
	{
		StartHome();
		PageTuto t = Tuto(0);
		Do("scenario StartType 0 0");
		Do("press m_gAlphabetBtn");
		Do("call OnAlphabetClick 2");
		Do("set m_EffectToggle[1] on");
		Do("call OnSetConfig");
		// The chosen letter 2 and effect 1 are stored as the first two values of m_nConfig[7], and
		// the last assert shows they survive a restart.
		Assert.Equal(new[] { 2, 1 }, User.m_nConfig[7].Take(2));
		EffekseerHandle last = EffekseerSystem.Last;
		Do("type f");
		Assert.NotSame(last, EffekseerSystem.Last);
		Do("close");
		// Closing asks yes or no, and "n" dismisses the question. The back button shows
		// m_YesnoUtage, and Escape also dismisses it. "y" then leaves for Course without marking
		// the tutorial done.
		Assert.True(t.Yesno);
		Do("type n");
		Assert.False(t.Yesno);
		Do("press m_gBackBtn");
		Assert.True(t.m_YesnoUtage.activeSelf);
		Do("key Escape");
		Assert.False(t.Yesno);
		Do("type j");
		Do("close");
		Do("type y");
		Assert.Equal("Course", Front);
		Assert.False(User.m_bTuto[0]);
		Start();
		Assert.Equal(new[] { 2, 1 }, User.m_nConfig[7].Take(2));
	}

	[Fact]
	public void PresetsAreAddedOnlyWithAFileUpdatedInPlaceAndDeletedButNotAuto()
	{
		StartHome();
		Preset();
		Do("set m_Dropdown 0");
		Do("call OnAddEfkData");
		// An add with index 0 selected adds nothing.
		Assert.Equal(3, Options.Length);
		Do("set m_Dropdown 2");
		Do("set m_EfkScale 50");
		Do("call OnUpdateEfkData");
		Assert.Equal(3, Options.Length);
		Do("set m_Dropdown 1");
		Do("call OnDeleteEfkData");
		// Deleting index 1, the auto entry, is refused: the count stays 3 and the selection stays
		// 1.
		Assert.Equal((3, 1), (Options.Length, Efk.m_Dropdown.value));
		Do("set m_Dropdown 2");
		Do("call OnAddEfkData");
		Assert.Equal((4, 3), (Options.Length, Efk.m_Dropdown.value));
		Do("call OnDeleteEfkData");
		Assert.Equal((3, 0), (Options.Length, Efk.m_Dropdown.value));
		Do("call OnUpdateEfkData");
		// An update with index 0 selected adds a fourth option and selects it.
		Assert.Equal((4, 3), (Options.Length, Efk.m_Dropdown.value));
		Do("close");
		EfkPack pack = JsonUtility.FromJson<EfkPack>(File.ReadAllText(m_strSave + "/info/effekseer"));
		// The saved file then lists two presets of scale 50 and still keeps the Effekseer/hit auto
		// entry.
		Assert.Equal(new[] { 50, 50 }, pack.List.Select(d => d.scale));
		Assert.Equal(("Effekseer", "hit"), (pack.Auto.path, pack.Auto.file));
	}

	[Fact]
	public void TheInputFieldKeepsOneLineAndDropsDuplicatedImeEvents()
	{
		StartHome();
		MyInputField f = Field();
		string end = null;
		f.onEndEdit.AddListener(s => end = s);
		// Two identical presses in one step give one character, while こ then ね in the next step
		// are both kept, giving "ねこね".
		for (int i = 0; i < 2; i++) Input.Press(KeyCode.None, 'ね');
		Engine.Step();
		Input.Press(KeyCode.None, 'こ');
		Input.Press(KeyCode.None, 'ね');
		Engine.Step();
		Assert.Equal("ねこね", f.text);
		f.text = "ねこ\nいぬ";
		Engine.Step();
		// With a newline in the text, only the first line is shown and the caret sits at its end,
		// 2.
		Assert.Equal(("ねこ", 2), (f.textComponent.text, f.caretPosition));
		Do("type \\nx");
		// The typed line break ends the edit with "ねこ", the x is not added and focus is lost.
		Assert.Equal("ねこ", end);
		Assert.False(f.isFocused);
		Assert.Equal("ねこ", f.text);
	}
}
