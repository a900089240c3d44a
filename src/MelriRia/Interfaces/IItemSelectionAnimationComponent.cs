/*
 * Item-selection bonus animations, each reporting completion by callback: game start, one per
 * chosen item with its result entry, and game over.
 */
using System;

namespace MelriRia
{
    public interface IItemSelectionAnimationComponent
    {
        void init();

        void PlayGameStartAnimation(Action onComplete);
        void animateAction(BonusResultEntry result, ItemSelectionBonusItem item, Action onComplete);
        void playGameOverAnimation(Action onComplete);
    }
}
