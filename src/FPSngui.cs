/*
 * Averages frame rate the same way as FPS but writes it to an NGUI label, and samples only while
 * show is on; OnClick toggles show.
 */
using System;
using UnityEngine;

public class FPSngui : MonoBehaviour
{

    public float updateInterval = 0.5f;

    private float accum;

    private int frames;

    private float timeleft;

    public double totalFPS;

    public bool show;

    public UILabel label;

    private void Start()
    {
        this.timeleft = this.updateInterval;
    }

    private void OnClick()
    {
        this.show = !this.show;
    }

    private void Update()
    {
        if (!this.show)
        {
            // While hidden, the accumulators and the remaining interval are kept, so the first
            // reading after showing again includes the earlier partial interval.
            return;
        }
        this.timeleft -= Time.deltaTime;
        this.accum += Time.timeScale / Time.deltaTime;
        this.frames++;
        if (this.timeleft <= 0f)
        {
            this.totalFPS = Math.Round((double)this.accum / this.frames, 1);
            // The label keeps its last value after sampling stops.
            this.label.text = this.totalFPS.ToString();
            this.timeleft = this.updateInterval;
            this.accum = 0f;
            this.frames = 0;
        }
    }
}
