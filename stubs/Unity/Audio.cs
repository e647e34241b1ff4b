// Engine stand-in: audio and video. The microphone records from the WAV file that the setting
// APP_MIC_WAV names (silence without one); AudioListener reads what a playing microphone clip holds
// at that moment; the mixer keeps its floats; the video player prepares a file or URL and tracks
// playing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => samples / (float)frequency;
        internal bool microphone;

        /// <summary>
        /// Channels and stream are ignored, so the clip keeps no channel count, unlike Unity's
        /// clip, which stores it.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };

        internal static AudioClip Microphone(int lengthSec, int frequency) =>
            new AudioClip { name = "Microphone", samples = lengthSec * frequency, frequency = frequency, microphone = true };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        internal float startTime;
        bool playing;
        /// <summary>The clips started by PlayOneShot, latest last.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip oneShot)
        {
            oneShots.Add(oneShot);
            Engine.Happened.Add("sound " + oneShot.name);
        }
    }

    public static class Microphone
    {
        static float startTime;
        static int frequency = 1;
        static int length = 1;
        internal static float[] wav = new float[0];
        internal static int wavRate = 44100;

        /// <summary>
        /// Device name and loop are ignored and the write head always wraps round, whereas Unity
        /// stops recording at the end of a clip started with loop off.
        /// </summary>
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            startTime = Time.time;
            Microphone.frequency = frequency;
            length = lengthSec * frequency;
            string file = Environment.GetEnvironmentVariable("APP_MIC_WAV");
            (wav, wavRate) = file != null && File.Exists(file) ? Wav.Read(file) : (new float[0], 44100);
            return AudioClip.Microphone(lengthSec, frequency);
        }

        /// <summary>Position of the write head in the clip, past the first sample as soon as recording starts.</summary>
        public static int GetPosition(string deviceName) => 1 + (int)((Time.time - startTime) * frequency) % length;
    }

    static class Wav
    {
        /// <summary>Reads the first channel of a PCM (8, 16 or 32-bit) or float WAV file as samples in -1..1.</summary>
        internal static (float[], int) Read(string path)
        {
            byte[] d = File.ReadAllBytes(path);
            int channels = 1, rate = 44100, bits = 16, format = 1;
            for (int i = 12; i + 8 <= d.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(d, i, 4);
                int size = BitConverter.ToInt32(d, i + 4);
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(d, i + 8);
                    channels = BitConverter.ToInt16(d, i + 10);
                    rate = BitConverter.ToInt32(d, i + 12);
                    bits = BitConverter.ToInt16(d, i + 22);
                }
                else if (id == "data")
                {
                    int step = bits / 8 * channels, count = Math.Min(size, d.Length - i - 8) / step;
                    float[] samples = new float[count];
                    for (int n = 0; n < count; n++)
                    {
                        int at = i + 8 + n * step;
                        samples[n] = bits == 8 ? (d[at] - 128) / 128f
                            : bits == 16 ? BitConverter.ToInt16(d, at) / 32768f
                            : format == 3 ? BitConverter.ToSingle(d, at) : BitConverter.ToInt32(d, at) / 2147483648f;
                    }
                    return (samples, rate);
                }
                i += 8 + size + (size & 1);
            }
            return (new float[0], rate);
        }
    }

    public static class AudioListener
    {
        /// <summary>The latest samples of every playing microphone clip, mixed.</summary>
        public static void GetOutputData(float[] samples, int channel)
        {
            // Only playing microphone clips are mixed and channel is ignored, while Unity fills
            // the array from everything the listener hears.
            Array.Clear(samples);
            if (Microphone.wav.Length == 0)
                return;
            foreach (AudioSource source in Sources())
            {
                int end = (int)((Time.time - source.startTime) * Microphone.wavRate);
                for (int i = 0; i < samples.Length; i++)
                {
                    int at = ((end - samples.Length + i) % Microphone.wav.Length + Microphone.wav.Length) % Microphone.wav.Length;
                    samples[i] += Microphone.wav[at];
                }
            }
        }

        /// <summary>Magnitudes of a DFT over twice as many of the latest samples, windowed.</summary>
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            // Any array length is taken here, while Unity requires a power of two from 64 to 8192.
            int n = samples.Length * 2;
            float[] input = new float[n];
            GetOutputData(input, channel);
            for (int i = 0; i < n; i++)
            {
                double p = 2 * Math.PI * i / (n - 1);
                input[i] *= window switch
                {
                    FFTWindow.Rectangular => 1f,
                    FFTWindow.Triangle => 1f - Math.Abs(2f * i / (n - 1) - 1f),
                    FFTWindow.Hamming => (float)(0.54 - 0.46 * Math.Cos(p)),
                    FFTWindow.Hanning => (float)(0.5 - 0.5 * Math.Cos(p)),
                    FFTWindow.Blackman => (float)(0.42 - 0.5 * Math.Cos(p) + 0.08 * Math.Cos(2 * p)),
                    _ => (float)(0.35875 - 0.48829 * Math.Cos(p) + 0.14128 * Math.Cos(2 * p) - 0.01168 * Math.Cos(3 * p)),
                };
            }
            for (int k = 0; k < samples.Length; k++)
            {
                double re = 0, im = 0;
                for (int i = 0; i < n; i++)
                {
                    re += input[i] * Math.Cos(2 * Math.PI * k * i / n);
                    im -= input[i] * Math.Sin(2 * Math.PI * k * i / n);
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / n);
            }
        }

        static IEnumerable<AudioSource> Sources() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<AudioSource>())
                .Where(s => s.enabled && s.isPlaying && s.clip.microphone);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is stored and true is always returned, unlike Unity, which returns false
            // for a name that is not an exposed parameter of the mixer.
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public class VideoPlayer : Behaviour
    {
        public bool playOnAwake = true;
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode;
        public string url = "";
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public Texture texture { get; private set; }

        /// <summary>
        /// Empty bodies: audio tracks and target sources change nothing here, whereas Unity routes
        /// the video's sound by them.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        /// <summary>A web address, or a file that exists, can be prepared; the texture then holds the frame.</summary>
        public void Prepare()
        {
            // Preparing finishes at once, while Unity prepares asynchronously and reports
            // completion later through isPrepared and prepareCompleted.
            isPrepared = url.StartsWith("http://") || url.StartsWith("https://") || File.Exists(url);
            texture = isPrepared ? new RenderTexture(1280, 720, 0) { name = Path.GetFileName(url) } : null;
        }

        public void Play()
        {
            if (!isPrepared)
                Prepare();
            isPlaying = isPrepared;
        }

        public void Pause() => isPlaying = false;
    }
}
