using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Averages timeScale over deltaTime across each interval and colours the text by threshold.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    public Text text;

    public float updateInterval = 0.5F;

    private float accum = 0;   // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    // Use this for initialization
    void Start()
    {
        if (!text)
        {
            Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Scaled by timeScale, so paused or slowed time lowers the reading.
        accum += Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            text.text = System.String.Format("{0:F2} FPS", fps);

            // Below 10 red, below 30 yellow, otherwise green.
            if (fps < 10)
                text.material.color = Color.red;
            else if (fps < 30)
                text.material.color = Color.yellow;
            else
                text.material.color = Color.green;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
