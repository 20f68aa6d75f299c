// Stand-in for the game's servers (the version notice and the online ranking): a plain HTTP server on 127.0.0.1 that
// the game reaches through the http_proxy setting, its addresses unchanged. It keeps registrations in memory and
// answers in the lines the game reads. Written for this project; not the real servers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class StandInServer : IDisposable
{
	class Entry { public string comment; public int achieve, score, power; }

	readonly TcpListener m_Listener;
	readonly Dictionary<string, Entry> m_Entries = new Dictionary<string, Entry>();
	/// <summary>The version number /info/version.txt answers (three digits, 123 = 1.23).</summary>
	public string Version = "100";
	/// <summary>Answer every request with this HTTP status instead (a server error).</summary>
	public int FailStatus;
	public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

	public StandInServer(int port = 0)
	{
		m_Listener = new TcpListener(IPAddress.Loopback, port);
		m_Listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Dispose() { m_Listener.Stop(); }

	void Serve()
	{
		while (true)
		{
			TcpClient c;
			try { c = m_Listener.AcceptTcpClient(); } catch (Exception) { return; }
			using (c)
			using (NetworkStream s = c.GetStream())
			{
				StreamReader r = new StreamReader(s, Encoding.ASCII);
				string[] req = (r.ReadLine() ?? "").Split(' ');
				while (!string.IsNullOrEmpty(r.ReadLine())) { }
				int status = 200;
				string body;
				lock (m_Entries) body = req.Length > 1 ? Answer(new Uri(new Uri("http://localhost"), req[1]), ref status) : "";
				if (FailStatus != 0) status = FailStatus;
				byte[] b = Encoding.UTF8.GetBytes(body);
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + b.Length + "\r\nConnection: close\r\n\r\n");
				s.Write(head, 0, head.Length);
				s.Write(b, 0, b.Length);
			}
		}
	}

	string Answer(Uri uri, ref int status)
	{
		if (uri.AbsolutePath.EndsWith("/info/version.txt")) return Version;
		if (!uri.AbsolutePath.EndsWith("/rank/rank.cgi")) { status = 404; return "not found"; }
		Dictionary<string, string> q = uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
			.Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
		string Get(string k) { return q.TryGetValue(k, out string v) ? v : ""; }
		int Num(string k) { int.TryParse(Get(k), out int v); return v; }
		if (Get("name").Trim().Length == 0 || Get("id").Length == 0) return "[ERROR]\nname or id is missing";
		Entry e = new Entry { comment = Get("comment"), achieve = Num("achieve"), score = Num("score"), power = Num("power") };
		// The game's check sum of what it sends.
		if (Num("password") != e.achieve * 3 + e.power * 2 + e.score * 3 + Num("speed") * 2 + Num("per") * 4 + 1823) return "[ERROR]\nthe record does not add up";
		m_Entries.TryGetValue(Get("id"), out Entry old);
		string before = Ranks(Get("id"));
		int type = 1;
		if (e.score == 0) type = 2;
		else if (old != null && old.achieve == e.achieve && old.score == e.score && old.power == e.power)
		{
			type = old.comment == e.comment ? 4 : 5;
			old.comment = e.comment;
		}
		else if (old != null && old.achieve + old.score + old.power > e.achieve + e.score + e.power) type = 3;
		else m_Entries[Get("id")] = e;
		return "OK\n" + type + "\n" + Ranks(Get("id")) + "\n" + before + "\n" + m_Entries.Count;
	}

	/// <summary>The entry's place in achievement, speed score and cat power; 0 where it has none.</summary>
	string Ranks(string id)
	{
		if (!m_Entries.TryGetValue(id, out Entry e)) return "0,0,0";
		Func<Entry, int>[] by = { x => x.achieve, x => x.score, x => x.power };
		return string.Join(",", by.Select(f => 1 + m_Entries.Values.Count(o => f(o) > f(e))));
	}
}
