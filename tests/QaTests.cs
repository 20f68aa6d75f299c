using System;
using Xunit;

/// <summary>What a player met playing the jobs from the host: each a fault that was mended.</summary>
public class QaTests : GameTest
{
	[Fact]
	public void TheLowTipOfAFirstPlayIsNotShownOnHomeAtTheNextStart()
	{
		StartHome();
		User.m_nPlayNum[0] = 1;
		m_Host.Touch.SaveUser();
		// With the server up to date no version notice takes the tip's place
		using (StandInServer server = new StandInServer())
		{
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
			try { Start(); }
			finally { Environment.SetEnvironmentVariable("http_proxy", NO_SERVER); }
		}
		Assert.DoesNotContain("notice:", Do("page"));
		Assert.Equal(1, User.m_nPlayNum[0]);
	}

	[Fact]
	public void CloseOnHomeLeavesHomeWorking()
	{
		StartHome();
		Do("close");
		Do("key T");
		Assert.Equal("Course2", Front);
	}

	[Fact]
	public void TheTutorialShowsTheLettersOfItsDrills()
	{
		StartHome();
		Do("click 0");
		Do("click 0");
		Assert.Contains(" | F | ", Do("scenario StartType 0 0"));
		Do("scenario End");
		Do("click 1");
		Assert.Contains(" | FJFJFJ | ", Do("scenario StartType 1 1"));
	}

	[Fact]
	public void SetChangesNoLockedControlAndFillsTheRegistComment()
	{
		StartHome();
		Do("key S");
		Assert.Throws<ArgumentException>(() => Do("set m_BgmToggle[3] on"));
		Assert.Equal(0, User.m_nBgm);
		Do("close");
		Do("click 4");
		Do("click 0");
		Do("set m_InputName tama");
		Do("set m_Text[1] hello");
		Do("click 0");
		Assert.Equal("hello", m_Host.Touch.Comment);
		Assert.Equal("tama", User.m_strNetName);
	}
}
