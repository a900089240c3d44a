/*
 * Generates unlimited-length bonus strips in which the money entries add up to exactly the win and
 * enum markers (AGAIN, X2) are mixed in. The interface method GenerateBonusResults only logs an
 * error and returns null, so callers use the item-list methods instead.
 * GenerateBonusResultWithX2Item builds its values through GenerateBonusResultWithRepetitions and
 * may add doubled values, with an X2 marker separating plain-only values from doubled-only ones.
 * It then inserts AGAIN markers at random and forces one after a set number of entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia
{
    public class UnlimitedLengthWithInventoryBonusResultsGenerator : IBonusResultsGenerator
    {
        #region Ctor

        public UnlimitedLengthWithInventoryBonusResultsGenerator()
        {

        }

        #endregion

        #region Methods

        public List<BonusResultEntry> GenerateBonusResults(int bonusWin, int maxStripLength, int lowestDenominator)
        {
            LogManager.sharedManager.LogError("unlimited length result generator cannot generate a strip with max length");
            return null;
        }

        /// <summary>
        /// Draws items without replacement from a copy of the list; an item larger than the
        /// remainder is skipped but stays in the pool. After each draw, an empty pool or a 1 in
        /// 2*items.Count chance appends AGAIN and refills the pool. The loop exits only when the
        /// remainder is exactly zero, so the win must be reachable as a sum of draws.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResult(int bonusWin, List<int> items)
        {
            List<BonusResultEntry> results = new List<BonusResultEntry>();


            int bonusLeft = bonusWin;
            List<int> currentItems = new List<int>(items);
            while (bonusLeft != 0)
            {
                int rand = UnityEngine.Random.Range(0, currentItems.Count);
                int randItem = currentItems[rand];
                if (randItem <= bonusLeft)
                {
                    bonusLeft -= randItem;
                    currentItems.RemoveAt(rand);
                    results.Add(new BonusResultEntry(BonusEntryType.DecimalValue, randItem));
                }

                if (currentItems.Count == 0 || UnityEngine.Random.Range(0, items.Count * 2) == 0)
                {
                    results.Add(new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.AGAIN));
                    currentItems = new List<int>(items);
                }
            }

            return results;
        }

        /// <summary>
        /// Draws with replacement and rejects any item larger than the remainder; e.g. a win of 30
        /// with items 10 and 20 can yield 20,10 or 10,10,10. The loop exits only when the remainder
        /// is exactly zero.
        /// </summary>
        public List<BonusResultEntry> GenerateBonusResultWithRepetitions(int bonusWin, List<int> items)
        {
            List<BonusResultEntry> results = new List<BonusResultEntry>();


            int bonusLeft = bonusWin;

            while (bonusLeft != 0)
            {
                int rnd = UnityEngine.Random.Range(0, items.Count);
                int randItem = items[rnd];

                if (randItem <= bonusLeft)
                {
                    bonusLeft -= randItem;
                    results.Add(new BonusResultEntry(BonusEntryType.DecimalValue, randItem));
                }
            }
            return results;
        }
        public List<BonusResultEntry> GenerateBonusResultWithX2Item(int bonusWin, List<int> items, int numberOfElementsOnScreen)
        {
            int onScreenOverlapFactor = 1;
            int currentOverlap = 1;
            // Doubled values and the X2 marker appear with chance 1/numberOfElementsOnScreen.
            bool shouldMix = (UnityEngine.Random.Range(0, numberOfElementsOnScreen) == 0);

            List<BonusResultEntry> results;
            List<int> itemsForResults = new List<int>();

            itemsForResults.AddRange(items);

            if (shouldMix)
            {
                List<int> multipliedBy2WinsList = new List<int>();

                List<int> uniqueMultipliedBy2WinsList = new List<int>();
                List<int> notUniqueMultipliedBy2WinsList = new List<int>();

                //2x all win
                for (int i = 0; i < itemsForResults.Count; i++)
                {
                    int item = itemsForResults[i];
                    multipliedBy2WinsList.Add(item * 2);
                }

                //create 2x mixed results
                notUniqueMultipliedBy2WinsList = listSubtructionWithoutDupliactes(itemsForResults, multipliedBy2WinsList);
                uniqueMultipliedBy2WinsList = listSubtructionWithoutDupliactes(multipliedBy2WinsList, itemsForResults);

                itemsForResults.AddRange(multipliedBy2WinsList);

                //results
                results = GenerateBonusResultWithRepetitions(bonusWin, itemsForResults);

                // The upper bound is exclusive, so the marker lands at an index from 0 to
                // results.Count-2.
                var idx = UnityEngine.Random.Range(0, results.Count - 1);
                results.Insert(idx, new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.X2));

                bool isFinished = false;
                // Full scans repeat until one scan moves nothing. Each move restarts the scan
                // because removal and insertion shift the indexes.
                while (!isFinished)
                {
                    isFinished = true;
                    for (int i = 0; i < idx; i++)
                    {
                        BonusResultEntry entry = results[i];
                        if (entry.EntryType == BonusEntryType.DecimalValue)
                        {
                            int value = (int)entry.EntryValue;

                            if (uniqueMultipliedBy2WinsList.Contains(value))
                            {
                                isFinished = false;
                                results.RemoveAt(i);
                                // Removing an entry ahead of the marker shifts the marker left by
                                // one, and the entry is then reinserted after the marker.
                                idx--;
                                int rnd = UnityEngine.Random.Range(idx + 1, results.Count - 1);
                                results.Insert(rnd, entry);
                                break;
                            }
                        }

                    }
                    for (int i = idx; i < results.Count; i++)
                    {
                        BonusResultEntry entry = results[i];
                        if (entry.EntryType == BonusEntryType.DecimalValue)
                        {
                            int value = (int)entry.EntryValue;

                            if (notUniqueMultipliedBy2WinsList.Contains(value))
                            {
                                isFinished = false;
                                results.RemoveAt(i);
                                // The entry is reinserted ahead of the marker, which shifts the
                                // marker right, so idx is raised to match.
                                idx++;
                                if (idx == results.Count - 1)
                                {
                                    results.Add(entry);
                                }
                                else if (idx == 0)
                                {
                                    results.Insert(0, entry);
                                }
                                else
                                {
                                    int rnd = UnityEngine.Random.Range(0, idx - 1);
                                    results.Insert(rnd, entry);
                                }

                                break;
                            }
                        }

                    }
                }
            }
            else
            {
                results = GenerateBonusResultWithRepetitions(bonusWin, itemsForResults);

            }

            //AGAIN
            int lastAgainIdx = 0;
            int againCounter = 0;
            for (int i = 0; i < results.Count; i++)
            {
                BonusResultEntry entry = results[i];
                if (entry.EntryType == BonusEntryType.EnumValue)
                {
                    if ((int)entry.EntryValue == (int)UnlimitedLengthEnum.AGAIN)
                    {
                        lastAgainIdx = i;
                    }
                }

                bool shouldAppendAgain = (UnityEngine.Random.Range(0, numberOfElementsOnScreen) == 0);
                int itemsSinceLastAgain = i - lastAgainIdx;
                // With both factors at 1, the forced threshold is numberOfElementsOnScreen-2
                // entries since the last AGAIN. E.g. with 5 on screen, one is forced at i=3 when
                // the last was at 0, on top of a 1/5 chance at every index.
                int maxCurrentOverlap = numberOfElementsOnScreen - onScreenOverlapFactor - currentOverlap;
                if (maxCurrentOverlap <= itemsSinceLastAgain)
                {
                    shouldAppendAgain = true;
                }

                if (shouldAppendAgain == true)
                {
                    // Inserting at i pushes the current entry to i+1, so the next iteration visits
                    // it, and the loop bound grows with each insertion.
                    results.Insert(i, new BonusResultEntry(BonusEntryType.EnumValue, UnlimitedLengthEnum.AGAIN));
                    againCounter++;
                    lastAgainIdx = i;
                }
            }

            return results;


        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the elements of a that are absent from b, in a's order; repeats within a are
        /// kept.
        /// </summary>
        private List<int> listSubtructionWithoutDupliactes(List<int> a, List<int> b)
        {
            List<int> c = new List<int>();
            for (int i = 0; i < a.Count; i++)
            {
                int val = a[i];
                if (!b.Contains(val))
                {
                    c.Add(a[i]);
                }
            }
            return c;
        }

        private void PrintBonusResult(List<BonusResultEntry> results)
        {
            // Builds one multi-line string so the whole strip is logged in a single call.
            string str = String.Format("Results :\n");
            for (int i = 0; i < results.Count; i++)
            {
                str += String.Format("entry type: {0}, entry value: {1}\n", results[i].EntryType, results[i].EntryValue);
            }

            LogManager.sharedManager.Log(str);
        }

        #endregion
    }
}
