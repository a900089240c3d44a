using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Class that represenst system that contains all the reels on the table.
	/// </summary>
	public class ReelSystem : MonoBehaviour
	{
		#region Private Members

		/// <summary>
		/// The table dimensions (number of rows and columns).
		/// </summary>
		MachineTableDimensions tableDimensions;

		/// <summary>
		/// The machine type.
		/// </summary>
		MachineType machineType;

		/// <summary>
		/// True if this machine has jackpot, false otherwise.
		/// </summary>
		bool hasJackpot;

		/// <summary>
		/// Current machine tag.
		/// </summary>
		string machineTag;

		/// <summary>
		/// The symbols pool.
		/// </summary>
		SymbolsPool symbolsPool;

		/// <summary>
		/// A list of the odds lists for all symbols.
		/// </summary>
		List<int> symbolOddsList;

		/// <summary>
		/// The symbols to be presented.
		/// </summary>
		SymbolsArray symbolsToPresent;

		/// <summary>
		/// Machine configuration.
		/// </summary>
		MachineSettings machineConfiguration;

		/// <summary>
		/// Symbols height configuration.
		/// </summary>
		HeightConfiguration heightConfiguration;

		#endregion

		#region Public Members

		/// <summary>
		/// List of reels.
		/// </summary>
		public List<Reel> reelsList = new List<Reel>();

		#endregion

		/// <summary>
		/// The amount of symbols to generate per frame once set to contain more symbols.
		/// </summary>
		public static readonly int symbolsGeneratedPerFrame = 1;

		/// <summary>
		/// Gets the number of reels.
		/// </summary>
		/// <value>The number of reels.</value>
		public int numberOfReels {
			get {
				return reelsList.Count;
			}
		}

		/// <summary>
		/// Gets the width of the symbol.
		/// </summary>
		/// <value>The width of the symbol.</value>
		public float symbolWidth
		{
			get
			{
				// Reads the first reel, so it throws until Construct fills the list. Every reel is
				// taken to share this width.
				return reelsList[0].getSymbolWidth();
			}
		}

		/// <summary>
		/// Get the number of populated symbols value for the reel at the 
		/// input index, that would be the maximum visible symbols + safety net.
		/// </summary>
		/// <param name="reelNumber">Reel number.</param>
		/// <returns>The amount of populated symbols for the reel with the input index.</returns>
		public int getPopulatedSymbolsForReel(int reelNumber)
		{
			return reelsList[reelNumber].getNumberOfPopulatedSymbols();
		}

		/// <summary>
		/// Gets the height of the symbol.
		/// </summary>
		/// <value>The height of the symbol.</value>
		public float symbolHeight
		{
			get
			{
				// Same first-reel rule as symbolWidth.
				return reelsList[0].getSymbolHeight();
			}
		}

		/// <summary>
		/// Gets the number of symbols in reel, before the current machine done spin.
		/// </summary>
		/// <returns>The number of symbols in reel.</returns>
		/// <param name="reelIndex">Reel index.</param>
		public int getNumOfSymbolsInReel(int reelIndex)
		{
			return reelsList[reelIndex].symbolList.Count;
		}

		/// <summary>
		/// Constructs the reel system.
		/// </summary>
		/// <param name="machineSettings">Machine settings.</param>
		public void Construct(MachineSettings machineSettings)
		{
			// Save configuration.
			heightConfiguration = machineSettings.HEIGHT_CONFIGURATION;

			machineType = machineSettings.MACHINE_TYPE;

			machineTag = machineSettings.MACHINE_TAG;

			tableDimensions = machineSettings.GetMachineTableDimensions();

			hasJackpot = machineSettings.JACKPOT_CONFIGURATION.hasJackpot;

			symbolOddsList = machineSettings.SYMBOL_ODDS_LIST;

			machineConfiguration = machineSettings;

			// The scene lookup does not return reels in reelNumber order. The list is sorted at
			// the end of this method.
			Reel[] reels = (Reel[])FindObjectsOfType(typeof(Reel));

			// Set the maximum amount of symbols in reel.
			int maxSymbolAmount = 0;
			// Indexes the unsorted array up to numOfColumns, so at least that many reels must be
			// in the scene. With 3 rows and default reels numbered 1 to 5 (12, 17, 22, 27, 32
			// populated), the pool gets 110 + 15 = 125.
			for (int i = 0; i < tableDimensions.numOfColumns; i++)
			{
				int nextAmount = reels[i].getNumberOfPopulatedSymbols();

				// Maximum = visible symbols + safety net.
				maxSymbolAmount += tableDimensions.numOfRows + nextAmount;
			}


			// Create the symbols pool - default page size - to avoid expensive instantiations on-the-fly.
			symbolsPool = gameObject.AddComponent<SymbolsPool>();

			symbolsPool.Construct(machineTag, maxSymbolAmount);

			// Fill reel list.
			for (int i = 0; i < reels.Length; ++i)
			{
				reelsList.Add(reels[i]);
				reels[i].setSymbolsPool(symbolsPool);
				reels[i].setMachineSettings(machineSettings);
			}

			tableDimensions = machineSettings.GetMachineTableDimensions();

			// Ascending by reelNumber, so a list index is a column index. The reel at index i - 1
			// is treated as the reel to the left.
			reelsList.Sort(delegate(Reel firstValue, Reel secondValue) {
				return firstValue.reelNumber - secondValue.reelNumber;
			});
		}

		public void showSymbols(SymbolsArray symbolsToShow)
		{
			symbolsToPresent = symbolsToShow;

			// Runs left to right. setTallOnStart reads widths the reel to the left set in the
			// previous iteration, and loadResultSymbols runs first so this reel's dimensions are
			// current.
			for (int i = 0; i < tableDimensions.numOfColumns; i++)
			{
				Reel currentReel = reelsList[i];

				Reel lastReel = null;
				if (i > 0)
					lastReel = reelsList[i - 1];

				currentReel.loadResultSymbols(symbolsToPresent.resultSymbols[i], lastReel);

				currentReel.setTallOnStart(lastReel);
			}
		}

		/// <summary>
		/// Loads and stores the input symbols, to be presented on
		/// the matching indices of reels and reel symbols.
		/// </summary>
		/// <param name="symbolsToLoad">Symbols to load.</param>
		public void loadSymbols(SymbolsArray symbolsToLoad)
		{
			// Set an available symbols list to be used when prepocessing the table.
			symbolsToPresent = symbolsToLoad;
		}

		/// <summary>
		/// Instantiates a symbol with the current machine's resource request tag.
		/// </summary>
		/// <returns>The instantiated symbol.</returns>
		public Symbol InstantiateSymbol(string resourceRequestTag)
		{
			return symbolsPool.InstantiateSymbol(resourceRequestTag);
		}

		/// <summary>
		/// Destroys the symbol's game object properly if this symbols is defined as 
		/// being pooled, or simply sets it as inactive if we have a pooling system.
		/// </summary>
		/// <param name="symbolObject">Symbol game object.</param>
		public void DestroySymbol(GameObject symbolObject)
		{
			// The pool exists only after Construct.
			symbolsPool.DestroySymbol(symbolObject);
		}

		#region Stripping Methods

		/// <summary>
		/// Populates every strip based on the data the machine has.
		/// </summary>
		public void populateAllStrips()
		{
			for (int columnIndex = 0; columnIndex < reelsList.Count; ++columnIndex)
			{
				populateStrip(columnIndex, getPopulatedSymbolsForReel(columnIndex));
			}
		}

		/// <summary>
		/// Populates a certain strip based on the data the machine has.
		/// </summary>
		/// <param name="stripIndex">Strip index.</param>
		public void populateStrip(int stripIndex, int numOfAddedSymbols)
		{
			Reel currentReel = reelsList[stripIndex];
			Reel lastReel = null;

			if (0 < stripIndex)
			{
				lastReel = reelsList[stripIndex - 1];
			}

			int numOfSymbolsInCurrentReel = getNumOfSymbolsInReel(stripIndex);

			// symbolsToPresent comes from loadSymbols or showSymbols, so one of them must run
			// first. It needs one array per column.
			ResultSymbolData[] currentSymbols = symbolsToPresent.resultSymbols[stripIndex]; 

			Vector3 reelPositionToAdd = currentReel.positionToAdd;

			float symbolHeight = currentReel.getSymbolHeight();

			// Zero skips strip building and only reloads the results. Otherwise stripList is built
			// top to bottom: maxSymbolHeight symbols above, the current result symbols, random
			// extras, last spin's symbols kept above the result, then copies of the shown result
			// on the bottom rows.
			if (numOfAddedSymbols != 0)
			{
				// When we instantiate with prefabs we don't have the sprite info for length so
				// we know the maximal index hacking the height configuration dict
				int maxSymbolHeight = heightConfiguration.getMaxSymbolHeight() - 1;

				// Maximum height 1 gives 0, which is raised to 1. Maximum height 3 gives 2.
				if (maxSymbolHeight < 1)
					maxSymbolHeight = 1;

				Symbol instantiatedSymbol = null;

				GameObject currentSymbolObject = null;

				SymbolDimensions currentSymbolDimensions = null;

				List<string> spriteNames = null;

				// Amount of symbols to be added at the bottom of the strip.
				int numOfExtraSymbolsBottom = numOfAddedSymbols - currentReel.symbolList.Count - currentReel.previousSymbolsAboveResult.Count;

				// Generate symbols.
				SymbolDimensions[] symbolDimensionsArray	
					= populateLogicStrip(stripIndex, numOfExtraSymbolsBottom, maxSymbolHeight, currentSymbols);

				// Populate in reverse order to ensure that tall symbols are placed with their top sprites 
				// displayed, and merged symbols are added correctly.
				for (int i = 0; i < maxSymbolHeight; ++i)
				{
					instantiatedSymbol = symbolsPool.InstantiateSymbol(machineTag);
					currentSymbolObject = instantiatedSymbol.gameObject;

					// The first symbol is the highest. With 20 added, 3 results and
					// maxSymbolHeight 2, rows are 24 then 23.
					int currentRowIndex = numOfAddedSymbols + numOfSymbolsInCurrentReel + maxSymbolHeight - i - 1;

					currentSymbolObject.transform.position = 
						new Vector3(reelPositionToAdd.x, reelPositionToAdd.y + symbolHeight * currentRowIndex, reelPositionToAdd.z);
					currentSymbolObject.transform.parent = currentReel.transform;

					currentSymbolDimensions = symbolDimensionsArray[i];

					spriteNames = machineConfiguration.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(currentSymbolDimensions.symbolIdentifier);

					instantiatedSymbol.setSymbol((int)currentSymbolDimensions.symbolIdentifier, spriteNames, machineConfiguration.HEIGHT_CONFIGURATION);

					instantiatedSymbol.setSymbol(currentSymbolDimensions);

					// resetPositions keeps these in place and hands them over as
					// previousSymbolsAboveResult for the next strip.
					currentReel.symbolsAboveStrip.Add(instantiatedSymbol);
					currentReel.stripList.Add(instantiatedSymbol);
				}

				// Add reel results.
				for (int i = 0; i < currentReel.symbolList.Count; ++i)
				{
					currentReel.stripList.Add(currentReel.symbolList[i]);
				}

				// Populate in reverse order to ensure that tall symbols are placed with their top sprites 
				// displayed, and no symbols overlap.
				for (int i = 0; i < numOfExtraSymbolsBottom; ++i)
				{
					instantiatedSymbol = symbolsPool.InstantiateSymbol(machineTag);
					currentSymbolObject = instantiatedSymbol.gameObject;

					// With 20 added, 3 results and 2 kept symbols, the 15 extras take rows 19 down
					// to 5.
					int currentRowIndex = numOfAddedSymbols - i - 1;

					currentSymbolObject.transform.position =
						new Vector3(reelPositionToAdd.x, reelPositionToAdd.y + symbolHeight * currentRowIndex, reelPositionToAdd.z);
					currentSymbolObject.transform.parent = currentReel.transform;

					// Skips the top and result sections of the array.
					int symbolArrayIndex = maxSymbolHeight + currentReel.symbolList.Count + i;
					currentSymbolDimensions = symbolDimensionsArray[symbolArrayIndex];
					spriteNames = machineConfiguration.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(currentSymbolDimensions.symbolIdentifier);

					instantiatedSymbol.setSymbol((int)currentSymbolDimensions.symbolIdentifier, spriteNames, machineConfiguration.HEIGHT_CONFIGURATION);
					instantiatedSymbol.setSymbol(currentSymbolDimensions);

					// Add symbols below the spin to the strip.
					currentReel.stripList.Add(instantiatedSymbol);
				}

				// Add the result symbols from previous results.
				for (int i = 0; i < currentReel.previousSymbolsAboveResult.Count; ++i)
				{
					// Their positions are not set here. They stay on the rows just above the
					// result (4 and 3 in the example), where the extras stop.
					currentReel.stripList.Add(currentReel.previousSymbolsAboveResult[i]);
				}

				// Populate result symbols.
				for (int i = 0; i < currentReel.symbolList.Count; ++i)
				{
					instantiatedSymbol = symbolsPool.InstantiateSymbol(machineTag);
					currentSymbolObject = instantiatedSymbol.gameObject;

					// Rows 0 up to the result count, where the current result is shown.
					int currentRowIndex = currentReel.symbolList.Count - i - 1;

					currentSymbolObject.transform.position =
						new Vector3(reelPositionToAdd.x, reelPositionToAdd.y + symbolHeight * currentRowIndex, reelPositionToAdd.z);
					currentSymbolObject.transform.parent = currentReel.transform;

					// Add symbols in the result.

					currentSymbolDimensions = currentReel.symbolList[i].dimensions;
					// Reads the dimensions the result symbols show now, before loadResultSymbols
					// replaces them, so the copies repeat the current view while the originals
					// move up.
					spriteNames = machineConfiguration.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(currentSymbolDimensions.symbolIdentifier);

					instantiatedSymbol.setSymbol((int)currentSymbolDimensions.symbolIdentifier, spriteNames, machineConfiguration.HEIGHT_CONFIGURATION);
					instantiatedSymbol.setSymbol(currentSymbolDimensions);

					currentReel.stripList.Add(instantiatedSymbol);
				}

				for (int i = 0; i < numOfSymbolsInCurrentReel; ++i)
				{
					Symbol currentSymbol = currentReel.symbolList[i];

					// Lifts the original result symbols by numOfAddedSymbols rows, so they sit
					// just below the symbols added above them and carry the new result.
					currentSymbol.gameObject.transform.position += new Vector3(0.0f, symbolHeight * numOfAddedSymbols, 0.0f);
				}
			}

			// Must run last, after the copies above have read the old result dimensions.
			currentReel.loadResultSymbols(currentSymbols, lastReel);
		}

		/// <summary>
		/// Populates a certain strip from the data the machine has, and 
		/// returns a list of all symbols that were placed to present them.
		/// </summary>
		/// <returns>The instantiated symbols list.</returns>
		/// <param name="stripIndex">Strip index.</param>
		/// <param name="numOfAddedSymbolsBottom">Amount of symbols added to the bottom.</param>
		/// <param name="numOfAddedSymbolsTop">Amount of symbols added to the top.</param>
		/// <param name="results">Symbol results.</param>
		public SymbolDimensions[] populateLogicStrip(int stripIndex, int numOfAddedSymbolsBottom, int numOfAddedSymbolsTop, ResultSymbolData[] results)
		{
			int secondHalfStart = numOfAddedSymbolsTop;

			int numOfSymbolsInCurrentReel = getNumOfSymbolsInReel(stripIndex);

			int reelSize = numOfSymbolsInCurrentReel + numOfAddedSymbolsBottom + numOfAddedSymbolsTop;

			// Slots 0 to top - 1 are the top section, then the results, then the bottom section.
			// With top 2, 3 results and bottom 15, there are 20 slots and the results sit at 2 to
			// 4.
			SymbolDimensions[] symbolDimensionsArray = new SymbolDimensions[reelSize];

			// Populate result.
			for (int i = 0; i < numOfSymbolsInCurrentReel; ++i)
			{
				SymbolDimensions resultSymbolDimensions = heightConfiguration.getSymbolDimensionByItemId(results[i].itemIdentifier);

				int symbolArrayIndex = numOfAddedSymbolsTop + i;
				symbolDimensionsArray[symbolArrayIndex] = resultSymbolDimensions;
			}

			// Populate top strip.
			int numOfExtraSymbolsTop = 0;

			SymbolDimensions currentPreviousSymbolDimensions = null;

			int heightLeftToPopulate = 0;

			// Forward pass: a tall result extends down into the empty slots after it. The start
			// slot counts toward its height, so height 3 at index 4 fills 5 and 6. Adjacent slots
			// holding the same instance count as one symbol.
			for (int i = 0; i < reelSize; ++i)
			{
				SymbolDimensions nextSymbolDimensions = symbolDimensionsArray[i];

				// If a new symbol starts.
				if (nextSymbolDimensions != currentPreviousSymbolDimensions && null != nextSymbolDimensions)
				{
					currentPreviousSymbolDimensions = nextSymbolDimensions;

					// Calculate new height.
					heightLeftToPopulate = currentPreviousSymbolDimensions.height;
				}

				// If we didn't steal, fill another height block.
				if (null == symbolDimensionsArray[i] && heightLeftToPopulate > 0)
				{
					symbolDimensionsArray[i] = currentPreviousSymbolDimensions;

					// Counts slots filled in the bottom section. They are subtracted from the
					// random bottom count below.
					++numOfExtraSymbolsTop;
				}

				--heightLeftToPopulate;
			}

			// Populate top.
			int numOfExtraSymbolsBottom = 0;

			currentPreviousSymbolDimensions = null;

			heightLeftToPopulate = 0;

			int endOfReelSegmentToPopulate = numOfAddedSymbolsTop + secondHalfStart;

			// Backward pass from index 2 * top, which must be inside the array. Tall results fill
			// the empty top slots above them: with top 2, a height-2 symbol at index 2 fills index
			// 1.
			for (int i = endOfReelSegmentToPopulate; i >= 0; --i)
			{
				SymbolDimensions nextSymbolDimensions = symbolDimensionsArray[i];

				// If a new symbol starts.
				if (nextSymbolDimensions != currentPreviousSymbolDimensions && null != nextSymbolDimensions)
				{
					currentPreviousSymbolDimensions = nextSymbolDimensions;

					// Calculate new height.
					heightLeftToPopulate = currentPreviousSymbolDimensions.height;
				}

				// If we didn't steal, fill another height block.
				if (null == symbolDimensionsArray[i] && heightLeftToPopulate > 0)
				{
					symbolDimensionsArray[i] = currentPreviousSymbolDimensions;

					++numOfExtraSymbolsBottom;
				}

				--heightLeftToPopulate;
			}


			// Calculate random strip.
			int extraNumOfSymbolsBottom = numOfAddedSymbolsBottom - numOfExtraSymbolsTop;

			int heightLeftForPopulatingStrip = 0;

			SymbolDimensions randomSymbolDimensions = null;

			for (int i = 0; i < extraNumOfSymbolsBottom; ++i)
			{
				// Starts after the results and after the slots filled downward, for example 2 + 3
				// + 2 = 7.
				int currentIndex = i + numOfAddedSymbolsTop + numOfSymbolsInCurrentReel + numOfExtraSymbolsTop;

				if (heightLeftForPopulatingStrip == 0)
				{
					int symbolRemainingSpace = extraNumOfSymbolsBottom - i;

					// Protection against an infinite loop.
					if (0 == symbolRemainingSpace)
					{
						symbolRemainingSpace = 1;
					}

					// Limiting the height to the slots left keeps a random tall symbol inside the
					// array. With one slot left, only height 1 is allowed.
					randomSymbolDimensions = Symbol.getRandomSymbolWithMaxHeight(stripIndex, symbolRemainingSpace, heightConfiguration);

					heightLeftForPopulatingStrip = randomSymbolDimensions.height;
				}

				symbolDimensionsArray[currentIndex] = randomSymbolDimensions;

				--heightLeftForPopulatingStrip;
			}

			// Populate end of strip with bottom symbols (Store symbols)
			int extraSymbolsTopToAdd = numOfAddedSymbolsTop - numOfExtraSymbolsBottom;

			heightLeftForPopulatingStrip = 0;

			// Fills from index 0 down to the slots filled upward. The height limit makes the last
			// random symbol end right before them.
			for (int i = 0; i < extraSymbolsTopToAdd; ++i)
			{
				int currentIndex = i;

				if (heightLeftForPopulatingStrip == 0)
				{
					int symbolRemainingSpace = extraSymbolsTopToAdd - i;

					// Protection against an infinite loop.
					if (0 == symbolRemainingSpace)
					{
						symbolRemainingSpace = 1;
					}

					randomSymbolDimensions = Symbol.getRandomSymbolWithMaxHeight(stripIndex, symbolRemainingSpace, heightConfiguration);

					heightLeftForPopulatingStrip = randomSymbolDimensions.height;
				}

				symbolDimensionsArray[currentIndex] = randomSymbolDimensions;

				--heightLeftForPopulatingStrip;
			}

			// The result section holds the result dimensions. populateStrip only reads the top and
			// bottom sections.
			return symbolDimensionsArray;
		}
		#endregion

		#region Reels Stopping Methods

		/// <summary>
		/// Resets every reel on the table.
		/// </summary>
		public void resetCollection()
		{
			for (int i = 0; i < reelsList.Count; ++i)
			{
				reelsList[i].resetStrip();
			}
		}

		/// <summary>
		/// Removes all symbols whose position is lower than 0 on every reel.
		/// </summary>
		public void removeSymbolsBelowCollection()
		{
			for (int i = 0; i < reelsList.Count; ++i)
			{
				reelsList[i].removeSymbolsBelowFinal();
			}
		}

		#endregion

		/// <summary>
		/// Gets the symbol in a certain position from the strip.
		/// </summary>
		/// <returns>The symbol.</returns>
		/// <param name="x">Reel x coordinate.</param>
		/// <param name="y">Symbol y coordinate.</param>
		public Symbol getSymbol(int x, int y)
		{
			// x is the sorted column index. y counts from the top visible symbol.
			return reelsList[x].symbolList[y];
		}

		/// <summary>
		/// Stops all reel spinning.
		/// </summary>
		public void StopAllReels()
		{
			foreach (Reel reel in reelsList)
			{
			}
		}

		/// <summary>
		/// Resets all reel's positions.
		/// </summary>
		public void ResetReelsPosition()
		{
			foreach (Reel reel in reelsList)
			{
				reel.resetPositions();
			}
		}
	}
}
