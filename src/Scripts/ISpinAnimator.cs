/*
 * Animates a spin result and lets each reel be stopped once it can be. A callback signals the end.
 */
using UnityEngine;
using System;



public interface ISpinAnimator
{
    void animateSpin(ISpinResult spinResult);
    void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel);
    bool CanStopReelAnimation(int reelIndex);
    bool IsAnimatingSpin();

    Action onAnimationEnd { get; set; }
}
