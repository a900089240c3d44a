/*
 * Runs a puzzle side game on slot spins. Each spin adds its total bet to a running sum and, using
 * the odds from PuzzleSideExperienceOdds, may attach one of ten puzzle pieces to a random NORMAL_1
 * to NORMAL_8 symbol within the result's dimensions. Pieces are drawn from puzzleSpriteNames
 * without replacement. Once all ten are handed out, canCompleteExperience turns true and a result
 * carrying getReward is added. Reset reports completion, clears the sum, refills the pieces and
 * switches to a different atlas.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace MelriRia{
public class PuzzleSideExperience : ISideExperience {
    
    //
	// Fields
	//
	private PuzzleSideExperienceOdds sideBarOdds = new PuzzleSideExperienceOdds();

	/// <summary>
	/// Sum of every totalBet passed to ModifyResultSetAfterCalculation since the last Reset. It
	/// grows on every call, whether or not a piece drops, and getReward scales it.
	/// </summary>
	private long totalBetsHitCount;

	/// <summary>
	/// Starts empty, so the first generateNewPuzzleAtlas call can choose any of the three atlases.
	/// </summary>
	private string selectedPuzzleAtlas = string.Empty;

	private List<string> puzzleAtlases = new List<string> {
        "gorillaslots",
        "rainforestslots",
		"robinsonslots"
    };

	private List<string> allowableSymbols = new List<string> {
		"NORMAL_1",
		"NORMAL_2",
		"NORMAL_3",
        "NORMAL_4",
		"NORMAL_5",
		"NORMAL_6",
		"NORMAL_7",
		"NORMAL_8",
    };
    
    /// <summary>
    /// Pieces not yet handed out for the current puzzle; each drop removes one, so its count is the
    /// number of pieces left.
    /// </summary>
    private List<string> puzzleSpriteNames;
    
    public PuzzleSideExperience () {
        selectedPuzzleAtlas = generateNewPuzzleAtlas ();
        getSpritesFromAtlas();
    }
    
    public ISideExperienceOdds getSideExperinceOddsParser () {
		return sideBarOdds;
	}

	/// <summary>
	/// Copies the atlas list and removes the selected one, so the pick always differs from the last
	/// puzzle: after rainforestslots, only gorillaslots or robinsonslots can come up. Integer
	/// Random.Range excludes its upper bound, so the index stays inside the copy.
	/// </summary>
	string generateNewPuzzleAtlas () {
		List<string> puzzleAtlasess = new List<string>(puzzleAtlases);
		int remIndex = puzzleAtlasess.IndexOf(selectedPuzzleAtlas);
		if (remIndex != -1) {
			puzzleAtlasess.RemoveAt(remIndex);
		}
		int randomIndex = UnityEngine.Random.Range (0, puzzleAtlasess.Count);
		return puzzleAtlasess [randomIndex];
	}
    
    /// <summary>
    /// Refills the full set of ten piece names; the constructor and Reset call it to start a new
    /// puzzle.
    /// </summary>
    void getSpritesFromAtlas () {
        puzzleSpriteNames = new List<string>{
            "item_01",
            "item_02",
            "item_03",
            "item_04",
            "item_05",
            "item_06",
            "item_07",
            "item_08",
            "item_09",
            "item_10"
        };
    }

	public void ModifyResultSetBeforeCalculation (ResultSet resultSet, long spinCount, bool stickyWilds) {
	}

	public void ModifyResultSetAfterCalculation (ResultSet resultSet, long totalBet, bool stickyWilds) {
		SymbolsArray actualSymbolsArray = resultSet.actualSymbolsArray;
		totalBetsHitCount += totalBet;
		// Integer Random.Range excludes the max, so a chance of 1 always yields 0 and every spin
		// tries a drop, while 5 gives one chance in five.
		if (UnityEngine.Random.Range(0, sideBarOdds.chanceToGetPiece) == 0) {
			List<ResultSymbolData> allSymbols = actualSymbolsArray.getResultSymbolsListWithinDimensions ();
			// This local holds the matching symbols; containsAllowableSymbol still reads the field
			// of the same name.
			List<ResultSymbolData> allowableSymbols = allSymbols.FindAll (containsAllowableSymbol);
			if (0 < allowableSymbols.Count) {
				
				int symbolIndex = UnityEngine.Random.Range (0, allowableSymbols.Count);
				ResultSymbolData rs = allowableSymbols [symbolIndex];
				
				// Picking and then removing the name keeps each piece unique within one puzzle.
				int randomSpriteIndex = UnityEngine.Random.Range(0, puzzleSpriteNames.Count);
				string spriteName = puzzleSpriteNames[randomSpriteIndex];
				puzzleSpriteNames.RemoveAt(randomSpriteIndex);
				rs.AddSideExperienceData (new PuzzleSideExperienceSymbolData (spriteName, selectedPuzzleAtlas));
				// The reward is sent as 0 here; the paid amount is reported by the COMPLETE event
				// in Reset.
				AnalyticsManager.instance.reportEventWithParameters("PUZZLE", new Dictionary<string, string> {
					{ "eventType", "GOT_PIECE" },
					{ "piecesLeft", puzzleSpriteNames.Count.ToString() },
					{ "reward", "0" }
				});
			}

			// Checked only on spins that passed the chance roll, which includes the spin that
			// handed out the last piece.
			if (canCompleteExperience ()) {
				resultSet.AddSideExperienceResultData (new PuzzleSideExperienceResultData (getReward()));
			}
		}
	}

	bool containsAllowableSymbol (ResultSymbolData rs) {
		return allowableSymbols.Contains (rs.itemIdentifier);
	}

	public bool canCompleteExperience () {
		if (puzzleSpriteNames.Count == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Truncates toward zero: with the default 0.1 modifier, bets summing to 1234 give 123.
	/// </summary>
	public long getReward () {
		return (long)(totalBetsHitCount * sideBarOdds.totalBetModifier);
	}

	/// <summary>
	/// The event reads getReward before totalBetsHitCount is cleared, so it reports the reward just
	/// earned. The new atlas then excludes the finished one.
	/// </summary>
	public void Reset () {
		AnalyticsManager.instance.reportEventWithParameters("PUZZLE", new Dictionary<string, string> {
			{ "eventType", "COMPLETE" },
			{ "piecesLeft", puzzleSpriteNames.Count.ToString() },
			{ "reward", getReward().ToString() }
		});
		totalBetsHitCount = 0;
		getSpritesFromAtlas ();
		selectedPuzzleAtlas = generateNewPuzzleAtlas ();
	}

    public void addSideExperienceInitialData(ResultSet resultSet) {
    }
}
}
