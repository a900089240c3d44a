/*
 * Splits a bonus win into reward entries whose values come from a doubling ladder of
 * denominations. The win is first cut into units of the smallest reward. Random pairs whose sum is
 * also on the ladder are then merged until the list fits the strip length or the pair check stops
 * reporting a mergeable pair. The ladder is kept in a field so the merge check can read it.
 */
using MelriRia;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriRia
{
    public class FixedLengthBonusResultGenerator : IBonusResultsGenerator
    {
        private List<int> possibleRewards;

        /// <summary>
        /// Without the number of item types no ladder can be built, so this overload logs an error
        /// and returns null.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int stripLength, int lowestDenominator)
        {
            LogManager.sharedManager.LogError("fixed length generator needs the size of possible Reward set");
            return null;
        }
        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int stripLength, int lowestDenominator, int numOfItemTypes)
        {
            //every higher denomination equals twice to the next lower denomination
            //so 25 => 50 => 100 => 200 => etc.

            List<int> possibleRewardsPerItem = new List<int>();
            possibleRewardsPerItem.Add(lowestDenominator);
            // Builds numOfItemTypes values by doubling; for example, 25 and 4 give 25, 50, 100,
            // 200, while a count of 0 or 1 leaves only the lowest.
            for (int entryIndex = 0; entryIndex < numOfItemTypes - 1; entryIndex++)
            {
                possibleRewardsPerItem.Add(possibleRewardsPerItem[entryIndex] * 2);
            }
            return GenerateBonusResults(bonusWin, stripLength, possibleRewardsPerItem);
        }

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int stripLength, List<int> possibleRewardsPerItem)
        {
            //num of a single type reward need to split into to divide the bonus win to all.
            int minRewardPerUnit = possibleRewardsPerItem[0];
            possibleRewards = possibleRewardsPerItem;
            List<int> result = new List<int>();
            // Integer division drops any remainder; for example, bonusWin 210 with unit 25 gives
            // eight 25s totalling 200.
            for (int i = 0; i < bonusWin / minRewardPerUnit; i++)
            {
                result.Add(minRewardPerUnit);
            }
            joinRewards(result, stripLength);
            List<BonusResultEntry> resultEntries = new List<BonusResultEntry>();
            foreach (int rewardNum in result)
            {
                resultEntries.Add(new BonusResultEntry(BonusEntryType.DecimalValue, rewardNum));
            }
            return resultEntries;

        }
        private void joinRewards(List<int> result, int stripLength)
        {
            // Each accepted merge shortens the list by one and keeps its total, so two 25s become
            // one 50. Picks of the same index, or of a pair that cannot merge, just retry.
            while (result.Count > stripLength && Enumerable.Range(0, result.Count).Any(first => result.Skip(first + 1).Any(second => rewardCanBeJoined(result[first], second))))
            {
                int firstRandom = UnityEngine.Random.Range(0, result.Count);
                int secondRandom = UnityEngine.Random.Range(0, result.Count);
                if (firstRandom != secondRandom)
                {
                    if (rewardCanBeJoined(result[firstRandom], result[secondRandom]))
                    {
                        joinRewardsAtIndex(result, firstRandom, secondRandom);
                    }

                }
            
            }
            
        }

        private void joinRewardsAtIndex(List<int> result, int firstRandom, int secondRandom)
        {
            int firstNum = result[firstRandom];
            int secondNum = result[secondRandom];
            int newReward = firstNum + secondNum;
            // Remove deletes the first equal value rather than the given index, which leaves the
            // same contents because equal values are interchangeable; the sum is appended at the
            // end.
            result.Remove(firstNum);
            result.Remove(secondNum);
            result.Add(newReward);

            
        }

        private bool rewardCanBeJoined(int first, int second)
        {
            return possibleRewards.Contains((first + second));
        }
    }
}
