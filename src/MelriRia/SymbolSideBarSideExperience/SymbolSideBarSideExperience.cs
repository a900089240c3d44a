/*
 * Runs a per-machine collect-a-symbol side bar. Each spin counts the symbols matching the current
 * target, pays a bet-scaled amount per match and reports progress toward a goal. Count, reward,
 * goal and target are stored under keys made of a constant plus machineTag, so each machine keeps
 * its own progress in storage. When progress reaches 1, a new target is stored. getReward then
 * writes the new goal and zeroes the stored count and reward, and Reset reloads the in-memory
 * fields from storage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
    public class SymbolSideBarSideExperience : ISideExperience
    {
        /// <summary>
        /// Storage key prefixes; machineTag is appended to each before reading or writing.
        /// </summary>
        public static readonly string CURRENT_GOAL = "current_goal";
        public static readonly string NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING = "number_of_currently_collected_symbols";
        public static readonly string CURRENT_REWARD_STRING = "current_reward";
        public static readonly string CURRENT_SYMBOL_TO_COLLECT = "current_symbol_to_collect";

        private int numberOfCurrentlyCollectedSymbols;
        /// <summary>
        /// Overwritten in the constructor, because Reset loads the stored goal or the odds goal.
        /// </summary>
        private int numberOfSymbolsToCollect = 100;
        private long currentReward;
        private string currentSymbolToCollect;
		private List<string> allSymbols = new List<string> {
			"item_01",
			"item_02",
			"item_03",
			"item_04",
			"item_05",
			"item_06",
			"item_07",
			"item_08"
		};
        private SymbolSideBarSideExperienceOdds sideBarOdds = new SymbolSideBarSideExperienceOdds ();
        private string machineTag;
		/// <summary>
		/// Bet used when a spin passes a total bet of 0; every nonzero bet replaces it.
		/// </summary>
		private long lastBet = 25;

        public SymbolSideBarSideExperience(string machineTag)
        {
            this.machineTag = machineTag;
            Reset();
        }

        public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds)
		{
            if (totalBet == 0)
            {
                totalBet = this.lastBet;
            }
            else {
                this.lastBet = totalBet;
            }
            SymbolsArray actualSymbolsArray = resultSet.actualSymbolsArray;
            List<ResultSymbolData> resultSymbols = actualSymbolsArray.getResultSymbolsListWithinDimensions();
			// symbolIdentifier indexes allSymbols, and ids past the list's end never match, so
			// only the eight listed items can be collected.
			List<ResultSymbolData> collectedSymbols = resultSymbols.FindAll(delegate(ResultSymbolData obj) {
				if (obj.symbolIdentifier < this.allSymbols.Count) {
					return this.allSymbols[obj.symbolIdentifier].Equals(this.currentSymbolToCollect);
				} else {
					return false;
				}
			});
            // Every match pays the same amount, rounded up: with a modifier of 0.05 and a bet of
            // 25, 1.25 becomes 2 per symbol.
            long reward = (long)Mathf.Ceil(sideBarOdds.totalBetModifier * totalBet);
            foreach (ResultSymbolData rs in collectedSymbols) {
                rs.AddSideExperienceData(new SymbolSideBarSideExperienceData(reward));
                currentReward += reward;
                numberOfCurrentlyCollectedSymbols++;
            }
            // The count stops at the goal, while currentReward still grows for matches past it.
            numberOfCurrentlyCollectedSymbols = Mathf.Clamp(numberOfCurrentlyCollectedSymbols, 0, numberOfSymbolsToCollect);
            PlayerPreferencesWriter.SetString(NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + this.machineTag, string.Empty + numberOfCurrentlyCollectedSymbols);
            PlayerPreferencesWriter.SetString(CURRENT_REWARD_STRING + this.machineTag, string.Empty + currentReward);
            string nextSymbol = currentSymbolToCollect;
            // The new target is stored, but currentSymbolToCollect keeps its value until Reset
            // reads the stored key back. The result carries both the old and the new target.
            if (getCurrentProgress () == 1f) {
                nextSymbol = getRandomSymbol(currentSymbolToCollect);
                PlayerPreferencesWriter.SetString(CURRENT_SYMBOL_TO_COLLECT + this.machineTag, nextSymbol);
            }
            // Passes both the current goal and the odds goal, which getReward installs next.
            resultSet.AddSideExperienceResultData(new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData(currentReward, getCurrentProgress(), numberOfCurrentlyCollectedSymbols, numberOfSymbolsToCollect, sideBarOdds.goal, currentSymbolToCollect, nextSymbol)));
        }

        private float getCurrentProgress()
        {
            // For example, 37 of 100 gives 0.37. The clamp caps the value at exactly 1, which
            // canCompleteExperience and the target switch compare against.
            return Mathf.Clamp((float)numberOfCurrentlyCollectedSymbols / (float)numberOfSymbolsToCollect, 0, 1);
        }

        public bool canCompleteExperience()
        {
            if (getCurrentProgress() == 1f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Installs the odds goal and zeroes the stored count and reward, yet returns the in-memory
        /// reward. Those fields keep their old values until Reset reloads them from storage.
        /// </summary>
        public long getReward()
        {
            this.numberOfSymbolsToCollect = sideBarOdds.goal;
            PlayerPreferencesWriter.SetString(CURRENT_GOAL + this.machineTag, string.Empty + this.numberOfSymbolsToCollect);
            PlayerPreferencesWriter.SetString(NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + this.machineTag, "0");
            PlayerPreferencesWriter.SetString(CURRENT_REWARD_STRING + this.machineTag, "0");
            return currentReward;
        }

        /// <summary>
        /// Loads each value from storage, first writing the default if the key is absent. A stored
        /// value that fails to parse yields 0. The count is clamped, so a lowered goal cannot push
        /// progress above 1.
        /// </summary>
        public void Reset()
        {
            this.currentSymbolToCollect = getAndSetIfNull(CURRENT_SYMBOL_TO_COLLECT + this.machineTag, getRandomSymbol());
            int.TryParse(getAndSetIfNull(CURRENT_GOAL + this.machineTag, string.Empty + sideBarOdds.goal), out numberOfSymbolsToCollect);
            int.TryParse(getAndSetIfNull(NUMBER_OF_CURRENTLY_COLLECTED_SYMBOLS_STRING + this.machineTag, "0"), out numberOfCurrentlyCollectedSymbols);
            long.TryParse(getAndSetIfNull(CURRENT_REWARD_STRING + this.machineTag, "0"), out currentReward);
            numberOfCurrentlyCollectedSymbols = Mathf.Clamp(numberOfCurrentlyCollectedSymbols, 0, numberOfSymbolsToCollect);
        }

		/// <summary>
		/// Redraws until the pick differs from notToIncludeSymbol, so a switch always lands on one
		/// of the other seven items.
		/// </summary>
		private string getRandomSymbol (string notToIncludeSymbol = "") {
			string symbol = allSymbols[UnityEngine.Random.Range (0, allSymbols.Count)];
			while (symbol.Equals(notToIncludeSymbol)) {
				symbol = allSymbols[UnityEngine.Random.Range (0, allSymbols.Count)];
			}
			return symbol;
		}
		
		public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds) {
		}


		/// <summary>
		/// Writing the default on a miss makes later reads return the same value, for example the
		/// randomly chosen first target.
		/// </summary>
		public string getAndSetIfNull(string key, string defaultVal)
		{
			if (PlayerPreferencesWriter.HasKey(key))
			{
				return PlayerPreferencesWriter.GetString(key);
			}
			PlayerPreferencesWriter.SetString(key, defaultVal);
			return defaultVal;
		}

		/// <summary>
		/// Reports the stored state without a spin; goal and target are each passed twice because
		/// no switch is pending.
		/// </summary>
		public void addSideExperienceInitialData(ResultSet resultSet) {
			resultSet.AddSideExperienceResultData(new SymbolSideBarSideExperienceResultData(new SymbolSideExperienceData(currentReward, getCurrentProgress(), numberOfCurrentlyCollectedSymbols, numberOfSymbolsToCollect, numberOfSymbolsToCollect, currentSymbolToCollect, currentSymbolToCollect)));
		}

        public ISideExperienceOdds getSideExperinceOddsParser()
        {
            return sideBarOdds;
        }
    }
}
