using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpeedTests : GameTest
{
	/// <summary>The key the page's engine waits for (passages: the line being typed).</summary>
	static char Next(My.Type t)
	{
		object lines = t is TypeRomes ? Host.Field(t, "m_TypeRomes") : t is TypeWords ? Host.Field(t, "m_TypeWords") : null;
		if (lines != null) t = (My.Type)((IList)lines)[(int)Host.Field(t, "m_nAccess")];
		// TypeWord shows its key in upper case
		return t is TypeWord ? ((string)Host.Field(t, "m_strText"))[(int)Host.Field(t, "m_nNow")] : t.NowChar();
	}

	/// <summary>Types what the typing page waits for, a key every KEY_TIME (and <paramref name="fPause"/>), with a wrong
	/// key before every <paramref name="missEvery"/>-th (0: none), until the page hands over to its result page.</summary>
	void TypeThrough(int missEvery = 0, float fPause = 0)
	{
		PageAbstract page = m_Host.Front;
		for (int n = 1; m_Host.Front == page; n++)
		{
			char c = Next(page.GetMyType());
			if (missEvery > 0 && n % missEvery == 0) Key(c == 'q' ? 'x' : 'q');
			Engine.Wait(fPause);
			Key(c);
		}
		Do("wait 2");
	}

	[Theory]
	[InlineData(0, "High", "文字／分")]
	[InlineData(1, "High2", "打鍵数／分")]
	public void J10_PassageTypedToTrophyAndSavedRecord(int nLang, string strPage, string strUnit)
	{
		StartHome();
		Do("click 3");
		Do("click " + nLang);
		Do("type d");
		// The item of the tab left is hidden: only the chosen tab's shows
		Assert.Single(Page<PageHighMenu>().m_Item.Concat(Page<PageHighMenu>().m_Item2), i => i.gameObject.activeSelf);
		Do("click 1");
		Assert.Equal(strPage, Front);
		TypeThrough();
		Assert.Equal("Topic3", Front);
		PageTopic2 t = Page<PageTopic2>();
		Assert.Equal("0", t.m_Image[1].sprite.name);
		Assert.Contains("100％", t.m_ResultText[2].text);
		LessonData d = (nLang == 0 ? User.m_HighData : User.m_HighData2)[1][1];
		Assert.Equal(1, d.nClear);
		Do("close");
		Assert.Equal("HighMenu", Front);
		// The menu shows the fastest band with trophy 4
		Assert.Equal("4", Page<PageHighMenu>().m_Clear[1].sprite.name);
		Assert.Contains(d.nData + strUnit, Do("key A"));
		Start();
		Assert.Equal(d.nData, (nLang == 0 ? User.m_HighData : User.m_HighData2)[1][1].nData);
	}

	[Fact]
	public void TheNewRecordMarkShowsOnAFasterReplayOnly()
	{
		StartHome();
		Do("click 3");
		Do("click 0");
		Do("type d");
		Do("click 1");
		foreach (var (fPause, bNew) in new[] { (0.1f, false), (0f, true), (0.2f, false) })
		{
			TypeThrough(0, fPause);
			Assert.Equal(bNew, m_Host.Show().Contains("on:m_Image[5]"));
			Do("key Return");
		}
	}

	/// <summary>The reward that opens the speed test, through the game's achievement check.</summary>
	void Unlock()
	{
		Assert.Equal("Course2", Name(Do("key T")));
		Assert.Equal("Course2", Name(Do("type f")));
		Do("close");
		User.m_LessonData[0][0].nClear = 5;
		m_Host.Touch.CheckAchieve();
		Assert.Equal(1, User.m_nRewardLV[Achieve.SPEED]);
		Do("key T");
		Do("type f");
	}

	static string Name(string shown) { return shown.Substring(1, shown.IndexOf(']') - 1); }

	string Row(int n) { return Page<PageRank>().m_gRank[n].GetComponent<SpeedNode>().text[0].text; }

	[Fact]
	public void J12_SpeedTestEndsOnRankWithTheNewRowAndSurvivesRestart()
	{
		StartHome();
		// A top ten the new score (about 470) enters third
		int[] nOld = { 2000, 1000, 80, 70, 60, 50, 40, 30, 20, 10 };
		for (int i = 0; i < 10; i++) User.m_SpeedData[i].nScore = nOld[i];
		Unlock();
		foreach (string s in new[] { "Speed", "Speed2", "Speed3" })
		{
			Assert.Equal(s, Front);
			TypeThrough();
			Assert.Equal("Topic4", Front);
			Assert.Contains(s == "Speed3" ? "今までで3番目のスコアでした！" : "現在のところ3番目のスコアです", m_Host.Show());
			Assert.Equal(s == "Speed3", m_Host.Show().Contains("on:m_Image[0]"));	// the rank badge
			Do("key Return");
		}
		Assert.Equal("Rank", Front);
		Assert.Equal(2, m_Host.Touch.FocusRank);
		Assert.True(Page<PageRank>().m_Focus.gameObject.activeSelf);
		RecordData rd = User.m_SpeedData[2];
		Assert.Equal(rd.nScore.ToString(), Row(2));
		Assert.Equal(new[] { 2000, 1000, rd.nScore, 80, 70, 60, 50, 40, 30, 20 }, User.m_SpeedData.Select(d => d.nScore));
		Start();
		Do("key T");
		Do("type j");
		Assert.Equal("Rank", Front);
		Assert.Equal(rd.nScore.ToString(), Row(2));
		Assert.Equal(rd.nSpeed + "打鍵／分", Page<PageRank>().m_gRank[2].GetComponent<SpeedNode>().text[1].text);
	}

	[Fact]
	public void SpeedStageUnder70PercentStartsAgain()
	{
		StartHome();
		Unlock();
		TypeThrough(1);
		Assert.Contains("最初からやり直してください", m_Host.Show());
		Do("key Return");
		Assert.Equal("Course2", Front);
		Assert.Equal(0, User.m_SpeedData[0].nScore);
	}

	[Theory]
	[InlineData(0, new[] { 300, 299, 240, 239, 180, 179 })]
	[InlineData(1, new[] { 320, 319, 250, 249, 180, 179 })]
	public void TrophyBandsBySpeed(int nLang, int[] nSpeed)
	{
		StartHome();
		Do("click 3");
		Do("click " + nLang);
		Assert.Equal(new[] { 0, 1, 1, 2, 2, 3 }, nSpeed.Select(m_Host.Touch.GetHighClearID));
	}

	[Fact]
	public void RankInTheTopTenTiesGoAbove()
	{
		StartHome();
		for (int i = 0; i < 10; i++) User.m_SpeedData[i].nScore = 100 - i * 10;
		Assert.Equal(new[] { 0, 0, 1, 1, 2, 9, 10, 10 }, new[] { 101, 100, 95, 90, 85, 10, 9, 0 }.Select(m_Host.Touch.GetRank));
	}

	/// <summary>Rank -> Regist (name, comment) -> Regist2; what Regist2 shows once the answer is in.</summary>
	string Regist(string strName, string strComment = "")
	{
		Do("click 0");
		Do("set m_InputName " + strName);
		Do("press m_Text[1]");
		Do("type " + new string('\b', 20) + strComment);
		Do("click 0");
		string str = Do("wait 2");
		Assert.Equal("Regist2", Name(str));
		Do("close");
		return str;
	}

	/// <summary>A best score on Rank, with the achievements a registration reaches reached before, so that the record
	/// sent stays the same; the stand-in server up.</summary>
	StandInServer ToRank()
	{
		StartHome();
		User.m_SpeedData[0].nScore = 300;
		User.m_nSpeedUpdate = 10;
		User.m_nRankInNum = 1;
		m_Host.Touch.CheckAchieve();
		Do("key T");
		Do("type j");
		return Serve();
	}

	[Fact]
	public void J13_RegistrationShowsTheRanksAndTheRankingLinkOpens()
	{
		ToRank();
		Assert.Contains("登録完了</color> | 達成度 | スピードスコア | にゃんこパワー | 1位 | 1位 | 1位 | --- | --- | ---", Regist("Tama"));
		Assert.Equal("Tama", User.m_strNetName);
		Assert.Equal(1, User.m_nRank);
		StringWriter log = new StringWriter();
		Debug.Out = log;
		Do("click 0");
		Do("click 0");
		Do("call OnRanking");
		Debug.Out = null;
		Assert.Contains("OpenURL http://ranking.example/rank/rank.cgi?id=" + User.m_strID, log.ToString());
	}

	[Fact]
	public void EachOtherServerAnswerShowsItsText()
	{
		StandInServer server = ToRank();
		Regist("Mike");
		Assert.Contains("すでに同じ記録が登録されています", Regist("Mike"));
		Assert.Contains("(コメントのみ更新しました)", Regist("Mike", "nya"));
		User.m_SpeedData[0].nScore = 100;
		Assert.Contains("トータルでより上位の記録がすでに | 登録されています", Regist("Mike"));
		User.m_SpeedData[0].nScore = 0;
		Assert.Contains("残念ながらランク外でした", Regist("Tama"));
		Assert.Contains("登録失敗 | 名前を入力してください", Regist(""));
		server.FailStatus = 500;
		Assert.Contains("登録に失敗しました</color> | 時間をおいて実行してみてください", Regist("Tama"));
		server.Dispose();
		Assert.Contains("時間をおいて実行してみてください", Regist("Tama"));
	}
}
