/*
 * Builds a bonus result strip by drawing bucket indices at random until one chosen bucket, the
 * duty bucket, is used up. The duty bucket is picked by placing the won bonus in ranges
 * proportional to the bucket ratios. Every other bucket stops being drawn while it still has one
 * unit left, so only the duty bucket is ever emptied, and its remaining units end the strip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class LimitedLengthBucketFillingBonusResultsGenerator : IBonusResultsGenerator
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

        #endregion

        #region Members
        /// <summary>
        /// Bounds of the bonus score range that getDutyBucketByRatio maps onto the buckets.
        /// </summary>
        private int MAX_BONUS_SCORE, MIN_BONUS_SCORE;

        #endregion

        #region Ctor
        public LimitedLengthBucketFillingBonusResultsGenerator()
        {
            MAX_BONUS_SCORE = BonusScoreGenerator.MAX_SCORE_MULTIPLYIER;
            MIN_BONUS_SCORE = BonusScoreGenerator.MIN_SCORE_MULTIPLYIER;
        }

        #endregion

        #region Public Methods

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {
            // This overload always logs and returns null.
            Debug.LogError("Bucket Filling Doesnt support lowestDenominator");
            return null;
        }

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, List<int> bucketsSizesList, List<int> bucketRangeRatios)
        {
            List<int> sizeListTemp = new List<int>(bucketsSizesList);
            foreach (int i in sizeListTemp)
            {
                if (i > maxStripLength)
                {
                    // Only logs; generation still goes ahead.
                    Debug.LogError("bucket size must not be larger than max strip");
                };
            }


            int dutyBucketIndex = getDutyBucketByRatio(bonusWin, bucketRangeRatios);
            List<int> bucketIndexList = new List<int>();
            for (int i = 0; i < sizeListTemp.Count; i++)
            {
                bucketIndexList.Add(i);
            }
            List<BonusResultEntry> resultList = new List<BonusResultEntry>();

            int resultListCounter = 0;
            // The counter counts only entries from other buckets, capped so those entries plus the
            // full duty bucket fit in maxStripLength. With strip 10 and duty size 3, at most 7
            // other entries are made.
            while (resultListCounter < maxStripLength - bucketsSizesList[dutyBucketIndex])
            {

                // The duty bucket is never removed from the candidates, so once the others are
                // gone it keeps being drawn until it is empty. A duty size of zero gives an empty
                // list.
                if (sizeListTemp[dutyBucketIndex] == 0)
                {
                    break;
                }
                int nextBucketIndex = bucketIndexList[UnityEngine.Random.Range(0, bucketIndexList.Count)];
                if (dutyBucketIndex != nextBucketIndex)
                {
                    // A bucket with one unit left is dropped rather than emptied, so it never
                    // shows up as full.
                    if (sizeListTemp[nextBucketIndex] <= 1)
                    {
                        bucketIndexList.Remove(nextBucketIndex);
                    }
                    else
                    {
                        sizeListTemp[nextBucketIndex] = sizeListTemp[nextBucketIndex] - 1;
                        resultList.Add(new BonusResultEntry(BonusEntryType.DecimalValue, nextBucketIndex));
                        resultListCounter++;
                    }
                }
                else
                {
                    sizeListTemp[nextBucketIndex] = sizeListTemp[nextBucketIndex] - 1;
                    resultList.Add(new BonusResultEntry(BonusEntryType.DecimalValue, nextBucketIndex));
                }
            }

            // Emits whatever the duty bucket still holds, so the strip ends on it.
            while (sizeListTemp[dutyBucketIndex] > 0)
            {
                sizeListTemp[dutyBucketIndex]--;
                resultList.Add(new BonusResultEntry(BonusEntryType.DecimalValue, dutyBucketIndex));
            }

            return resultList;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fisher-Yates shuffle in place: each position n, from the end, swaps with a random k in
        /// [0, n].
        /// </summary>
        private void shuffle<T>(List<T> list)
        {
            System.Random rng = new System.Random();
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        private int getDutyBucketByRatio(int wonBonus, List<int> bucketRatioRangesList)
        {
            wonBonus = wonBonus - MIN_BONUS_SCORE;
            int bonusScoreRange = MAX_BONUS_SCORE - MIN_BONUS_SCORE;
            //get the sum of ratios
            int sumRatio = 0;
            for (int i = 0; i < bucketRatioRangesList.Count; i++)
            {
                sumRatio += bucketRatioRangesList[i];
            }

            //bonus to ratio multiplyier
            int wonBonusMultiplyier = bonusScoreRange / sumRatio;
            int bonusDutyStart = 0;
            int bonusDutyEnd;
            // Each earlier bucket covers ratio × multiplier points. With range 100 and ratios
            // [1,1,2], the multiplier is 25, bucket 0 covers [0,25) and bucket 1 covers [25,50),
            // and a shifted bonus of 30 returns 1. Anything not matched, including values below
            // the minimum, falls to the last bucket.
            for (int i = 0; i < bucketRatioRangesList.Count - 1; i++)
            {
                bonusDutyEnd = bonusDutyStart + bucketRatioRangesList[i] * wonBonusMultiplyier;
                if (bonusDutyStart <= wonBonus && wonBonus < bonusDutyEnd)
                {
                    return i;
                }
                else
                {
                    bonusDutyStart = bonusDutyEnd;
                };
            }
            //if not found return the last one
            return bucketRatioRangesList.Count - 1;
        }

        #endregion
    }
}
