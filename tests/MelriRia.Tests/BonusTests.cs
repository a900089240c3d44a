using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace MelriRia.Tests
{
	public class BonusTests
	{
		static int Sum(List<BonusResultEntry> picks)
		{
			// Only DecimalValue entries carry coins. Picks of other types add nothing to the sum.
			return picks.Where(e => e.EntryType == BonusEntryType.DecimalValue).Sum(e => (int)e.EntryValue);
		}

		// A machine's bonus score (lowest denomination 25), split by each game's generator call into picks that add up to it.
		[Fact]
		public void BonusScoresSplitIntoPicksThatAddUpToTheScore()
		{
			World.Fresh();
			int[] fixedOptions = { 10, 25, 50, 75, 100, 125, 150, 175 };
			// The generators are random, so each is checked over many draws.
			for (int i = 0; i < 300; i++)
			{
				int score = new BonusScoreGenerator(25).GenerateBonusScore();
				// With denomination 25 the score spans 3 to 24 denominations: 75 = 3 × 25 up to
				// 600 = 24 × 25.
				Assert.True(score >= 75 && score < 625 && score % 25 == 0, "score " + score);
				int option = new FixedOptionBonusScoreGenerator(FixedOptionBonusType.FIXED_OPTION_BONUS_TYPE_1).GenerateBonusScore();
				// The option must be at most four of one listed value, e.g. 300 = 4 × 75.
				Assert.Contains(fixedOptions, o => option % o == 0 && option / o <= 4);

				List<int> cards = new List<int> { 25, 50, 75, 125 };
				UnlimitedLengthWithInventoryBonusResultsGenerator unlimited = new UnlimitedLengthWithInventoryBonusResultsGenerator();
				Assert.Equal(score, Sum(new LimitedLengthBonusResultsGenerator().GenerateBonusResults(score, 5, 25)));
				Assert.Equal(score, Sum(new LimitedLengthBonusResultsGeneratorWithCompletionReward().GenerateBonusResults(score, 4, 25)));
				Assert.Equal(score, Sum(new LimitedLengthWithLevelsBonusResultsGenerator().GenerateBonusResults(score, 11, 25)));
				Assert.Equal(score, Sum(unlimited.GenerateBonusResult(score, cards)));
				Assert.Equal(score, Sum(unlimited.GenerateBonusResultWithRepetitions(score, new List<int> { 5, 10, 15, 20, 25 })));
				Assert.Equal(score, Sum(unlimited.GenerateBonusResultWithX2Item(score, new List<int> { 25, 50, 75, 100 }, 9)));
				List<BonusResultEntry> coins = new FixedLengthBonusResultGenerator().GenerateBonusResults(score, 5, new List<int> { 25, 50, 100, 200 });
				Assert.Equal(score, Sum(coins));
				Assert.True(coins.Count <= 5);
				// Here only the sum is checked, not the count: 575, for one, needs five of these
				// coins (200 + 200 + 100 + 50 + 25).
				Assert.Equal(score, Sum(new FixedLengthBonusResultGenerator().GenerateBonusResults(score, 3, new List<int> { 25, 50, 100, 200 }))); // too few coins for some scores
			}
		}

		// Each game started as the host's `-- Lobby <tag>` starts it (BonusInstantingComponent, win 250 of lowest denomination 25, or another pair; Random seeded so that the
		// results hold AGAIN, VIP, SHUFFLE and x2 picks), played by taps on its enabled buttons until it closes (Screen.Close calls back first).
		[Theory]
		[InlineData("FrogTreasure", "score_panel/score", 2)]
		[InlineData("FrogBuckets", "score_panel/score", 2)]
		[InlineData("CascadeCharms", "score_bar/score", 2)]
		[InlineData("TreasureHunt", "score", 2)]
		[InlineData("FortuneCookies", "score", 2)]
		[InlineData("CatBonus", "score", 2)]
		[InlineData("Pyramid", "score", 2)]
		[InlineData("RockPaperScissors", "score", 2)]
		[InlineData("RockPaperScissors", "score", 2, 260, 10)]
		[InlineData("PandaJungle", "score_board", 2)]
		[InlineData("Pinata", "score_bar/score", 2)]
		[InlineData("RobinsonCrusoe", "score_panel/score", 2)]
		[InlineData("MultiSelection", "score", 35)]
		public void BonusGameRevealsItsWinByTapsThenCloses(string tag, string scorePath, int seed, int win = 250, int denomination = 25)
		{
			World.Start("Lobby");
			// The seed fixes Unity's Random, so the bonus results hold the picks the test relies
			// on.
			Random.InitState(seed);
			BonusInstantingComponent harness = new GameObject("BonusInstanting").AddComponent<BonusInstantingComponent>();
			harness.machineTag = tag;
			harness.win = win;
			harness.LOWEST_BONUS_DENOMINATION = denomination;
			Engine.Step();
			GameObject bonus = GameObject.Find("bonus(Clone)");
			if (tag == "PandaJungle") // stop to match: the bird to match is shown
				Assert.StartsWith("bird_", bonus.transform.Find("image_panel/image1").GetComponent<tk2dSprite>().spriteName);
			ITextComponent score = (ITextComponent)bonus.transform.Find(scorePath).GetComponent(typeof(ITextComponent));
			// A separate generator picks the buttons, so the taps repeat without drawing from
			// Unity's Random.
			System.Random player = new System.Random(1);
			string shown = null;
			// There are at most 600 rounds of half a second, i.e. 300 simulated seconds, for the
			// game to close.
			for (int i = 0; i < 600 && bonus; i++)
			{
				tk2dUIItem[] buttons = bonus.GetComponentsInChildren<tk2dUIItem>().Where(b => b.enabled).ToArray();
				if (buttons.Length > 0)
					buttons[player.Next(buttons.Length)].SimulateClick();
				Engine.Run(0.5f);
				// The score is read only while the game exists, since its text goes with it. The
				// last value read is the one checked.
				shown = bonus ? score.text : shown;
			}
			Assert.False(bonus, tag + " still open");
			Assert.Equal(win.ToString(), shown);
		}
	}
}
