/*
 * Picks FitWidth or FitHeight auto-scaling for the tk2dCamera's current resolution override. It
 * runs in Start and again every frame, in edit mode too. Each padding compares the target and
 * native sizes on one axis.
 */
using UnityEngine;
using MelriRia;

[ExecuteInEditMode]
[RequireComponent(typeof(tk2dCamera))]
public class NewCameraAdjuster : MonoBehaviour {
    tk2dCamera camera;

    void Start()
	{
		camera = GetComponent<tk2dCamera>();
        AdjustCamera();
	}

    void AdjustCamera()
    {
        var horizontalPadding = 1.0f - camera.TargetResolution.x / camera.NativeResolution.x;
        var verticalPadding = 1.0f - camera.TargetResolution.y / camera.NativeResolution.y;

        tk2dCameraResolutionOverride.AutoScaleMode scaleMode;

        // Only when both axes shrink; otherwise the else branch applies, even if one axis is
        // smaller.
        if (camera.TargetResolution.x < camera.NativeResolution.x && camera.TargetResolution.y < camera.NativeResolution.y)
        {
            // Keep down scaling when target resolution smaller than original one
            horizontalPadding = 1.0f - camera.NativeResolution.x / camera.TargetResolution.x;
            verticalPadding = 1.0f - camera.NativeResolution.y / camera.TargetResolution.y;

            // For example, native 1024x768 and target 960x640 give -0.067 and -0.2, so FitWidth is
            // chosen.
            if(horizontalPadding < verticalPadding) {
                scaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
            }else {
                scaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
            }
        }else { 
            // Fit all scaling when target resolution bigger than original resolution
            if(horizontalPadding < verticalPadding) {
                // For example, native 960x640 and target 1136x640 give -0.183 and 0, so FitWidth
                // is chosen.
                scaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
            }else {
                scaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
            }
        }

        // The matrix is rebuilt only when the mode changes, not on every per-frame call.
        if (camera.CurrentResolutionOverride.autoScaleMode != scaleMode)
        {
            camera.CurrentResolutionOverride.autoScaleMode = scaleMode;
            camera.UpdateCameraMatrix();
        }
    }

	// Update is called once per frame
	void Update ()
	{
        AdjustCamera();
    }
}
