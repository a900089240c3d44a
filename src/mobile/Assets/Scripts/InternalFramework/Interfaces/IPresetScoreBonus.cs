using System;

public interface IPresetScoreBonus
{
    void SetBonusDenominator(int denominator);
    void SetResourceRequestTag(string resourceRequestTag);
    void StartBonus(int scoreAmount, Action onBonusEnd);
    bool ShouldShowInstructions { get;set;}
}
