using System;

namespace MelriRia
{
    /// <summary>
    /// Contract for a preset score bonus: configure it, then start it with a score and an end
    /// callback.
    /// </summary>
    public interface IPresetScoreBonus
    {
        bool ShouldShowInstructions { get; set; }
        void SetBonusDenominator(int bonusDenominator);
        void SetResourceRequestTag(string resourceRequestTag);
        void StartBonus(int scoreAmount, Action onBonusEnd);
    }
}
