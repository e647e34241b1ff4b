/*
 * Shows the average frame rate in a UI Text, refreshed every updateInterval seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCOUNTER : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private float accum;
    private int frames;
    private float timeleft;
    public Text text;

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds each frame's instantaneous rate scaled by timeScale. At a steady 60 fps, a 0.5 s
        // interval collects about 30 samples averaging 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            text.text = "FPS - " + (accum / frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
