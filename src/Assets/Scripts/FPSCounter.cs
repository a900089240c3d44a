/*
 * A coroutine refreshes an FPS string, and Update copies it to textMesh every frame. Each loop
 * waits 0.6 s in total at normal time scale, or 0.5 s and shows "Pause" otherwise.
 */
using UnityEngine;
using System.Collections;

public class FPSCounter : MonoBehaviour {
    public tk2dTextMesh textMesh;
    float f_fps;
    string s_fps = string.Empty;

	IEnumerator Start() {
        while(true) {
            if(Time.timeScale == 1)
            {
                yield return new WaitForSeconds(0.1f);

                // This samples only the last frame's duration, not an average: a deltaTime of 0.02
                // gives 50.
                f_fps = 1.0f / Time.deltaTime;

                s_fps = "FPS: " + Mathf.Round(f_fps);
            }
            else
            {
                s_fps = "Pause";
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
	
	 void Update() {
        textMesh.text = s_fps;
    }
}
