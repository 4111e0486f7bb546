/*
 * Shows a frame rate averaged over updateInterval seconds in a GUI box at (10, 80).
 */
using System;
using UnityEngine;

public class FPS : MonoBehaviour
{

    public float updateInterval = 0.5f;

    private float accum;

    private int frames;

    private float timeleft;

    public double totalFPS;

    private GUIStyle style;

    private void Start()
    {
        this.style = new GUIStyle();
        this.style.normal.textColor = Color.black;
        this.timeleft = this.updateInterval;
    }

    private void OnGUI()
    {
        GUI.Box(new Rect(10f, 80f, 80f, 25f), "fps: " + this.totalFPS);
    }

    private void Update()
    {
        this.timeleft -= Time.deltaTime;
        // Time.timeScale / Time.deltaTime is the frame's rate in real time. A zero deltaTime adds
        // nothing, but the frame still counts.
        this.accum += Time.deltaTime > 0f ? Time.timeScale / Time.deltaTime : 0f;
        this.frames++;
        if (this.timeleft <= 0f)
        {
            // This is the mean of the per-frame rates, so 30 frames at 60 each give 60.0.
            this.totalFPS = Math.Round((double)this.accum / this.frames, 1);
            this.timeleft = this.updateInterval;
            this.accum = 0f;
            this.frames = 0;
        }
    }
}
