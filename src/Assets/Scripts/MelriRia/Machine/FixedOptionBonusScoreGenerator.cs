/*
 * Picks a random bonus score for a fixed-option bonus type. The constructor binds the type's
 * tables of base scores and multipliers. Each GenerateBonusScore call then multiplies one random
 * entry from each table.
 */
using UnityEngine;

namespace MelriRia
{
    public class FixedOptionBonusScoreGenerator
    {
        private static readonly int[] baseScoreOptions1 = new int[] { 10, 25, 50, 75, 100, 125, 150, 175 };
        private static readonly int[] scoreMultipliers1 = new int[] { 1, 2, 3, 4 };

        public static readonly int MAX_SCORE_MULTIPLYIER = 625;
        public static readonly int MIN_SCORE_MULTIPLYIER = 75;

        private int[] availableBaseScoreNumbers;
        private int[] availableMultipliers;
        private FixedOptionBonusType bonusType;

        public FixedOptionBonusScoreGenerator(FixedOptionBonusType bonusType)
        {
            this.bonusType = bonusType;

            // Only FIXED_OPTION_BONUS_TYPE_1 has tables; for any other type both arrays stay null.
            switch (this.bonusType)
            {
                case FixedOptionBonusType.FIXED_OPTION_BONUS_TYPE_1:
                    availableBaseScoreNumbers = baseScoreOptions1;
                    availableMultipliers = scoreMultipliers1;
                    break;
            }
        }

        public int GenerateBonusScore()
        {
            switch (bonusType)
            {
                case FixedOptionBonusType.FIXED_OPTION_BONUS_TYPE_1:
                    // Unity's integer Random.Range excludes its upper bound, so every index is
                    // valid. Results run from 10×1=10 to 175×4=700; for example, base 50 with
                    // multiplier 3 gives 150.
                    return availableBaseScoreNumbers[Random.Range(0, availableBaseScoreNumbers.Length)] * availableMultipliers[Random.Range(0, availableMultipliers.Length)];
                // Other types return 0 without reading the null arrays.
                default:
                    return 0;
            }
        }
    }
}
