/*
 * Shows a frame-rate readout in the editor and in debug builds, averaged over windows of
 * updateInterval seconds, along with the lowest and highest window averages seen so far.
 */
using System;
using UnityEngine;

[Serializable]
public class FPSCounter : UnityEngine.MonoBehaviour
{
    public float updateInterval;

    private float accum;

    private int frames;

    private float timeleft;

    private string FPStext;

    private float lowest;

    private float highest;

    public FPSCounter()
    {
        updateInterval = 0.5f;
        FPStext        = string.Empty;
        // lowest starts high so that the first window average becomes the lowest; highest starts
        // at 0.
        lowest         = 999f;
    }

    public virtual void Start()
    {
        timeleft = updateInterval;
    }

    public virtual void Update()
    {
        if (Application.isEditor || Debug.isDebugBuild)
        {
            timeleft =  timeleft - Time.deltaTime;
            // Summing timeScale / deltaTime each frame and dividing by the frame count gives the
            // window average. For example, 30 frames at deltaTime 1/60 and timeScale 1 give 1800 /
            // 30 = 60.00.
            accum    += Time.timeScale / Time.deltaTime;
            frames   =  frames + 1;
            if (timeleft <= 0f)
            {
                if (accum / frames < lowest)
                {
                    lowest = accum / frames;
                }

                if (accum / frames > highest)
                {
                    highest = accum / frames;
                }

                FPStext  = (accum / frames).ToString("f2") + "\nLowest: " + lowest + "\nHighest: " + highest;
                timeleft = updateInterval;
                accum    = 0f;
                frames   = 0;
            }
        }
    }

    public virtual void OnGUI()
    {
        if (Application.isEditor || Debug.isDebugBuild)
        {
            UnityEngine.GUI.Label(new Rect(256f, 64f, 200f, 600f), "FPS: " + FPStext);
        }
    }
}
