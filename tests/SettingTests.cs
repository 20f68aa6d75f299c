/*
 * Covers the Setting page and what it changes elsewhere: backgrounds and theme, romaji spellings
 * chosen on the Rome page and used by later drills, kana input with its JIS layout keys, the
 * shortcut menu that holds a drill's timer, and the reward levels that unlock music and
 * backgrounds. Go runs a '|'-separated command list such as LOW3 and returns the last output after
 * two seconds. Nodes, Press and Spelling find a Rome page node by its kana id, not by its place in
 * the list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingTests : GameTest
{
	/// <summary>
	/// The same ids as in the sentence data typed by the drills.
	/// </summary>
	const int SI = 31, N = 125;		// し and ん in the romaji table

	// The drills by the host commands that open them from home
	const string LOW3 = "click 1|type j|call OnLessonClick 0|key Return", MIDDLE2 = "click 2|type f|call OnLessonClick 0|key Return",
		HIGH2 = "click 3|type f|type 1";

	string Go(string cmds)
	{
		// Only the last command's output is kept, followed by what shows after two seconds.
		string s = "";
		foreach (string c in cmds.Split('|')) s = Do(c);
		return s + Do("wait 2");
	}

	// Kana input chosen in Setting, the game started again, and the debug drill opened from the menu
	void KanaDebug()
	{
		// Kana is set before the restart so the choice must come from the save; two menu clicks
		// then open the Debug drill.
		Kana();
		Start();
		Do("click 4");
		Do("click 4");
	}

	// The kana nodes of the Rome page; a click on one, and the spelling it shows
	RomeNode[] Nodes { get { return ((GameObject[])Host.Field(m_Host.Front, "m_gRome")).TakeWhile(g => g != null).Select(g => g.GetComponent<RomeNode>()).ToArray(); } }
	/// <summary>
	/// The node's position in the list is found from its id and pressed through the host.
	/// </summary>
	void Press(int id) { Do("press m_gRome[" + System.Array.FindIndex(Nodes, n => n.id == id) + "]"); }
	string Spelling(int id) { return Nodes.First(n => n.id == id).text2.text; }

	[Fact]
	public void J17_BackgroundsAreChosenAtOnceAndTheThemeIsSet()
	{
		StartHome();
		Do("key S");
		// A background is applied as soon as it is pressed, with no close.
		Do("press m_BkgndImage[3]");
		Assert.Equal(3, User.m_nBkgnd);
		Assert.Same(Resources.Load<Sprite>("Bkgnd/3"), m_Host.Touch.Bkgnd);
		Assert.Same(m_Host.Touch.Bkgnd, m_Host.Touch.GetPage(0).m_Bkgnd.sprite);
		Do("click 0");
		Assert.Equal("Theme", Front);
		Do("set m_Toggle[2] on");
		// Alphabet choice 3 is saved in m_nConfig[0][0].
		Do("call OnAlphabetClick 3");
		Do("click 1");
		Assert.Equal("Setting", Front);
		Assert.Equal(2, User.m_nTheme);
		Assert.Equal(3, User.m_nConfig[0][0]);
		Assert.True(Page<PageSetting>().m_gTheme[2].activeSelf);
		Assert.False(Page<PageSetting>().m_gTheme[1].activeSelf);
	}

	[Fact]
	public void J18_ASpellingChosenOnRomeIsUsedByTheNextDrillAndTheResetRestoresIt()
	{
		StartHome();
		Do("key S");
		// The Rome page opens on the first of its two pages.
		Assert.Contains("| 1/2", Do("click 1"));
		// One press moves し from si to shi.
		Press(SI);
		Assert.Equal("shi", Spelling(SI));
		Do("close");
		Do("close");
		// The next drill spells し as chosen.
		Assert.Contains("kurashiwo", Go(HIGH2));
		Start();
		Do("key S");
		Do("click 1");
		Assert.Equal("shi", Spelling(SI));
		// The reset asks in Popup3, and y sets every spelling back to 0.
		Do("click 0");
		Assert.Equal("Popup3", Front);
		Do("type y");
		Assert.Equal("si", Spelling(SI));
		Assert.All(User.m_nRomeID, n => Assert.Equal(0, n));
		// Popup4: three pages of romaji help, Return through them and back
		Do("click 2");
		PagePopup p = Page<PagePopup>();
		Do("key Return");
		Assert.True(p.m_gRome[1].activeSelf);
		Do("key Return");
		Assert.True(p.m_gRome[2].activeSelf);
		Do("key Return");
		Assert.Equal("Rome", Front);
		Do("close");
		Do("close");
		Assert.Contains("kurasiwo", Go(HIGH2));
	}

	[Fact]
	public void J19_KanaInputIsKeptAndTheRoAndWoKeysTypeKanaInADrill()
	{
		StartHome();
		KanaDebug();
		Do("wait 1");
		Assert.Equal("Debug", Front);
		Do("key 226 \\");		// the ろ key: key code 226, then its '\'
		Do("key Alpha0 shift");	// Shift+0 types no character: ｦ
		Do("type _");			// Shift+ろ
		Do("type y");
		Assert.Equal(0, Drill.Miss());
		// Four kana passed and no miss.
		Assert.Equal(4, Drill.GetPassCount());
	}

	// One kana of the debug drill typed with its key of the JIS kana layout: one letter, no miss
	[Theory]
	[InlineData("ワ", 120, "type 0")]
	[InlineData("ー", 127, "type \\")]
	[InlineData("ッ", 126, "type Z")]
	public void Rules_KanaKeysOfTheJisLayout(string kana, int id, string keys)
	{
		StartHome();
		KanaDebug();
		// The drill text is given in the data format: the text, its ids, an empty line, then its
		// reading.
		Drill.Reset(kana + "\n" + id + "\n\n" + kana);
		Do(keys);
		Assert.Equal(0, Drill.Miss());
		Assert.Equal(1, Drill.GetPassCount());
	}

	[Fact]
	public void J20_TheShortcutMenuKeepsTheDrillTimeAndFReopensTheLastLesson()
	{
		StartHome();
		Go(LOW3);
		Do("type a");
		float t = Drill.GetTime();
		// A right click opens the shortcut menu and holds the drill.
		Assert.Equal("[Shortcut]", Do("rclick").Trim());
		Assert.True(m_Host.Touch.Hold);
		Do("wait 20");
		Do("key Escape");
		Assert.Equal("Low3", Front);
		Assert.False(m_Host.Touch.Hold);
		// The 20 s spent in the menu add at most 2 s to the drill time.
		Assert.InRange(Drill.GetTime() - t, 0, 2);
		// The rest of the drill is typed, so it hands over to Topic2.
		Do("type iueoaiieue");
		Do("wait 2");
		Assert.Equal("Topic2", Front);
		Do("rclick");
		Do("key J");
		Assert.Equal("Touch", Front);
		Do("rclick");
		// F rebuilds the page stack down to the last lesson's Topic page.
		string s = Do("key F");
		Assert.Equal(new[] { "Touch", "Course", "Lesson", "Topic" }, Enumerable.Range(0, 4).Select(i => m_Host.Touch.GetPage(i).m_strName));
		Assert.Contains("基本練習（スキップ可）", s);
		Assert.Contains("日本語練習", m_Host.Touch.GetPage(2).GetComponentsInChildren<Text>(true).Select(x => x.text));
		Assert.False(m_Host.Touch.Hold);
		Do("rclick");
		// OnExit ends in a quit request to the engine.
		Do("call OnExit");
		Assert.True(Engine.QuitRequested);
	}

	[Theory]
	[InlineData(0)]
	public void Rules_MusicAndBackgroundPagesUnlockByRewardLevel(int lv)
	{
		StartHome();
		User.m_nRewardLV[3] = User.m_nRewardLV[4] = lv;
		Do("key S");
		PageSetting p = Page<PageSetting>();
		// Only the music toggles up to the reward level can be chosen; a press on the next one
		// leaves m_nBgm as it was.
		for (int i = 0; i < 4; i++) Assert.Equal(i <= lv, p.m_BgmToggle[i].interactable);
		Do("press m_BgmToggle[" + lv + "]");
		Do("press m_BgmToggle[" + (lv + 1) + "]");
		Assert.Equal(lv, User.m_nBgm);
		for (int page = 0; page < 3; page++)
		{
			Do("press m_BkgndImage[1]");
			// With lv 0: page 0 gives 0 × 10 + 1 = 1; pages 1 and 2 are locked, so the press keeps
			// 1 and the image shows at 0.4 alpha.
			Assert.Equal(page <= lv ? page * 10 + 1 : lv * 10 + 1, User.m_nBkgnd);
			Assert.Equal(page <= lv ? 1 : 0.4f, p.m_BkgndImage[1].color.a);
			Do("click 2");
		}
	}

	[Fact]
	public void Rules_EachSpellingCyclesBackAndOnlyKanaWithChoicesAreListed()
	{
		StartHome();
		Do("key S");
		Do("click 1");
		// Three presses bring each kana back to its first spelling: si shi ci si.
		foreach (var (id, spell) in new[] { (SI, "si shi ci si"), (N, "nn n xn nn") })
		{
			// Ids from 100 up are listed on the second page, so N needs the page change first.
			if (id >= 100) Do("call OnChangePage");
			string seen = Spelling(id);
			for (int i = 0; i < 3; i++) { Press(id); seen += " " + Spelling(id); }
			Assert.Equal(spell, seen);
		}
		// や has one spelling, so it isn't listed.
		Assert.DoesNotContain(Nodes, n => n.id == 100);	// や: one spelling
		Assert.Equal(0, User.m_nRomeID[N]);
	}

	[Theory]
	[InlineData(MIDDLE2)]
	[InlineData(HIGH2)]
	public void Rules_TimeInTheShortcutMenuIsNotCountedInARunningDrill(string drill)
	{
		StartHome();
		// The page name taken from the "[Name]" start of the output.
		string name = Go(drill).Split(']')[0];
		Do("type a");
		float t = Drill.GetTime();
		int[] n = { Drill.GetPassCount(), Drill.Miss() };
		// Shift+Return opens the menu and closes it again; the q pressed in between must not reach
		// the drill.
		Do("key Return shift");
		Do("type q");			// held: nothing reaches the drill
		Do("wait 15");
		Do("key Return shift");
		Assert.Equal(name, "[" + Front);
		Assert.InRange(Drill.GetTime() - t, 0, 2.5f);
		Assert.Equal(n, new[] { Drill.GetPassCount(), Drill.Miss() });
	}
}
