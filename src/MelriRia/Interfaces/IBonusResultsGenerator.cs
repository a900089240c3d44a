/*
 * Contract that turns a bonus win, a maximum strip length and a lowest denominator into a list of
 * BonusResultEntry values.
 */
using System.Collections.Generic;


namespace MelriRia
{
    public interface IBonusResultsGenerator
    {
        List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator);
    }
}
