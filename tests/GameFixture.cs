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
	StandInServer m_Server;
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

	/// <summary>The stand-in server started, and the game's server addresses sent to it until the test ends.</summary>
	protected StandInServer Serve(StandInServer server = null)
	{
		m_Server = server ?? new StandInServer();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + m_Server.Port);
		return m_Server;
	}

	/// <summary>Kana input chosen on the Setting page, from home.</summary>
	protected void Kana()
	{
		Do("key S");
		Do("set m_RomeToggle[1] on");
		Do("close");
	}

	/// <summary>The key that types c pressed, and the time of a typed key let pass (no settling after it, as a command has).</summary>
	protected static void Key(char c)
	{
		var (k, shift) = Input.KeyOf(c);
		Input.Press(k, c, shift);
		Engine.Wait(Host.KEY_TIME);
	}

	protected string Do(string line) { return m_Host.Do(line); }
	protected T Page<T>() where T : PageAbstract { return (T)m_Host.Front; }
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
		m_Server?.Dispose();
		Assert.Empty(Engine.Errors);
		if (Directory.Exists(m_strSave)) Directory.Delete(m_strSave, true);
	}
}
