using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;

/// <summary>Runs the servers' stand-in (stubs/server) on a free port of 127.0.0.1 for one test and points WWW at it.</summary>
public sealed class ServerStandIn : IDisposable
{
	private readonly Process m_Process;
	private readonly string m_Settings;
	private readonly string m_Address;

	public ServerStandIn(string settingsJson = "{}")
	{
		m_Settings = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid() + ".json");
		File.WriteAllText(m_Settings, settingsJson);
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardInput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Server.dll"));
		start.ArgumentList.Add(m_Settings);
		start.ArgumentList.Add("--exit-on-stdin-eof");
		start.Environment["GAME_SERVER_PORT"] = "0";
		m_Process = Process.Start(start);
		string line;
		while ((line = m_Process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on ")) { }
		if (line == null) throw new InvalidOperationException("the server stand-in did not start");
		m_Address = "http://" + line.Substring("listening on ".Length).Trim();
		WWW.Proxy = m_Address;
	}

	/// <summary>The stand-in's answer to a GET of url, reached as the game reaches it (the stand-in is the proxy).</summary>
	public string Get(string url)
	{
		using (HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(m_Address), UseProxy = true }))
		{
			return client.GetStringAsync(url).Result;
		}
	}

	public void Dispose()
	{
		WWW.Proxy = null;
		try { m_Process.Kill(); } catch (InvalidOperationException) { }
		m_Process.Dispose();
		File.Delete(m_Settings);
	}
}
