using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Starts the app through the host in a fresh data folder and works it with the host's commands.</summary>
public abstract class AppTest : IDisposable
{
    /// <summary>Removes the data folder; no script threw or logged an error.</summary>
    public void Dispose()
    {
        Directory.Delete(Data, true);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>The backend, on loopback, shared by the tests; each test is a new device.</summary>
    protected static readonly Backend Server = new Backend(new[] { "--urls", "http://127.0.0.1:0" }, Path.Combine(AppContext.BaseDirectory, "data.json"));
    protected readonly string Data = Directory.CreateTempSubdirectory("app").FullName;

    /// <summary>A fresh process: the scripts' static state as it starts.</summary>
    protected AppTest()
    {
        Online(Server);
        Environment.SetEnvironmentVariable("APP_REMOTE_SETTINGS", null);
        Environment.SetEnvironmentVariable("APP_MIC_WAV", null);
        UnityEngine.Advertisements.Advertisement.ready = true;
        UnityEngine.Purchasing.UnityPurchasing.payNextPurchase = false;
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

    /// <summary>A mono 16-bit WAV of a 440 Hz tone for the microphone, used from the next start.</summary>
    protected void Microphone(float amplitude)
    {
        string file = Path.Combine(Data, "mic.wav");
        using (BinaryWriter w = new BinaryWriter(File.Create(file)))
        {
            int samples = 44100 * 2;
            w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16);
            w.Write("data".ToCharArray()); w.Write(samples * 2);
            for (int i = 0; i < samples; i++)
                w.Write((short)(amplitude * 32767 * Math.Sin(2 * Math.PI * 440 * i / 44100)));
        }
        Environment.SetEnvironmentVariable("APP_MIC_WAV", file);
    }

    /// <summary>A second backend, now online, whose devices start with the given credits and which
    /// offers the given latest version; stop it after.</summary>
    protected Backend ServerWith(int startingCredits, string latestVersion = "1.0", bool forcedUpdate = false)
    {
        string data = Path.Combine(Data, "server.json");
        File.WriteAllText(data, "{\"startingCredits\":" + startingCredits + ",\"latestVersion\":\"" + latestVersion + "\",\"forcedUpdate\":" + (forcedUpdate ? "true" : "false") + ",\"notifications\":[]}");
        Backend server = new Backend(new[] { "--urls", "http://127.0.0.1:0" }, data);
        Online(server);
        return server;
    }

    /// <summary>Launches and waits for the device's registration, then closes the welcome.</summary>
    protected void Registered()
    {
        Launch();
        Do("wait 2", "click CongDialog/OkButton");
    }

    /// <summary>Registers, picks backdrop env and goes to the stage.</summary>
    protected void ToStage(int env = 0)
    {
        Registered();
        Do("click EnvironmentButton", "click Env" + env, "click GoButton", "wait 1");
    }

    /// <summary>Loads Startup, then lets the loading screen hand over to the builder.</summary>
    protected void Launch()
    {
        Host.Start(Data);
        Host.Do("wait 1");
    }

    /// <summary>Runs the commands, none of which may fail; returns the lines that tell what happened.</summary>
    protected static string Do(params string[] commands)
    {
        string told = "";
        foreach (string command in commands)
        {
            string output = Host.Do(command);
            Assert.All(output.Split('\n', StringSplitOptions.RemoveEmptyEntries), line => Assert.StartsWith("* ", line));
            told += output + "\n";
        }
        return told;
    }

    protected static T Get<T>(string path) => Host.Get<T>(path);
    protected static string TextOf(string path) => Host.Get<Text>(path).text;
    /// <summary>Whether an active object answers to the path, as the host's commands find it.</summary>
    protected static bool Shown(string path)
    {
        try { return Host.Find(path) != null; }
        catch (ArgumentException) { return false; }
    }
    protected static Color ColourOf(string path, int slot) => Host.Get<Renderer>(path).materials[slot].color;
}
