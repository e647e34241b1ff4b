using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts the app through the host in a fresh data folder and works it with the host's commands.</summary>
public abstract class AppTest
{
    protected readonly string Data = Directory.CreateTempSubdirectory("app").FullName;

    /// <summary>A fresh process: the scripts' static state as it starts.</summary>
    protected AppTest()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        Charectors.charectors = new System.Collections.Generic.List<CharectorObj>();
        Charectors.EnvirmentPos = Charectors.actPos = Charectors.chCount = 0;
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
