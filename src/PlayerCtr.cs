/*
 * Loops microphone input through the local AudioSource and plays the "Mouthspeak" animation
 * whenever the loudest spectrum bin is loud enough.
 */
using System.Collections;
using UnityEngine;

public class PlayerCtr : MonoBehaviour
{
    Animator anim;
    public FFTWindow ffTw;
    // Use this for initialization
    IEnumerator Start()
    {
        anim = GetComponent<Animator>();
        anim.speed = 1.5f;
        AudioSource localAudio = GetComponent<AudioSource>();

        // A 15-second looping microphone buffer at 41100 Hz, started once samples arrive.
        localAudio.clip = Microphone.Start(null, true, 15, 41100);
        localAudio.loop = true;
        while (!(Microphone.GetPosition(null) > 0)) { yield return null; }
        localAudio.Play();
    }
    void Update()
    {
        float[] dataArray = new float[256];
        AudioListener.GetSpectrumData(dataArray, 0, ffTw);
        // Scaled by 50, so peak > 1 means a bin magnitude above 0.02.
        var peak = Mathf.Max(dataArray) * 50;
        if (peak > 1)
        {
            anim.Play("Mouthspeak");
        }

    }
}
