/*
 * Holds the bonus denominator, resource request tag and instruction flag as settable Unity
 * component state behind the IPresetScoreBonus contract, with virtual setters and an empty
 * StartBonus for subclasses to replace.
 */
using MelriRia;
using System;
using UnityEngine;

public class AbstractPresetScoreBonus : MonoBehaviour, IPresetScoreBonus
{
    public int LOWEST_BONUS_DENOMINATOR;
    public string resourceRequestTag;

    private bool _shouldShowInstructions;

    public bool ShouldShowInstructions
    {
        get { return _shouldShowInstructions; }
        set { _shouldShowInstructions = value; }
    }

    public virtual void SetBonusDenominator(int bonusDenominator)
    {
        LOWEST_BONUS_DENOMINATOR = bonusDenominator;
    }

    public virtual void SetResourceRequestTag(string resourceRequestTag)
    {
        this.resourceRequestTag = resourceRequestTag;
    }

    /// <summary>
    /// StartBonus does nothing in this class, so onBonusEnd is never invoked unless an override
    /// calls it.
    /// </summary>
    public virtual void StartBonus(int scoreAmount, Action onBonusEnd)
    {
    }
}
