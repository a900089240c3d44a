/*
 * Contract for playing an experience gain animation at a float percent, with an onEnd callback.
 */
using System;

namespace MelriRia
{
    public interface IExperienceGainAnimation
    {
        void ShowExperienceGainAnimation(float percent, Action onEnd);
    }

}
