/*
 * Sets the attached tk2dCamera's orthographicPixelsPerMeter once in Awake, also in edit mode: 0.92
 * when Tools.IS_IPad() returns true, otherwise 1.0.
 */
using UnityEngine;
using MelriRia;

[ExecuteInEditMode]
public class CameraAdjuster : MonoBehaviour {
	public bool is_iPad = false;
	float cameraSizeForiPad = 0.92f;
	
	void Awake () {
		tk2dCamera camera = GetComponent<tk2dCamera>();
		if(Tools.IS_IPad()) {
			Debug.Log("setup for iPad");
			camera.CameraSettings.orthographicPixelsPerMeter = cameraSizeForiPad;
		}else {
			camera.CameraSettings.orthographicPixelsPerMeter = 1.0f;
		}
	}
	
	// Update is called once per frame
	void Update () {}
}
