// Stand-in for 2D Toolkit's tk2dCamera (native resolution, pixels per meter, scale mode) and tk2dCameraAnchor.
using System;
using UnityEngine;

[Serializable]
public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 1;
}

[Serializable]
public class tk2dCameraResolutionOverride
{
	public enum AutoScaleMode
	{
		None,
		FitWidth,
		FitHeight
	}

	public AutoScaleMode autoScaleMode;
}

public class tk2dCamera : MonoBehaviour
{
	public tk2dCameraSettings cameraSettings = new tk2dCameraSettings();
	public int nativeResolutionWidth = 960;
	public int nativeResolutionHeight = 640;
	public tk2dCameraResolutionOverride resolutionOverride = new tk2dCameraResolutionOverride();

	public tk2dCameraSettings CameraSettings { get { return cameraSettings; } }
	public tk2dCameraResolutionOverride CurrentResolutionOverride { get { return resolutionOverride; } }
	public Vector2 NativeResolution { get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); } }
	public Vector2 TargetResolution { get { return new Vector2(Screen.width, Screen.height); } }

	// Sizes the Camera on this object so the native width (FitWidth) or height (otherwise) fills the screen.
	public void UpdateCameraMatrix()
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null)
			return;
		float height = resolutionOverride.autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitWidth
			? nativeResolutionWidth * TargetResolution.y / TargetResolution.x : nativeResolutionHeight;
		cam.orthographicSize = height / 2 / cameraSettings.orthographicPixelsPerMeter;
	}
}

public class tk2dCameraAnchor : MonoBehaviour
{
	// The camera whose screen the object is anchored to (nothing is drawn, so the object stays where it is).
	public Camera AnchorCamera;
}
