using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The on-screen keyboard (issue 4) and the Japanese sentence engine TypeRome (issue 5).</summary>
public class RomeTests : GameTest
{
	const string RAIN = "雨が降ったら、家で本を読もう\n0 93 20 | 72 5050 110 128 | 1 3 133 | 74 125 124 | 104 94 2\n\nあめがふったら、いえでほんをよもう";

	string Text { get { return (string)Host.Field(Drill, "m_strText"); } }
	Keyboard Kb { get { return ((TypeAbstract)m_Host.Front).m_Keyboard; } }
	int Finger { get { return Array.FindIndex((Image[])Host.Field(m_Host.Front, "m_Finger"), i => i.enabled); } }
	static string Plain(string s) { return Regex.Replace(s, "<[^>]+>", ""); }

	/// <summary>The image is shown on the key that types c.</summary>
	static void On(Image img, char c)
	{
		Assert.True(img.enabled);
		Assert.Equal(Keyboard.GetKey(c).pos, (Vector2)img.transform.localPosition);
	}

	void ToLow()
	{
		Do("click 1"); Do("click 0"); Do("call OnLessonClick 0"); Do("key Return");
		Assert.Equal("Low", Front);
	}

	TypeRome ToMiddle2(string sentence = null)
	{
		Do("click 2"); Do("click 1"); Do("call OnLessonClick 0"); Do("key Return");
		Assert.Equal("Middle2", Front);
		TypeRome t = (TypeRome)Drill;
		if (sentence != null) t.Reset(sentence);
		return t;
	}

	[Fact]
	public void DrillLightsTheKeyAndItsFingerAndMarksAWrongKey()
	{
		StartHome();
		ToLow();
		string s = Text;
		// Lesson 1 types F J K L: the left index finger (3) and the right index, middle and ring (4-6)
		On(Kb.m_Focus, s[0]);
		Assert.Equal("FJKL".IndexOf(s[0]) + 3, Finger);
		Do("type " + s[0]);
		On(Kb.m_Focus, s[1]);
		Assert.Equal("FJKL".IndexOf(s[1]) + 3, Finger);
		Assert.False(Kb.m_Miss.enabled);

		Do("type Q");
		On(Kb.m_Miss, 'Q');
		On(Kb.m_Focus, s[1]);
		Do("type " + s[1]);
		Assert.False(Kb.m_Miss.enabled);
		On(Kb.m_Focus, s[2]);
	}

	[Fact]
	public void HintsComeAfterTheDelayOnStep2AndNeverOnTheSpeedPage()
	{
		StartHome();
		ToLow();
		foreach (char c in Text) Do("type " + c);
		Assert.Equal("Topic2", Front);
		Assert.Contains("ステップ2", Do("key Return"));
		// Step 2: the finger at once, the key only after 1.5 s without a key
		char next = Text[0];
		Assert.False(Kb.m_Focus.enabled);
		Assert.Equal(Kb.GetFinger(next), Finger);
		Do("wait 1.5");
		On(Kb.m_Focus, next);
		Do("type " + next);
		Assert.False(Kb.m_Focus.enabled);

		Start();
		User.m_nRewardLV[5] = 1;	// the reward that opens the speed test
		Do("key T");
		Do("click 0");
		Assert.Equal("Speed", Front);
		Do("wait 3");
		Do("type q");
		Assert.False(Kb.m_Focus.enabled || Kb.m_Miss.enabled || Kb.m_Effect.enabled);
	}

	[Fact]
	public void J9_Middle2SentenceTypesThroughWithSpeedMissesAndBackspaces()
	{
		StartHome();
		ToMiddle2();
		PageMiddle p = (PageMiddle)m_Host.Front;
		Keyboard k = Kb;
		string rome = Plain(p.m_Input[0].text);
		Assert.Matches("^[a-z,.-]{10,}$", rome);
		Assert.StartsWith(Plain(p.m_InputPart.text), rome);
		Assert.Contains("\n", p.m_Text.text);	// the reading above the sentence
		Assert.NotEqual("", p.m_Genre.text);

		char wrong = rome[3] == 'z' ? 'x' : 'z';
		Do("type " + rome.Substring(0, 3) + wrong + rome[4]);
		Assert.StartsWith("<color=lime>" + rome.Substring(0, 3) + "</color><color=red>" + rome[3] + "</color>", p.m_Input[0].text);
		// Two idle seconds show the next key's effect; a key takes it away
		Do("wait 2");
		On(k.m_Effect, rome[5]);
		Do("type \\b" + rome.Substring(4));
		Assert.False(k.m_Effect.enabled);

		Assert.Equal("Topic2", Front);
		string result = Do("");
		Assert.Matches("打鍵数 [1-9][0-9]*／分", result);
		Assert.Contains("ミス  1", result);
		Assert.Contains("訂正回数  1", result);
	}

	// Romaji rules: the user's spelling or any other (si/shi), ん as one n before a consonant
	// but nn before a vowel, な or や row and at the end, っ as a doubled letter, backspace across parts
	[Theory]
	[InlineData("31 | 31", "sisi", 0, 0)]
	[InlineData("31 | 31", "shishi", 0, 0)]
	[InlineData("10 125 | 41", "kanji", 0, 0)]
	[InlineData("10 125 41", "kanzi", 0, 0)]
	[InlineData("10 125 60", "kannna", 0, 0)]
	[InlineData("10 125 60", "kannaa", 1, 0)]
	[InlineData("10 125", "kann", 0, 0)]
	[InlineData("10 125", "kana", 1, 0)]
	[InlineData("10 5050", "katta", 0, 0)]
	[InlineData("10 | 5050", "kaxta", 1, 0)]
	[InlineData("31 | 31", "si\\bisi", 0, 1)]
	[InlineData("31 | 31", "\\bsx\\bisi", 0, 1)]
	[InlineData("10 125 | 41", "kanj\\b\\bnji", 0, 2)]
	[InlineData("10 | 5050", "ka\\b\\b\\bkatta", 0, 2)]
	public void RomajiSpellingsAndBackspaceAcrossParts(string ids, string keys, int miss, int bs)
	{
		StartHome();
		TypeRome t = ToMiddle2("x\n" + ids + "\n\nx");
		Do("type " + keys);
		Assert.Equal("Topic2", Front);
		Assert.Equal(miss, t.Miss());
		Assert.Equal(bs, t.BsCount());
	}

	[Fact]
	public void KanaInputTakesTheKanaKeys()
	{
		StartHome();
		Kana();
		TypeRome t = ToMiddle2(RAIN);
		PageMiddle p = (PageMiddle)m_Host.Front;
		Assert.Equal("ｱﾒｶﾞﾌｯﾀﾗ､ｲｴﾃﾞﾎﾝｦﾖﾓｳ", Plain(p.m_Input[0].text));
		// x is ｻ, not ｱ; then ﾒ ｶﾞ ﾌ ｯ(shift z) ﾀ ﾗ ､ ｲ ｴ ﾃﾞ ﾎ ﾝ, ｦ (shift 0), ﾖ ﾓ ｳ
		Do("type x/t@2Zqo<e5w@-y");
		Assert.StartsWith("<color=red>ｱ</color>", p.m_Input[0].text);
		Do("key Alpha0 shift");
		Do("type 9m4");
		Assert.Equal("Topic2", Front);
		Assert.Equal(1, t.Miss());
		Assert.Equal(19, t.GetCount());
	}
}
