// Replacement for the Everyplay recording plug-in: it raises RecordingStarted and RecordingStopped,
// pauses and resumes, and on stop leaves the session's clip, a blank placeholder .mp4, under
// temporaryCachePath/sessions, where the app looks for it. Playing and sharing are told to the host.
using System;
using System.IO;
using UnityEngine;

public static class Everyplay
{
    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();
    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;

    public static bool IsRecording { get; private set; }
    public static bool IsPaused { get; private set; }

    static string Sessions => Path.Combine(Application.temporaryCachePath, "sessions");

    internal static void Reset()
    {
        RecordingStarted = null;
        RecordingStopped = null;
        IsRecording = IsPaused = false;
    }

    public static void SetAudioResamplerQuality(int quality) { }

    public static void StartRecording()
    {
        if (IsRecording)
            return;
        if (Directory.Exists(Sessions))
            Directory.Delete(Sessions, true);
        IsRecording = true;
        IsPaused = false;
        RecordingStarted?.Invoke();
    }

    public static void StopRecording()
    {
        if (!IsRecording)
            return;
        IsRecording = IsPaused = false;
        string folder = Path.Combine(Sessions, DateTime.Now.ToString("yyyyMMddHHmmss"));
        Directory.CreateDirectory(folder);
        // An empty MP4: a file-type box and nothing else.
        File.WriteAllBytes(Path.Combine(folder, "screens-0.mp4"), new byte[] { 0, 0, 0, 16, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m', 0, 0, 2, 0 });
        RecordingStopped?.Invoke();
    }

    public static void PauseRecording() => IsPaused = IsRecording;
    public static void ResumeRecording() => IsPaused = false;
    public static void PlayLastRecording() => Engine.Happened.Add("recorder plays the last recording");
    public static void ShowSharingModal() => Engine.Happened.Add("recorder shows the share sheet");
}
