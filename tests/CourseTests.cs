/*
 * Walks the beginner and intermediate courses through host commands. Open goes from home to a
 * lesson's drill, Run from the base class types it, and the asserts read the page text, the drill
 * engine and the saved User record. The tests cover passing and marking a lesson, accuracy after
 * wrong keys, word translations, romaji sentences, the time limit, the Custom overlay, which
 * lessons are open, and Backspace.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Beginner and intermediate courses (J5-J8) and the Custom overlay (J11).</summary>
public class CourseTests : GameTest
{
	// From home: the course button, the drill's key on Course, the lesson's key on Lesson, then Topic's start
	string Open(int nCourse, string strDrill, string strLesson)
	{
		Do("click " + nCourse);
		Do("type " + strDrill);
		Do("type " + strLesson);
		// A lesson that stays closed leaves Lesson in front, and Open then returns that page name
		// instead of the drill's text.
		return Front == "Topic" ? Do("key Return") : Front;
	}

	/// <summary>
	/// A key that is never the expected one: q, or z when the drill waits for Q.
	/// </summary>
	string Wrong() { return char.ToUpper(Drill.NowChar()) == 'Q' ? "z" : "q"; }

	// A clear mark of the user's kind shows on the lesson's button
	bool Marked(int n)
	{
		// Reads the front page as PageLesson, so it only works while Lesson is shown.
		LessonNode l = ((PageLesson)m_Host.Front).m_gLesson[n].GetComponent<LessonNode>();
		return l.clear.enabled || l.clear2.enabled || l.clear3.enabled;
	}

	[Fact]
	public void J5_BasicLessonTypedRightThreeTimesIsPassedMarkedAndOpensTheNext()
	{
		StartHome();
		string s = Open(1, "f", "1");
		// Step 1 starts with 50 letters left.
		Assert.StartsWith("[Low] | Lesson1 | ステップ1 | " + Drill.NowChar() + " | 残り 50文字", s);
		Assert.Contains("あと2回連続でクリアーして下さい", Run());
		Do("key Return");
		Assert.Contains("あと1回クリアーして下さい", Run());
		Do("key Return");
		string r = Run();
		Assert.Contains("正確さ 100％", r);
		Assert.Contains("レッスン1合格です", r);
		Do("key Return");
		Do("close");
		Assert.Equal("Lesson", Front);
		Assert.True(Marked(0));
		Assert.False(Marked(1));
		Assert.Equal(new[] { 1, 0, 1 }, User.m_nLastMenu);
		Assert.Contains("レッスン2", Do("type 2"));

		// A restart on the same save folder: the clear must come back from the save.
		Start();
		Assert.Equal(1, User.m_LessonData[0][0].nClear);
	}

	[Fact]
	public void WrongKeysLowerAccuracyAndShowTheWeakKey()
	{
		StartHome();
		Open(1, "f", "1");
		char c = Drill.NowChar();
		for (int i = 0; i < 3; i++) Do("type " + Wrong());
		string r = Run();
		// 53 presses, 3 of them wrong
		Assert.Contains("正確さ 94％ | " + c + " ", r);
		Assert.Contains("なかなかのタイピングです", r);
	}

	[Fact]
	public void J6_WordDrillShowsEachWordsTranslationWhenSwitchedOn()
	{
		StartHome();
		Open(1, "k", "1");
		PageLow low = (PageLow)m_Host.Front;
		Assert.False(low.m_SubText.gameObject.activeSelf);
		Do("click 0");
		// The translation switch sits on the overlay opened by click 0; closing it returns to the
		// drill.
		Do("set m_Check[0] on");
		Do("close");
		Assert.True(User.m_bTranslate);
		string[] word = Resources.Load<TextAsset>("Data/word").text.Split('\n');
		for (int i = 0; i < 2; i++)
		{
			string w = low.m_Input.text;
			// The data line whose first comma field is the shown word; its second field and, in
			// parentheses inside a colour tag, its third must show.
			string[] e = word.Select(x => x.Split(',')).First(x => x[0] == w);
			Assert.Matches(" \\| " + e[1] + "  <color=#[0f]{6}a0>\\(" + e[2] + "\\)</color> \\| ", Do(""));
			foreach (char c in w) Do("type " + c);
		}
		// Two words typed: the count left drops to 18.
		Assert.Contains("残り 18回", Do(""));
		Assert.Contains("正確さ 100％", Run());
	}

	[Fact]
	public void J7_JapaneseDrillTypesSentencesInRomaji()
	{
		StartHome();
		// Lesson 6 (index 5) cleared, so lesson 7 opens.
		User.m_LessonData[2][5].nClear = 1;
		string s = Open(1, "j", "7");
		Assert.Matches(@"\[Low3\] \| [ぁ-ん]+ / \p{IsCJKUnifiedIdeographs}", s);
		Assert.Matches(@" \| [a-z]+ \| ", s);
		Assert.Contains("正確さ 100％", Run());
		Assert.True(m_Host.Touch.Clear);
	}

	[Fact]
	public void J8_IntermediateWordsFailOnTheTimeLimitPassInTimeAndShowTheRecord()
	{
		StartHome();
		string s = Open(2, "j", "1");
		// Lesson 1's time limit: its letters at 50 a minute
		int n = (int)(Drill.GetCount() * (60f / 50) * 10);
		Assert.Contains("残り " + n / 10 + "." + n % 10 + "秒", s);
		// One key starts the timer, then 90 s run it past the limit.
		Do("type " + char.ToLower(Drill.NowChar()));
		string r = Do("wait 90");
		Assert.True(m_Host.Touch.Timeout);
		Assert.Matches(@"\[Topic2\] \| (時間切れです|制限時間をオーバーしました) \| 練習を繰り返して下さい", r);
		Assert.StartsWith("[Middle] | ", Do("key Return"));
		r = Run();
		int speed = User.m_LessonData[3][0].nData;
		Assert.Contains(speed + "文字／分 | ミス  0 | 訂正回数  0", r);
		Assert.False(m_Host.Touch.Timeout);
		Do("close");
		Do("close");
		DateTime d = DateTime.Now;
		Assert.Contains(C.sprintf("%4d文字／分   %4d年%2d月%2d日 | レッスン 1 |", speed, d.Year, d.Month, d.Day), Do("click 0"));
	}

	[Fact]
	public void J11_CustomChangeIsAppliedKeptAfterRestartAndItsTimeNotCounted()
	{
		StartHome();
		Open(2, "j", "1");
		Do("type " + char.ToLower(Drill.NowChar()));
		// Time read after the first key; the 30 s spent on Custom must add at most 2 s.
		float rest = Drill.GetTime();
		PageMiddle mid = (PageMiddle)m_Host.Front;
		Do("click 0");
		Do("wait 30");
		Do("set m_FrameToggle[2] on");
		Assert.True(mid.m_Frame[2].gameObject.activeSelf);
		Assert.False(mid.m_Frame[1].gameObject.activeSelf);
		Do("close");
		Assert.InRange(Drill.GetTime() - rest, 0, 2);

		// After a restart the frame choice comes back from m_nConfig[3][2].
		Start();
		Assert.Equal(2, User.m_nConfig[3][2]);
		Open(2, "j", "1");
		Do("click 0");
		Assert.True(((PageCustom)m_Host.Front).m_FrameToggle[2].isOn);
	}

	// The first lesson and the one after the highest cleared are open; the beginner Japanese course always its first three
	[Theory]
	[InlineData("f", 0, -1, "1", true)]
	[InlineData("f", 0, -1, "2", false)]
	[InlineData("f", 0, 4, "6", true)]
	[InlineData("f", 0, 4, "7", false)]
	[InlineData("j", 2, -1, "3", true)]
	[InlineData("j", 2, -1, "4", false)]
	[InlineData("k", 1, 6, "8", false)]
	public void UnlockOrder(string strDrill, int nType, int nCleared, string strLesson, bool bOpen)
	{
		StartHome();
		// -1 leaves the record empty; otherwise that lesson index is marked cleared. The k case
		// clears lesson 7 and expects lesson 8 to stay shut.
		if (nCleared >= 0) User.m_LessonData[nType][nCleared].nClear = 1;
		Do("click 1");
		Do("type " + strDrill);
		Do("type " + strLesson);
		Assert.Equal(bOpen ? "Topic" : "Lesson", Front);
	}

	[Fact]
	public void AFailureAfterAClearStartsTheLessonAgain()
	{
		StartHome();
		Open(1, "f", "1");
		Run();
		Assert.Contains("ステップ2", Do("key Return"));
		// Thirteen wrong keys in step 2 fail it, and the lesson goes back to step 1 with its clear
		// count still 0.
		for (int i = 0; i < 13; i++) Do("type " + Wrong());
		string r = Run();
		Assert.Contains("[Topic2] | ミスが目立ちます | 最初に戻ります", r);
		Assert.Equal(79, m_Host.Touch.GetPrevPage(m_Host.Front).GetMyType().GetPer());
		Assert.Equal(0, User.m_LessonData[0][0].nClear);
		Assert.Contains("ステップ1", Do("key Return"));
	}

	// A miss in the beginner drill stays; in the intermediate one Backspace corrects it and counts the correction
	[Theory]
	[InlineData(1, "f", true, "正確さ 98％")]
	[InlineData(2, "j", true, "ミス  0 | 訂正回数  1")]
	[InlineData(2, "j", false, "ミス  1 | 訂正回数  0")]
	public void AccuracyWithAndWithoutBackspace(int nCourse, string strDrill, bool bBack, string strResult)
	{
		StartHome();
		Open(nCourse, strDrill, "1");
		Do("type " + Wrong());
		// \b is the type command's Backspace.
		if (bBack) Do("type \\b");
		Assert.Contains(strResult, Run());
		Assert.True(m_Host.Touch.Clear);
	}
}
