/*
 * Runs cascading spins on top of SpinDirector by choosing a display behaviour for each step and by
 * ending reel movement at once. startSpin shows NORMAL or WAIT_FOR_LINE_DISPLAY requests as NORMAL
 * only for the last result in a sequence and as auto-spin display otherwise. When auto-spin is on,
 * every step uses auto-spin display. The spin result is cast to CascadingSpinResult here and in
 * canStopAnimationInProgress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class CascadingSpinDirector : SpinDirector
    {
        public CascadingSpinDirector()
            : base()
        {
        }

        public override void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour)
        {
            // Any other ISpinResult type makes this cast throw InvalidCastException.
            CascadingSpinResult cascadingSpinResult = (CascadingSpinResult)spinResult;
            DirectorDisplayBehaviour chosenDisplayBehaviour;
            if (displayBehaviour == DirectorDisplayBehaviour.NORMAL)
            {
                if (cascadingSpinResult.isLastInSequence)
                {
                    chosenDisplayBehaviour = DirectorDisplayBehaviour.NORMAL;
                }
                else
                {
                    chosenDisplayBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
                }
            }
            else if (displayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY)
            {
                if (cascadingSpinResult.isLastInSequence)
                {
                    chosenDisplayBehaviour = DirectorDisplayBehaviour.NORMAL;
                }
                else
                {
                    chosenDisplayBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
                }
            }
            else
            {
                chosenDisplayBehaviour = displayBehaviour;
            }

            // Checked last, so it overrides whatever the branches above chose.
            if (isAutoSpinOn)
            {
                chosenDisplayBehaviour = DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
            }

            base.startSpin(spinResult, chosenDisplayBehaviour);
        }

        public override bool canStopAnimationInProgress()
        {
            // An interruption is allowed only when the spin animation has finished, more results
            // follow in the sequence, and there is no special result to show.
            if (this.spinAnimator.IsAnimatingSpin())
            {
                return false;
            }
            CascadingSpinResult cascadingSpinResult = (CascadingSpinResult)this.spinResult;
            if (cascadingSpinResult.isLastInSequence)
            {
                return false;
            }
			if (hasSpecialResultToDisplay())
			{
            	return false;
			}
            return true;
        }

        public override void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel)
        {
            // The reel index and symbol position are ignored, and any stop request ends the whole
            // spin.
            EndSpin();
        }

        protected override IEnumerator finishAnimatingLineNow(ISpinResult spinResult)
        {
            this.m_lineAnimator.finishLineAminationNow();
            // Cuts the line animation short and goes straight on to the given result.
            beginSpin(spinResult);
            yield break;
        }

        public override bool IsCurrentReelMoving(int reelIndex)
        {
            // Reels count as moving while the spin animator is idle and as stopped while it
            // animates.
            if (this.spinAnimator.IsAnimatingSpin())
            {
                return false;
            }
            return true;
        }
    }
}
