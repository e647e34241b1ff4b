using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts the app through the host in a fresh data folder and works it with the host's commands.</summary>
public abstract class AppTest
{
    /// <summary>The backend, on loopback, shared by the tests; each test is a new device.</summary>
    protected static readonly Backend Server = new Backend(new[] { "--urls", "http://127.0.0.1:0" }, Path.Combine(AppContext.BaseDirectory, "data.json"));
    protected readonly string Data = Directory.CreateTempSubdirectory("app").FullName;

    /// <summary>A fresh process: the scripts' static state as it starts.</summary>
    protected AppTest()
    {
        Online(Server);
        Environment.SetEnvironmentVariable("APP_REMOTE_SETTINGS", null);
        Charectors.charectors = new System.Collections.Generic.List<CharectorObj>();
        Charectors.EnvirmentPos = Charectors.actPos = Charectors.chCount = 0;
    }

    protected static void Online(Backend server) => Environment.SetEnvironmentVariable("http_proxy", server.Url);
    protected static void Offline() => Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
    protected static Backend.Device Device => Server.devices[SystemInfo.deviceUniqueIdentifier];

    /// <summary>Remote values for the next start, each given as its JSON text.</summary>
    protected void RemoteSettings(string json)
    {
        string file = Path.Combine(Data, "remote.json");
        File.WriteAllText(file, json);
        Environment.SetEnvironmentVariable("APP_REMOTE_SETTINGS", file);
    }

    /// <summary>Loads Startup, then lets the loading screen hand over to the builder.</summary>
    protected void Launch()
    {
        Host.Start(Data);
        Host.Do("wait 1");
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Assert.Equal("", Host.Do(command));
    }

    protected static T Get<T>(string path) => Host.Get<T>(path);
    protected static string TextOf(string path) => Host.Get<Text>(path).text;
    protected static bool Shown(string path) => Host.Screen().Contains(path + ":");
    protected static Color ColourOf(string path, int slot) => Host.Get<Renderer>(path).materials[slot].color;
}
