using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a user does, through the host's commands, on a new save in a temp folder,
/// with the version server's stand-in on the loopback (the game reaches it through http_proxy).
/// Each test is a new install; Restart is the app started again on the same save.
/// </summary>
public abstract class Play : IDisposable
{
    static readonly int port = FreePort();
    static HttpListener server;
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    static Play()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
        Program.RealTime = false;
    }

    protected Play()
    {
        Server(true);
        Application.persistentDataPath = folder;
        Restart(null);
    }

    public void Dispose()
    {
        Player.Reset();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int free = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return free;
    }

    protected static void Server(bool up)
    {
        if (up && server == null) server = VersionServer.Program.Start(port);
        if (!up && server != null) { server.Close(); server = null; }
    }

    /// <summary>The app quits and starts again on the same save: every singleton is made anew.</summary>
    protected void Restart(string scene = "Title")
    {
        Player.Reset();
        var types = typeof(GameManager).Assembly.GetTypes()
            .Concat(new[] { typeof(SmartLocalization.LanguageManager), typeof(UnityEngine.Advertisements.Advertisement) });
        foreach (Type t in types.Where(t => !t.ContainsGenericParameters))
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == t || f.FieldType == typeof(bool)))
                    f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
        if (scene != null) Program.Boot(scene);
    }

    /// <summary>Runs host commands, one a line; returns what they print.</summary>
    protected string Run(params string[] lines)
    {
        var output = new StringWriter();
        foreach (string line in lines) Program.Execute(line, output);
        return output.ToString();
    }

    protected string Show() { return Run("show"); }

    /// <summary>Runs frames until what `show` prints holds the text (the network takes real time).</summary>
    protected string Until(string text, int seconds = 20)
    {
        string screen = Show();
        for (int i = 0; i < seconds * 10 && !screen.Contains(text); i++)
        {
            Run("wait 0.1");
            Thread.Sleep(10);
            screen = Show();
        }
        Assert.Contains(text, screen);
        return screen;
    }

    /// <summary>From the title to the town, as a player who has seen the tutorial.</summary>
    protected SaveManager Town(int tutorial = 11)
    {
        PlayerPrefs.SetInt("TUTORIAL", tutorial);
        Program.Boot("Title");
        Until("TitleController[0].StartButton: Start");
        Run("call TitleController.OnClickedStartButton", "wait 0.5");
        Assert.Equal("Job", Application.loadedLevelName);
        return SaveManager.Instance;
    }

    /// <summary>Goes to a scene through the bottom bar, as a tap does.</summary>
    protected string Go(string scene)
    {
        Run("click BottomMenu." + scene + "Button", "wait 0.5");
        Assert.Equal(scene, Application.loadedLevelName);
        return Show();
    }

    /// <summary>What the game logs (stderr) while the commands run.</summary>
    protected string Logged(params string[] lines)
    {
        System.IO.TextWriter before = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { Run(lines); }
        finally { Console.SetError(before); }
        return log.ToString();
    }

    protected static T Live<T>() where T : Component
    {
        return Player.LiveComponents.OfType<T>().LastOrDefault();
    }
}
