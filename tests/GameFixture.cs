using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh save folder for each test, and the host started on it as a player starts the game.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string m_strSave = Path.Combine(Path.GetTempPath(), "typing-test-" + Guid.NewGuid().ToString("N"));
	protected Host m_Host;
	/// <summary>Where the game's server addresses go in tests: a closed port on this machine unless a test starts the stand-in server.</summary>
	protected const string NO_SERVER = "http://127.0.0.1:9";

	protected GameTest() { Environment.SetEnvironmentVariable("http_proxy", NO_SERVER); Application.UrlOut = null; }

	protected Host Start(int seed = 1)
	{
		m_Host = new Host(m_strSave, seed);
		m_Host.WaitStarted();
		return m_Host;
	}

	/// <summary>A first start taken through First and First2 to home (the full preset and the first theme).</summary>
	protected Host StartHome()
	{
		Start();
		if (m_Host.Front.m_strName == "First")
		{
			Do("key Return");
			Do("key Return");
		}
		Assert.Equal("Touch", m_Host.Front.m_strName);
		return m_Host;
	}

	protected string Do(string line) { return m_Host.Do(line); }
	protected User User { get { return m_Host.Touch.GetUser(); } }
	protected string Front { get { return m_Host.Front.m_strName; } }
	protected My.Type Drill { get { return m_Host.Front.GetMyType(); } }

	/// <summary>Types what the drill asks, one key a command, until the page hands over to the next; what shows then.</summary>
	protected string Run()
	{
		string page = Front;
		while (Front == page)
		{
			char c = Drill.NowChar();
			Do("type " + (c == ' ' ? "\\s" : char.ToLower(c).ToString()));
		}
		return Do("");
	}

	public void Dispose()
	{
		Assert.Empty(Engine.Errors);
		if (Directory.Exists(m_strSave)) Directory.Delete(m_strSave, true);
	}
}
