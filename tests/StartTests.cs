/*
 * Tests of start-up: each test drives the game through the GameTest helpers, then checks the front
 * page, the page text and User values. Several tests change a value, call Start again and check
 * that the value was saved and read back from m_strSave.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	/// <summary>Music is heard: a looping source that plays with a volume.</summary>
	static bool MusicPlaying()
	{
		// A looping source turned down to volume 0 does not count, even if it is still playing.
		return Object.FindObjectsOfType<AudioSource>().Any(a => a.loop && a.isPlaying && a.volume > 0);
	}

	[Fact]
	public void J1_StartReachesHomeWithThePreloadedPagesGone()
	{
		StartHome();
		Start();
		Assert.Equal("Touch", Front);
		// Right after start the Touch page is not Ready and is on page 1.
		Assert.False(m_Host.Touch.Ready);
		Assert.Equal(1, m_Host.Touch.GetPageNum());
		Assert.Null(GameObject.Find("ReadyTouch"));
		Assert.Contains("on:m_Sound[0]", Do("page"));
	}

	[Fact]
	public void VersionCheckTellsOfANewerVersionOrAFailure()
	{
		StartHome();
		// The served version "123" is shown in the notice as 1.23.
		using (Serve(new StandInServer { Version = "123" }))
		{
			Start();
			Assert.Contains("notice: 新しいバージョン1.23があります", Do("page"));
		}
		// This Start runs after the using block has disposed what Serve returned, and the page
		// then shows the failure notice.
		Start();
		Assert.Contains("notice: バージョンチェックに失敗しました", Do("page"));
	}

	[Fact]
	public void TheLowTipOfAFirstPlayIsNotShownOnHomeAtTheNextStart()
	{
		StartHome();
		User.m_nPlayNum[0] = 1;
		// SaveUser writes the play count of 1 so that the next Start reads it as a user who has
		// played once.
		m_Host.Touch.SaveUser();
		// With the server up to date no version notice takes the tip's place
		Serve();
		Start();
		Assert.DoesNotContain("notice:", Do("page"));
		Assert.Equal(1, User.m_nPlayNum[0]);
	}

	[Fact]
	public void J2_FirstRunChoicesAreSavedEncryptedAndReadOnTheNextStart()
	{
		Start();
		Assert.Equal("First", Front);
		Do("set m_Toggle[0] on");
		Do("set m_Toggle[1] on");
		Do("key Return");
		Assert.Equal("First2", Front);
		Do("set m_Toggle[2] on");
		Do("key Return");
		Assert.Equal("Touch", Front);
		// The field name must not appear in plain text in the saved user file, which is how the
		// test checks that the file is encrypted.
		Assert.DoesNotContain("m_nTheme", File.ReadAllText(Path.Combine(m_strSave, "user")));

		Start();
		Assert.Equal("Touch", Front);
		Assert.Equal(2, User.m_nTheme);
		Assert.False(User.m_bSimpleItem);
		Assert.Equal(2, User.m_nConfig[0][2]);
		// After the second Start the run count is 2.
		Assert.Equal(2, User.m_nRun);
	}

	[Fact]
	public void J3_HomeTogglesAndKeys()
	{
		StartHome();
		Assert.True(MusicPlaying());
		Do("set m_Sound[0] off");
		Do("wait 3");
		Assert.False(MusicPlaying());
		Do("set m_Sound[1] off");
		// Start after both sound toggles are off checks that m_bBgm and m_bSE were saved as false.
		Start();
		Assert.False(User.m_bBgm);
		Assert.False(User.m_bSE);
		// The toggles act as a group: turning on [1] clears [0] and sets m_nCat to 1.
		string home = Do("set m_Toggle[1] on");
		Assert.Contains("on:m_Toggle[1]", home);
		Assert.DoesNotContain("on:m_Toggle[0]", home);
		Assert.Equal(1, User.m_nCat);

		Do("key S");
		Assert.Equal("Setting", Front);
		Do("key Escape");
		Do("key A");
		Assert.Equal("Achieve", Front);
		Do("key Escape");
		Do("key T");
		Assert.Equal("Course2", Front);
		Do("key Escape");
		// Key 3 selects item index 2.
		Do("key Alpha3");
		Assert.Equal("Popup", Front);
		Assert.Equal(2, m_Host.Touch.SelItem);
		Do("key Escape");
		Do("key F11");
		Assert.True(Screen.fullScreen);
		Assert.Equal("Touch", Front);
	}
}
