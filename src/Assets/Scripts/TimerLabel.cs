/*
 * Times from begin() to stop() with a Stopwatch created in Start, so both calls need Start to have
 * run. stop() shows prefix, elapsed milliseconds, suffix.
 */
using UnityEngine;
using System.Diagnostics;

public class TimerLabel : MonoBehaviour {
    public string prefix;
    public string suffix;

    public tk2dTextMesh textMesh;

    Stopwatch sw;

    void Start() {
        sw = new Stopwatch();
    }

    void Update() {
    	
    }

    public void begin() {
        sw.Reset();

        textMesh.text = prefix;

        sw.Start();
    }

    public void stop() {
        sw.Stop();

        textMesh.text = prefix + sw.ElapsedMilliseconds + suffix;
    }
}
