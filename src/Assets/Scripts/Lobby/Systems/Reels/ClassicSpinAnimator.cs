/*
 * Implements ISpinAnimator without any animation: animateSpin and StopReelAnimation are empty,
 * CanStopReelAnimation always returns false, and IsAnimatingSpin reports f_isAnimatingSpin, which
 * the constructor clears. animationEnd clears that flag, resets the reel positions through the
 * ReelSystem and then invokes onAnimationEnd.
 */
using System;
using UnityEngine;
using MelriRia;

public class ClassicSpinAnimator : MonoBehaviour, ISpinAnimator
{
    #region private

    private ReelSystem m_reelSystem;

    private Vector3[] m_reelsStartPosForAnimation;

    private GoTweenChain[] m_reelsAnimChain;
	
	private AudioSource m_reelStopSound;

    #endregion private

    #region ISpinAnimator implementation

    public ClassicSpinAnimator(ReelSystem reelSystem, MachineTableDimensions tableDimensions)
    {
        // Holds one chain slot per table column; the entries are left null.
        this.m_reelsAnimChain = new GoTweenChain[tableDimensions.numOfColumns];
        this.m_reelSystem = reelSystem;
        this.f_isAnimatingSpin = false;
    }

    private Action m_onAnimationEnd;

    public Action onAnimationEnd
    {
        get { return m_onAnimationEnd; }
        set { m_onAnimationEnd = value; }
    }

    public bool f_isAnimatingSpin
    {
        get;
        private set;
    }

    private void animationEnd()
    {
        // The flag and the reel positions are reset before the callback, so a listener sees the
        // animator idle. onAnimationEnd is invoked without a null check.
        this.f_isAnimatingSpin = false;
        this.m_reelSystem.ResetReelsPosition();
        this.onAnimationEnd();
    }

    public void animateSpin(ISpinResult spinResult)
    {
    }

    public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
    }

    public bool CanStopReelAnimation(int reelIndex)
    {
        return false;
    }

    public bool IsAnimatingSpin()
    {
        return this.f_isAnimatingSpin;
    }
    #endregion ISpinAnimator implementation


}
