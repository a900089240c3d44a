/*
 * Builds randomized bonus strips whose entry values add up to a bonus win, with each entry a
 * multiple of a lowest denominator. LimitedLengthBonusResultsGenerator works in denominator units:
 * it picks a strip length, splits the units by random weights, corrects rounding drift and returns
 * the entries in scrambled order. LimitedLengthBonusResultsGeneratorWithCompletionReward chooses
 * the strip length itself from how large the win is relative to
 * BonusScoreGenerator.MAX_SCORE_MULTIPLYIER. It then runs the first generator in fixed-length mode
 * with that length and returns the entries sorted ascending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class LimitedLengthBonusResultsGenerator : IBonusResultsGenerator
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

        /// <summary>
        /// Write-only from outside. Set these before GenerateBonusResults, which reads them to
        /// choose the strip length; a fixed-length request takes precedence over a minimum-length
        /// request when both are set.
        /// </summary>
        public bool isFixedLengthStripRequest { private get; set; }

        public bool isMinLengthStripRequest { private get; set; }

        /// <summary>
        /// Used only when isMinLengthStripRequest is set. GenerateBonusResults overwrites it with
        /// its value clamped to the strip limit, so that clamp carries into later calls on the same
        /// instance.
        /// </summary>
        public int MinimumLengthStrip { private get; set; }

        #endregion

        #region Public Members
        #endregion

        #region Private Members
        #endregion

        #region Constructor

        public LimitedLengthBonusResultsGenerator()
        {
            isFixedLengthStripRequest = false;
            isMinLengthStripRequest = false;
        }

        #endregion

        #region Public members

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {

            // A remainder only logs an error; the method continues, and the integer division below
            // drops the remainder, e.g. 25 with denominator 10 becomes 2 units.
            if ((bonusWin % lowestDenominator) != 0)
            {
                LogManager.sharedManager.LogError(string.Format("bonus win {0} is not divisible by lowest dinominator {1}", bonusWin, lowestDenominator));
            }

            List<BonusResultEntry> resultsList = new List<BonusResultEntry>();
            List<int> weightList = new List<int>();
            int calculatedScore = 0;
            System.Random random = new System.Random();

            int stripLength = 0;
            int divBonusScore = bonusWin / lowestDenominator;
            // Clamping the length to the unit count lets every entry receive at least one unit;
            // e.g. a win of 30 with denominator 10 allows at most 3 entries.
            maxStripLength = Mathf.Min(maxStripLength, divBonusScore);
            MinimumLengthStrip = Mathf.Min(MinimumLengthStrip, maxStripLength);

            if (isFixedLengthStripRequest)
            {
                stripLength = maxStripLength;
            }
            else
            {
                if (isMinLengthStripRequest)
                {
                    // Random.Next excludes its upper bound, so the +1 makes maxStripLength itself
                    // reachable.
                    stripLength = random.Next(MinimumLengthStrip, maxStripLength + 1); //max exclusive
                }
                else
                {
                    // Yields a length from 1 to maxStripLength; the modulo throws
                    // DivideByZeroException when maxStripLength is 0.
                    stripLength = random.Next() % maxStripLength + 1;
                }
            }
            int totalWeight = 0;
            for (int i = 0; i < stripLength; i++)
            {
                // Each weight lies from 1 to divBonusScore, and only the ratios between weights
                // matter.
                int currentWeight = random.Next() % divBonusScore + 1;
                weightList.Add(currentWeight);
                totalWeight += currentWeight;
            }

            int divBonusScoreLeft = divBonusScore;

            for (int j = 0; j < stripLength; j++)
            {
                float divPrecent = weightList[j] / (float)totalWeight;
                // Shares are truncated and then raised to at least one unit, so they can sum to
                // more than divBonusScore; e.g. 5 units over weights 5,5,1,1 give 2,2,1,1, which
                // is 6 units.
                int elementDiv = (int)(divBonusScore * divPrecent);
                if (elementDiv == 0)
                {
                    elementDiv = 1;
                }
                divBonusScoreLeft -= elementDiv;

                // The last entry absorbs units lost to truncation. An overshoot from the one-unit
                // minimum leaves divBonusScoreLeft negative instead, and the correction below
                // handles it.
                if (j == stripLength - 1 && divBonusScoreLeft > 0)
                {
                    elementDiv += divBonusScoreLeft;
                }

                int elementScore = elementDiv * lowestDenominator;
                int rnd;
                // The insert position is drawn from the existing indexes, so the strip order is
                // scrambled rather than following weight order.
                if (resultsList.Count > 0)
                {
                    rnd = random.Next() % resultsList.Count;
                }
                else
                {
                    rnd = 0;
                }
                resultsList.Insert(rnd, new BonusResultEntry(BonusEntryType.DecimalValue, elementScore));
                calculatedScore += elementScore;
            }
            // Drift in units; in the 2,2,1,1 example err is 1, so one denominator must be taken
            // off some entry.
            int err = (calculatedScore - bonusWin) / lowestDenominator;
            if (err != 0)
            {
                LogManager.sharedManager.Log(string.Format("fix Amount required {0} ", err));
                LogManager.sharedManager.Log(string.Format("bonus win is {0} ", bonusWin));
                LogManager.sharedManager.Log(string.Format("calculated win is {0} ", calculatedScore));
                // Retry budget. Because it is decremented before the zero check, at most
                // stripLength*stripLength - 1 passes run.
                int errFixRetryAmount = stripLength * stripLength;
                BonusResultEntry fixEntry = null;
                if (err >= 0)
                {
                    while (err != 0)
                    {
                        errFixRetryAmount--;
                        if (errFixRetryAmount == 0)
                        {
                            break;
                        }

                        for (int i = 0; i < stripLength; i++)
                        {
                            // Only entries of at least two denominators are reduced, so no entry
                            // drops below one denominator; each reduced entry is re-added at the
                            // end, e.g. 20 becomes 10 with denominator 10.
                            if (((int)resultsList[i].EntryValue - lowestDenominator) >= lowestDenominator)
                            {
                                fixEntry = new BonusResultEntry(BonusEntryType.DecimalValue, (int)resultsList[i].EntryValue - lowestDenominator);
                                resultsList.RemoveAt(i);
                                resultsList.Add(fixEntry);
                                err--;
                                if (err == 0)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                else //err is negative
                {
                    while (err != 0)
                    {
                        for (int i = 0; i < stripLength; i++)
                        {
                            // Adds one denominator to each entry in turn and moves each changed
                            // entry to the end of the list.
                            fixEntry = new BonusResultEntry(BonusEntryType.DecimalValue, (int)resultsList[i].EntryValue + lowestDenominator);
                            resultsList.RemoveAt(i);
                            resultsList.Add(fixEntry);
                            err--;
                            if (err == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return resultsList;
        }

        #endregion
    }
    /// <summary>
    /// Chooses a strip length by win tier, delegates the value split to
    /// LimitedLengthBonusResultsGenerator, and sorts the result so the largest entry comes last.
    /// </summary>
    public class LimitedLengthBonusResultsGeneratorWithCompletionReward : IBonusResultsGenerator
    {
        #region Members

        /// <summary>
        /// Each tier value is the exclusive upper bound for rnd.Next(0, tier), so a
        /// longer-than-limit strip is chosen with chance 1/20 for low wins, 1/12 for middle wins
        /// and 1/2 for high wins.
        /// </summary>
        private const int _BIG_WIN_TIER_HIGH = 12;
        private const int _BIG_WIN_TIER_LOW = 20;
        private const int _BIG_WIN_TIER_HUGE = 2;
        private System.Random rnd;


        #endregion

        #region Constructor

        public LimitedLengthBonusResultsGeneratorWithCompletionReward()
        {
            rnd = new System.Random();
        }
        #endregion

        #region Public Methods

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {



            // Below 30% of MAX_SCORE_MULTIPLYIER counts as low, above 80% counts as high, and
            // anything in between is middle.
            bool isLowWin = (BonusScoreGenerator.MAX_SCORE_MULTIPLYIER * 0.3 > bonusWin);
            bool isHighWin = (BonusScoreGenerator.MAX_SCORE_MULTIPLYIER * 0.8) < bonusWin;


            int tierRnd = 0;
            if (isLowWin)
            {
                tierRnd = _BIG_WIN_TIER_LOW;
            }
            else if (isHighWin)
            {
                tierRnd = _BIG_WIN_TIER_HUGE;
            }
            else
            {
                tierRnd = _BIG_WIN_TIER_HIGH;
            }

            bool shouldShowBigWin = rnd.Next(0, tierRnd) == 0;

            int stripLength = 0;
            int divBonusScore = bonusWin / lowestDenominator;

            if (shouldShowBigWin)
            {
                // A big-win strip is one entry longer than the limit.
                stripLength = maxStripLength + 1;
            }
            else
            {
                // The ranges are half-open: high wins use maxStripLength/2+1 to maxStripLength-1,
                // low wins use 1 to maxStripLength-2, and middle wins use 3 to maxStripLength-1.
                // rnd.Next throws ArgumentOutOfRangeException when the lower bound exceeds the
                // upper bound, e.g. a middle win with maxStripLength 2.
                if (isHighWin)
                {
                    stripLength = rnd.Next(maxStripLength / 2 + 1, maxStripLength);
                }
                else if (isLowWin)
                {
                    stripLength = rnd.Next(1, maxStripLength - 1);
                }
                else
                {
                    stripLength = rnd.Next(3, maxStripLength);
                }
            }


            // A strip cannot hold more entries than there are denominator units.
            if (stripLength > divBonusScore)
            {
                stripLength = divBonusScore;

            }

            // Only a big-win length that was clamped down to exactly maxStripLength gets here,
            // since the other ranges stay below it. The decrement keeps every strip length either
            // maxStripLength+1 or below maxStripLength.
            if (stripLength == maxStripLength)
            {
                stripLength--;
            }

            // Fixed-length mode makes the inner generator use stripLength as given instead of
            // drawing its own length.
            LimitedLengthBonusResultsGenerator limitedlengthResGen = new LimitedLengthBonusResultsGenerator() { isFixedLengthStripRequest = true };

            List<BonusResultEntry> result = limitedlengthResGen.GenerateBonusResults(bonusWin, stripLength, lowestDenominator);
            return fixForCompletionAward(result);
        }

        #endregion

        #region  Pivate Methods

        /// <summary>
        /// Bubble sort by integer value, ascending; the strict comparison keeps equal entries in
        /// their input order. The sorted entries go into a new list, and the input list keeps its
        /// own order.
        /// </summary>
        private List<BonusResultEntry> fixForCompletionAward(List<BonusResultEntry> bonusResults)
        {
            BonusResultEntry[] entries = bonusResults.ToArray();
            BonusResultEntry temp = null;
            for (int i = 0; i < entries.Length; i++)
            {
                for (int j = 0; j < entries.Length - 1; j++)
                {
                    if ((int)entries[j].EntryValue > (int)entries[j + 1].EntryValue)
                    {
                        temp = entries[j + 1];
                        entries[j + 1] = entries[j];
                        entries[j] = temp;
                    }
                }
            }

            List<BonusResultEntry> resultList = new List<BonusResultEntry>();
            for (int i = 0; i < entries.Length; i++)
            {
                resultList.Add(entries[i]);
            }

            return resultList;
        }

        #endregion

    }
}
