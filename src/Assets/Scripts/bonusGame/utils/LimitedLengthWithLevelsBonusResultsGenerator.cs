/*
 * Generates a bonus strip of money entries whose values are multiples of a denominator and total
 * the win, sometimes with a LEVEL_UP marker. GenerateBonusResults draws a random item count and
 * random weights, scales the weights to the win with ceiling rounding, and trims the overshoot one
 * denominator at a time. When a level-up is chosen, it sorts the values and inserts the marker so
 * that the smaller values fall before it. shuffleList then mixes each side of the marker
 * separately.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class LimitedLengthWithLevelsBonusResultsGenerator : IBonusResultsGenerator
    {
        #region Static members
        #endregion

        #region Delegates and Events
        #endregion

        #region Constants
        #endregion

        #region Enums
        #endregion

        #region Properties

        public int m_MaxLevels
        {
            get
            {
                return _maxLevels;
            }
            set
            {
                _maxLevels = value;
            }
        }

        /// <summary>
        /// Item count at or above which a LEVEL_UP marker is always inserted; the constructor sets
        /// it to 6.
        /// </summary>
        public int m_LevelItemsAmount
        {
            get
            {
                return _levelItemsAmount;
            }
            set
            {
                _levelItemsAmount = value;
            }
        }

        #endregion

        #region Public Members
        #endregion

        #region Private Members

        private int _maxLevels;

        private int _levelItemsAmount;
        #endregion

        #region Constractor

        public LimitedLengthWithLevelsBonusResultsGenerator()
        {
            this.m_MaxLevels = 1;
            this.m_LevelItemsAmount = 6;
        }

        #endregion

        #region Public members

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {

            List<BonusResultEntry> resultList = new List<BonusResultEntry>();

            // Works in denominator units, and the length limit cannot exceed the unit count.
            maxStripLength = Mathf.Min(maxStripLength, bonusWin / lowestDenominator);
            bonusWin /= lowestDenominator;

            // Unity's integer Random.Range excludes its upper bound, so 1 to maxStripLength-2
            // items are drawn. The weights below likewise range from 1 to bonusWin-1 units.
            int itemsShownAmount = UnityEngine.Random.Range(1, maxStripLength - 1);
            List<float> weights = new List<float>();
            float weightSum = 0;

            for (int i = 0; i < itemsShownAmount; i++)
            {
                weights.Insert(i, UnityEngine.Random.Range(1, bonusWin));
                weightSum += weights[i];
            }

            //normalize
            for (int i = 0; i < itemsShownAmount; i++)
            {
                // Ceiling rounding makes the scaled values sum to at least the win; e.g. 10 units
                // over weights 3,3,3 give 4,4,4, which is 12.
                weights[i] = Mathf.CeilToInt((weights[i] / weightSum) * bonusWin);
            }

            weightSum = 0;

            for (int i = 0; i < itemsShownAmount; i++)
            {
                weights[i] *= lowestDenominator;
                weightSum += weights[i];
            }

            bonusWin *= lowestDenominator;
            // Round-robin trim: one denominator is taken from any entry above one denominator
            // until the total is no more than the win. Continuing the example with denominator 5,
            // 20,20,20 (60) becomes 15,15,20 (50).
            for (int i = 0; weightSum > bonusWin; i = (i + 1) % itemsShownAmount)
            {
                if (weights[i] > lowestDenominator)
                {
                    weightSum -= lowestDenominator;
                    weights[i] -= lowestDenominator;
                }
            }


            //create level up/super award
            bool shouldCreateSuperAward = false;
            int index = 0;
            // With m_LevelItemsAmount or more items the marker is always placed, at an index from
            // itemsShownAmount-m_LevelItemsAmount+1 to m_LevelItemsAmount-2. Otherwise a coin flip
            // decides, and the index lies from 0 to itemsShownAmount-2.
            if (itemsShownAmount >= m_LevelItemsAmount)
            {
                shouldCreateSuperAward = true;
                index = UnityEngine.Random.Range(itemsShownAmount - m_LevelItemsAmount + 1, m_LevelItemsAmount - 1);
            }
            else if (UnityEngine.Random.Range(0, 2) == 0)
            {
                shouldCreateSuperAward = true;
                index = UnityEngine.Random.Range(0, itemsShownAmount - 1);
            }

            if (shouldCreateSuperAward)
            {
                // Sorting ascending before the marker is inserted makes every value before
                // LEVEL_UP no larger than any value after it. The two shuffles keep that split
                // while mixing the order within each side.
                weights.Sort();
            }

            for (int i = 0; i < itemsShownAmount; i++)
            {
                BonusResultEntry result = new BonusResultEntry(BonusEntryType.DecimalValue, Mathf.CeilToInt(weights[i]));
                resultList.Add(result);
            }

            if (shouldCreateSuperAward)
            {
                BonusResultEntry levelUp = new BonusResultEntry(BonusEntryType.EnumValue, BonusLevelsEnum.LEVEL_UP);
                resultList.Insert(index, levelUp);
                shuffleList(resultList, 0, index - 1);
                shuffleList(resultList, index + 1, resultList.Count - 1);
            }

            return resultList;
        }

        private List<BonusResultEntry> getResultsFromArray(int[] weights)
        {
            List<BonusResultEntry> resultList = new List<BonusResultEntry>();
            for (int i = 0; i < weights.Length; i++)
            {
                BonusResultEntry result = new BonusResultEntry(BonusEntryType.DecimalValue, Mathf.CeilToInt(weights[i]));
                resultList.Add(result);
            }

            return resultList;
        }



        /// <summary>
        /// Fisher-Yates shuffle of the inclusive range a..b, done in place; Random.Range(i, b + 1)
        /// picks from i to b. When a &gt; b, e.g. a marker at index 0 gives b = -1, nothing moves.
        /// </summary>
        private List<T> shuffleList<T>(List<T> list, int a, int b)
        {

            for (int i = a; i <= b; i++)
            {
                T temp = list[i];
                int rnd = UnityEngine.Random.Range(i, b + 1);
                list[i] = list[rnd];
                list[rnd] = temp;
            }

            return list;
        }

        #endregion
    }
}
