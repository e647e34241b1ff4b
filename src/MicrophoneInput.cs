/*
 * Loops the default microphone through an AudioSource and measures the loudness of everything the
 * AudioListener outputs each frame. Loudness reads zero while a random sound effect is playing, so
 * the effect is not counted as input. changeVoice forwards a value to the mixer's VoiceChanger
 * parameter. audio is assigned only in Start, so playAudio and stopAudio need Start to have run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class MicrophoneInput : MonoBehaviour
{
    public float loudness;
    AudioSource audio;

    public bool SceneManger { get; private set; }
    float startTime;
    AudioClip currentAudioClip;

    public AudioMixer audioMixer;

    public AudioSource audioEffectSourece;

    public float sensitivity = 100f;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        audio = GetComponent<AudioSource>();
        // A null device means the default microphone. The clip is a 1-second looping buffer at
        // 44100 Hz.
        audio.clip = Microphone.Start(null, true, 1, 44100);
        audio.loop = true;
        // Waits until the microphone has written samples, so playback never starts on an empty
        // buffer.
        while (!(Microphone.GetPosition(null) > 0))
        {
            yield return null;
        }
        if (SceneManager.GetActiveScene().name == "MainScence"){
            audio.Play();
        }
    }

    public void playAudio(){
        audio.Play();
    }

    public void stopAudio(){
        audio.Stop();
    }

    // Update is called once per frame
    void Update()
    {
        if (isSoundEffectsPlaying())
        {
            loudness = 0f;
        }
        else
        {
            loudness = GetAveragedVolume() * sensitivity;
        }

    }

    public void changeVoice(float val)
    {
        audioMixer.SetFloat("VoiceChanger", val);
    }


    /// <summary>
    /// An effect counts as playing for its clip length after playSoundEffects. A 2.5 s clip started
    /// at t=10 counts until t=12.5.
    /// </summary>
    public bool isSoundEffectsPlaying()
    {
        if (currentAudioClip == null)
        {
            return false;
        }

        if ((Time.time - startTime) >= currentAudioClip.length)
        {
            return false;
        }

        return true;
    }

    public void playSoundEffects()
    {
       
        if (audioEffectSourece != null)
        {
            // The integer upper bound is exclusive, so one of sounds/sound0 to sound7 is loaded.
            int soundIndex = Random.Range(0, 8);
            AudioClip clip = Resources.Load("sounds/sound" + soundIndex) as AudioClip;
            currentAudioClip = clip;
            audioEffectSourece.PlayOneShot(clip);
            startTime = Time.time;
        }
    }

    public void playLaffSoundEffects()
    {
        if (audio != null)
        {
            AudioClip clip = Resources.Load("sounds/laff") as AudioClip;
            audio.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Mean absolute amplitude of 256 output samples from channel 0. With sensitivity 100, a mean
    /// of 0.02 gives a loudness of 2.
    /// </summary>
    float GetAveragedVolume()
    {
        float[] data = new float[256];
        float sum = 0;
        AudioListener.GetOutputData(data, 0);
        foreach (float s in data)
        {
            sum += Mathf.Abs(s);
        }
        return sum / data.Length;
    }

   
}
