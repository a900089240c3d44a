/*
 * Static level-progression rules: the score gap to leave a level, the level-up bonus, and the bets
 * a level unlocks, read from a fixed table that is rebuilt on each call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace MelriRia
{
	public class LevelComponent : MonoBehaviour
	{
		private static readonly int BASE_SCORE = 200;
		private static readonly int CURVE_SLOPE = 3;

		private static readonly int LEVEL_UP_BONUS = 300;
		private static readonly int LEVEL_UP_INCREMENT = 50;
		private static readonly int LEVEL_TIME_MULTIPLIER = 100;

		void Start ()
		{
		
		}

		void Update ()
		{
		
		}

		public static bool shouldLevelUp(IPlayer player)
		{
			var levelNeedsScore = getLevelUpNeededScore(player.getLevel());

			var playerScore = player.getScore();

			return levelNeedsScore <= playerScore;
		}

		/// <summary>
		/// The gap follows a cubic curve, B × (L³ − (L−1)³), where B is 200 times the configured
		/// factor; with factor 1, level 2 needs 200 × 7 = 1400.
		/// </summary>
		public static double getLevelUpNeededScore(int currentLevel)
		{
			var baseScoreWithFactor = BASE_SCORE * GameConfig.data.MULTIPLIER_OF_BASE_SCORE_FACTOR_FOR_LEVELING;
			var levelScore = baseScoreWithFactor * Math.Pow(currentLevel, CURVE_SLOPE);
			var prevLevelScore = baseScoreWithFactor * Math.Pow(currentLevel - 1, CURVE_SLOPE);
			return levelScore - prevLevelScore;
		}

		public static int getLevelUpBonus(int level)
		{
			// Level 10 gives 300 + 500 = 800. From level 15 the gap divided by 100 is floored to a
			// multiple of 50: with factor 1, level 15 gives 126200 / 100 = 1262, which becomes
			// 1250.
			if (level < 15)
			{
				return LEVEL_UP_BONUS + LEVEL_UP_INCREMENT * level;
			}
			else
			{
			    var levelUpScore = getLevelUpNeededScore(level);
				var levelTimeMinutes = levelUpScore / LEVEL_TIME_MULTIPLIER;
				int bonus = Convert.ToInt32(Math.Floor(levelTimeMinutes / (double) LEVEL_UP_INCREMENT) * LEVEL_UP_INCREMENT);

				return bonus;
			}
		}

		public static int getMaxBetForLevel(int level)
		{
			var betsUnlockedForLevel = getBetsUnlockedForLevel(level);
			return betsUnlockedForLevel[betsUnlockedForLevel.Count - 1];
		}
		
		public static int getMaxBetIndexForLevel(int level)
		{
			var betsUnlockedForLevel = getBetsUnlockedForLevel(level);
			return betsUnlockedForLevel.Count - 1;
		}

		public static bool hasBetUnlock(int level)
		{
			// Only exact keys count: level 7 is true and level 6 is false.
			var dict = getCompleteBetUnlockDictionary();
			return dict.ContainsKey(level);
		}

		public static SortedDictionary<int, int> getCompleteBetUnlockDictionary()
		{
			return new SortedDictionary<int, int>()
			{
				{1, 1},
				{2, 5},
				{3, 10},
				{4, 20},
				{5, 50},
				{7, 100},
				{9, 200},
				{13, 500},
				{16, 1000},
				{20, 2000},
				{25, 5000},
				{35, 10000},
				{50, 25000},
				{70, 50000},
				{100, 100000},
				{200, 500000}
			};
		}
		
		public static List<int> getBetsUnlockedForLevel(int level)
		{
			var dict = getCompleteBetUnlockDictionary();

			var list = new List<int>();

			// Keys come in ascending order, so the loop stops at the first key above the level;
			// level 6 collects 1, 5, 10, 20 and 50, giving a max bet of 50 at index 4. Below level
			// 1 the list is empty and the max index is -1.
			foreach (KeyValuePair<int, int> keyValuePair in dict)
			{
			    if (keyValuePair.Key <= level)
			    {
			        list.Add(keyValuePair.Value);
			    }
			    else
			        break;
			}

			list.Sort();

			return list;
		}
	}
}
