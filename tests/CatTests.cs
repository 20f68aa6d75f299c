/*
 * Drives the game through the host's text commands from home to check achievements and their
 * reward levels, the Menu page's figures, and the cat touch game. Each test starts a fresh save
 * with StartHome, then mixes commands sent through Do with direct edits of the User record and
 * reads of private page fields through Host.Field. Home, PassLesson and Letter wrap command runs
 * that several tests repeat; Popup, HP and Letter only work while the cat popup is the front page.
 * The achievement tests call Touch.GetAchievePass and CheckAchieve directly and compare them with
 * the record each test built.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Achievements and their rewards (J14), the Menu page (J15) and the cat touch game (J16).</summary>
public class CatTests : GameTest
{
	/// <summary>
	/// The gage value that clears a cat game: the critical-hit test loops until HP reaches it.
	/// </summary>
	const int MAX_GAGE = 36;

	void Home()
	{
		// At most six closes, so a page that never closes fails the assert instead of looping
		// forever.
		for (int i = 0; i < 6 && Front != "Touch"; i++) Do("close");
		Assert.Equal("Touch", Front);
	}

	// Beginner basic lesson 1 from home, its three steps typed as shown
	string PassLesson()
	{
		Do("click 1");
		Do("click 0");
		Do("call OnLessonClick 0");
		string s = "";
		// Each step is started with Return, typed through by Run and given a second to settle;
		// only the last step's output is returned, which holds the pass text.
		for (int step = 0; step < 3; step++)
		{
			Do("key Return");
			Run();
			s = Do("wait 1");
		}
		return s;
	}

	/// <summary>
	/// A hard cast, so it throws InvalidCastException when any other page is in front.
	/// </summary>
	PageCatPopup Popup { get { return (PageCatPopup)m_Host.Front; } }
	int HP { get { return (int)Host.Field(Popup, "m_nHP"); } }

	// The letter the cat game shows, or '\0'
	char Letter()
	{
		// Only one letter object is active at a time: its index maps to a letter, so index 2 gives
		// 'c', and none active gives -1 and '\0'.
		int n = Array.FindIndex(Popup.m_Alpha, a => a.gameObject.activeSelf);
		return n < 0 ? '\0' : (char)('a' + n);
	}

	[Fact]
	public void J14_LessonPassShowsTheNoticeAndRewardThenTheAchievePageAndTheUnlocks()
	{
		StartHome();
		Do("key T");
		Assert.Contains("をクリアするまで開放されません", Do("page"));
		Assert.Equal("", m_Host.Front.m_strScene[0]);
		Home();
		// Lessons 2 to 5 counted as cleared, so passing lesson 1 brings the total clear count to
		// 5, which reaches ALL_CLEAR_NUM and raises the SPEED reward to level 1.
		for (int i = 1; i < 5; i++) User.m_LessonData[0][i].nClear = 1;

		string s = PassLesson();
		Assert.Contains("レッスン1合格です", s);
		Assert.Contains("notice: レッスンクリアの合計回数が | notice: 5回に達する | notice: 達成しました！", s);
		// The notices queue: the unlock notice only shows after the five-second wait.
		Assert.Contains("notice: スピードテスト＆ねこタッチ開放！ | notice: ニャワード", Do("wait 5"));
		Assert.True(User.m_bAchieve[Achieve.ALL_CLEAR_NUM]);
		Assert.Equal(1, User.m_nRewardLV[Achieve.SPEED]);

		Home();
		s = Do("key A");
		Assert.Equal("Achieve", Front);
		Assert.Contains("初級コース 基本練習を全てクリアする | 5/14", s);
		Assert.Contains("初級コースのレッスンを合計60回クリアする | 5/60", s);
		Assert.Contains("レッスンクリアの合計回数が5回に達する | スピードテスト、ねこタッチが開放される | 5/5", s);
		Assert.Contains("アチーブメントを5個クリアする | 選択できる音楽が増える | 1/5", s);
		Assert.Contains("| 1/38", s);

		Home();
		// After the unlock T opens the speed test course and f starts the Speed page.
		Assert.Contains("世界最速を目指しましょう！", Do("key T"));
		Do("type f");
		Assert.Equal("Speed", Front);
		Home();
		Do("key Alpha1");
		Assert.True(Popup.m_Pack[1].activeSelf);
		Assert.False(Popup.m_Pack[0].activeSelf);
	}

	[Fact]
	public void J15_MenuShowsAchievementScorePowerAndTheirGains()
	{
		StartHome();
		User u = User;
		for (int i = 0; i < 3; i++) u.m_bTuto[i] = true;
		u.m_nCatTouch = 40;
		u.m_nPhotoClear[2] = 1;
		u.m_SpeedData[0].nScore = 250;
		u.m_nRankingData[0] = 20;
		u.m_nRankingData[1] = 200;
		u.m_nRankingData[2] = 30;
		string s = Do("click 4");
		Assert.Equal("Menu", Front);
		// the tutorial achievement: 1 of 38
		Assert.Contains("[Menu] | 2.6％ | 250 | 40 | ↑0.6％ | ↑50 | ↑10 |", s);

		// Debug output is captured only around the click, to catch the OpenURL line it logs, then
		// set back to null.
		StringWriter log = new StringWriter();
		Debug.Out = log;
		Do("click 1");
		Debug.Out = null;
		Assert.Contains("OpenURL http://lesson-home.example", log.ToString());
	}

	[Fact]
	public void J16_CatTouchPlayedToAClearWithHeartsMarkAndTouches()
	{
		StartHome();
		// Level 1 of the SPEED reward opens the cat game, which Alpha2 opens without passing a
		// lesson.
		User.m_nRewardLV[Achieve.SPEED] = 1;
		Do("key Alpha2");
		Assert.Equal("Popup", Front);
		// Read before play, so the photo clear checked at the end belongs to the cat being played.
		int nCat = m_Host.Touch.GetCatID();
		Assert.Equal('\0', Letter());
		Assert.Contains("ストップ", Do("key Return"));

		// the hand hint after 1.5 s on a key: its finger greyed, its focus shown
		char c = Letter();
		KeyInfo key = Keyboard.GetKey(char.ToUpper(c));
		Do("wait 1.5");
		// Integer division maps a finger to its focus: fingers 0 to 3 give focus 0, finger 5 gives
		// focus 1.
		Assert.True(Popup.m_HandNode.focus[key.finger / 4].enabled);
		Assert.True(Popup.m_HandNode.finger[key.finger].color.r < 1);

		Do("type " + c);
		Assert.Equal(1, HP);
		Assert.False(Popup.m_HandNode.focus[key.finger / 4].enabled);
		Assert.Equal(1, User.m_nCatTouch);
		// A key that can't be the shown letter, z or else a, drops HP back to 0.
		Do("type " + (Letter() == 'z' ? 'a' : 'z'));
		Assert.Equal(0, HP);
		Assert.Equal(0f, Popup.m_Slider.value);

		// n starts at 1 for the touch already counted; each loop adds one touch, so when the clear
		// is recorded n equals m_nCatTouch. The cap of 100 stops a game that never clears.
		int n = 1;
		for (; User.m_nPhotoClear[nCat] == 0 && n < 100; n++)
		{
			string s = Do("type " + Letter());
			Assert.Contains("| " + User.m_nCatTouch + " |", s);
		}
		Assert.Equal(n, User.m_nCatTouch);
		Assert.Equal(1, Popup.m_Slider.value);
		Assert.Equal(1, User.m_nPhotoClear[nCat]);
		Do("wait 3");
		Assert.Equal(1f, Popup.m_Heart[0].color.a);
		Assert.Equal(0f, Popup.m_Heart[1].color.a);
		Assert.Equal('\0', Letter());
		// The home page's mark for the cleared cat shows its first entry only.
		PageTouch home = (PageTouch)m_Host.Touch.GetPage(0);
		Assert.True(home.m_Mark[1].List[0].activeSelf);
		Assert.False(home.m_Mark[1].List[1].activeSelf);
	}

	[Fact]
	public void EachConditionIsCountedFromTheRecord()
	{
		StartHome();
		User u = User;
		u.m_nPhotoClear[3] = 2;
		u.m_nPhotoClear[7] = 5;
		u.m_nIllustClear[1] = 6;
		u.m_nCatTouch = 600;
		u.m_bTuto[2] = true;
		for (int i = 0; i < 9; i++) u.m_LessonData[1][i].nClear = 1;	// past the 7 lessons of the course
		u.m_LessonData[2][0].nClear = 3;
		u.m_LessonData[3][0].nClear = 2;
		for (int i = 10; i < 14; i++) u.m_LessonData[3][i].nClear = 1;	// not lessons 1 to 10
		u.m_HighData[0][0].nClear = 1;
		u.m_HighData[0][0].nData = 260;
		u.m_HighData[2][3].nClear = 2;
		u.m_HighData[2][3].nData = 310;
		u.m_HighData[4][1].nData = 400;							// a speed without a clear
		u.m_HighData2[5][5].nClear = 1;
		u.m_HighData2[5][5].nData = 330;
		u.m_nSpeedUpdate = 4;
		u.m_nRankInNum = 2;
		u.m_bAchieve[20] = u.m_bAchieve[21] = true;
		// ALL_CLEAR_NUM2 equals every nClear set above added up: 9 + 3 + (2 + 4) + (1 + 2) + 1 =
		// 22.
		var cases = new (int, int)[] {
			(Achieve.CAT_CLEAR, 7), (Achieve.CAT_FULL_CLEAR, 1), (Achieve.ILLUST_CLEAR, 6), (Achieve.ILLUST_FULL_CLEAR, 1),
			(Achieve.CAT_TOUCH, 500), (Achieve.CAT_TOUCH2, 600), (Achieve.TUTO_CLEAR, 1),
			(Achieve.LOW_CLEAR, 0), (Achieve.LOW2_CLEAR, 7), (Achieve.LOW3_CLEAR, 1), (Achieve.LOW_CLEAR_NUM, 12),
			(Achieve.MIDDLE_CLEAR, 1), (Achieve.MIDDLE_CLEAR2, 5), (Achieve.MIDDLE_CLEAR_NUM, 6), (Achieve.MIDDLE2_CLEAR, 0),
			(Achieve.HIGH_CLEAR, 2), (Achieve.HIGH_SPEED, 2), (Achieve.HIGH_SPEED2, 1),
			(Achieve.HIGH2_CLEAR, 1), (Achieve.HIGH2_SPEED2, 1),
			(Achieve.ALL_CLEAR, 7 + 1 + 5 + 2 + 1), (Achieve.ALL_CLEAR_NUM2, 9 + 3 + 6 + 3 + 1),
			(Achieve.SPEED_UPDATE, 4), (Achieve.SPEED_RANKIN, 1), (Achieve.ACHIEVE_NUM, 2),
		};
		// The failure message carries the count the game returned for that id.
		foreach (var (id, pass) in cases) Assert.True(pass == m_Host.Touch.GetAchievePass(id), id + ": " + m_Host.Touch.GetAchievePass(id));
	}

	[Fact]
	public void RewardsRaiseTheirLevelOnce()
	{
		StartHome();
		User u = User;
		Touch t = m_Host.Touch;
		// Before the PHOTO reward the six slots wrap from cats 6 to 9 back to 0 and 1; after it
		// they run on to 10 and 11.
		t.LoadCat(1);
		Assert.Equal(new[] { 6, 7, 8, 9, 0, 1 }, Enumerable.Range(0, 6).Select(t.GetCatID));
		u.m_nCatTouch = 10000;										// 5, 6, 7: no reward
		u.m_bTuto[0] = u.m_bTuto[1] = u.m_bTuto[2] = true;			// 8
		for (int i = 0; i < 7; i++) u.m_LessonData[2][i].nClear = 1;	// 11: music, 28: speed test
		// CheckAchieve returns the id it reports; -1 means nothing new was reached.
		Assert.Equal(Achieve.CAT_TOUCH, t.CheckAchieve());
		Assert.True(u.m_bAchieve[Achieve.ACHIEVE_NUM]);				// the sixth, reached by the others
		Assert.False(u.m_bAchieve[Achieve.ACHIEVE_NUM2]);
		Assert.Equal(new[] { 0, 0, 0, 0, 2, 1, 0 }, u.m_nRewardLV.Take(7));
		// A second check reaches nothing new and leaves every level as it was, so each reward
		// rises once.
		Assert.Equal(-1, t.CheckAchieve());
		Assert.Equal(new[] { 0, 0, 0, 0, 2, 1, 0 }, u.m_nRewardLV.Take(7));

		for (int i = 0; i < 10; i++) u.m_LessonData[4][i].nClear = 1;	// 17: photos
		Assert.Equal(Achieve.MIDDLE2_CLEAR, t.CheckAchieve());
		Assert.Equal(1, u.m_nRewardLV[Achieve.PHOTO]);
		t.LoadCat(1);
		Assert.Equal(new[] { 6, 7, 8, 9, 10, 11 }, Enumerable.Range(0, 6).Select(t.GetCatID));
	}

	[Fact]
	public void OnlyAQuickHitCanBeCriticalWithItsSoundAndNothingPlaysAfterTheClear()
	{
		StartHome();
		Do("key Alpha1");
		Do("key Return");
		CatType cat = (CatType)Host.Field(Popup, "m_CatType");
		AudioSource se = GameObject.Find("SoundPlayer").GetComponent<AudioSource>();
		int nCritical = 0;
		// Even turns press at once, odd ones after 0.6 s, so only even turns may score a critical.
		for (int i = 0; HP < MAX_GAGE; i++)
		{
			int hp = HP;
			bool bQuick = i % 2 == 0;								// at once, or 0.6 s after the key shows
			if (!bQuick) Engine.Wait(0.6f);
			Key(Letter());
			int step = HP - hp;
			// The hit that reaches MAX_GAGE isn't checked.
			if (HP == MAX_GAGE) break;
			Assert.True(step == 1 || bQuick && step == 1 + cat.CriticalHit, "step " + step);
			Assert.Equal(step > 1 ? "cat11" : "C_Hit", se.lastOneShot.name);
			nCritical += step > 1 ? 1 : 0;
		}
		Assert.True(nCritical > 0);
		Do("wait 3");
		Assert.Equal(1, User.m_nPhotoClear[m_Host.Touch.GetCatID()]);
		Do("click 0");												// stopped, then started again: no play after the clear
		Do("click 0");
		Assert.Equal('\0', Letter());
	}
}
