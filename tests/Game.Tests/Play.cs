// Runs a job as a player does with run.sh: the server stand-in (in this process, on free ports) and the
// example started as its own program, fed typed lines; the test reads what it prints.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

public sealed class Play : IDisposable
{
    public readonly GameServer.ServerHost Server;
    readonly bool ownServer;
    readonly Process game;
    readonly StringBuilder output = new StringBuilder();
    int mark;

    public Play(bool freshPrefs = true, string wall = null, params string[] args) : this(null, freshPrefs, wall, args)
    {
    }

    /// <summary>A second client of the given server (e.g. the same account logged in elsewhere).</summary>
    public Play(GameServer.ServerHost server, params string[] args) : this(server, false, null, args)
    {
    }

    Play(GameServer.ServerHost server, bool freshPrefs, string wall, string[] args)
    {
        ownServer = server == null;
        Server = server ?? new GameServer.ServerHost { Log = TextWriter.Null, BotDelayMs = 20 };
        if (ownServer) Server.Start(0, 0, 7, wall);
        int tcp = Server.TcpPort, http = Server.HttpPort;
        string dir = AppContext.BaseDirectory;
        if (freshPrefs) File.Delete(Path.Combine(dir, "playerprefs.json"));
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Example.dll") + "\" " + string.Join(" ", args));
        psi.RedirectStandardInput = psi.RedirectStandardOutput = true;
        psi.UseShellExecute = false;
        psi.StandardOutputEncoding = Encoding.UTF8;
        psi.Environment["GAME_SERVER_PORT"] = tcp.ToString();
        psi.Environment["http_proxy"] = "http://127.0.0.1:" + http;
        psi.Environment["SSL_CERT_FILE"] = Server.CertFile;
        game = Process.Start(psi);
        game.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        game.BeginOutputReadLine();
    }

    /// <summary>Types the lines, then "show" until every text has been printed since the last call.</summary>
    public string Do(string lines, params string[] expect)
    {
        foreach (string l in lines.Split('\n')) if (l.Trim().Length > 0) game.StandardInput.WriteLine(l.Trim());
        DateTime end = DateTime.Now.AddSeconds(30);
        while (true)
        {
            game.StandardInput.WriteLine("show");
            Thread.Sleep(400);
            string seen;
            lock (output) seen = output.ToString(mark, output.Length - mark);
            if (Array.TrueForAll(expect, seen.Contains))
            {
                lock (output) mark = output.Length;
                return seen;
            }
            Assert.True(DateTime.Now < end, "not printed: " + string.Join(", ", Array.FindAll(expect, x => !seen.Contains(x))) + "\n" + seen);
        }
    }

    /// <summary>True when the game has ended (exited) within the given milliseconds.</summary>
    public bool Ended(int ms)
    {
        return game.WaitForExit(ms);
    }

    public void Dispose()
    {
        try { game.StandardInput.Close(); if (!game.WaitForExit(5000)) game.Kill(); } catch (Exception) { }
        if (ownServer) Server.Stop();
    }
}
