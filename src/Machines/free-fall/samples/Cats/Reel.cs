/*
 * Drives one reel column: the inspector-assigned result symbols in symbolList, plus the longer
 * stripList that ReelSystem.populateStrip fills for a spin. Awake and Start measure symbol spacing
 * and record start positions from the result symbols. loadResultSymbols writes the result sprites,
 * runs the side experiences set up by setMachineSettings, and then builds tall and merged graphics
 * through placeTallSymbols, which reads the previous reel's strip to continue wide symbols across
 * columns. Tall graphics are kept in two lists: resultTallSymbols survive resetStrip, while
 * tallSymbols are destroyed by it.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

public class Reel : MonoBehaviour
{
	[HideInInspector]
	public Vector3 positionToAdd;
	[HideInInspector]
	public float xDistanceBetweenSymbols;
	[HideInInspector]
	public float yDistanceBetweenSymbols;
	public int reelNumber;
	public List<Symbol> symbolList = new List<Symbol>();
	[HideInInspector]
	public List<Symbol> stripList = new List<Symbol>();

	/// <summary>
	/// ReelSystem.populateStrip adds the symbols it places above the strip here; resetPositions
	/// moves them into previousSymbolsAboveResult, which the next populateStrip appends to
	/// stripList.
	/// </summary>
	public List<Symbol> symbolsAboveStrip { get; private set; }
	public List<Symbol> previousSymbolsAboveResult { get; private set; }

	[HideInInspector]
	public List<GameObject> tallSymbols = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> resultTallSymbols = new List<GameObject>();
	/// <summary>
	/// These two feed getNumberOfPopulatedSymbols, so later reels spin through longer strips.
	/// </summary>
	public int populatedSymbolsStep = 5;
	public int numOfPopulatedSymbols = 12;

	private Vector3 startingPosition;
	private Vector3 startingFirstSymbolPosition;

	private List<ISideExperienceOnReel> experiences = new List<ISideExperienceOnReel>();
	private MachineSettings machineConfiguration;
	private SymbolsPool reelSymbolsPool;

	void Awake()
	{
		symbolsAboveStrip = new List<Symbol>();
		previousSymbolsAboveResult = new List<Symbol>();

		// This needs at least one result symbol, and the line below needs two unless the spacing
		// is already non-zero; spacing is the first symbol's y minus the second's, so it is
		// positive when the list runs top to bottom.
		xDistanceBetweenSymbols = symbolList[0].sprite.GetUntrimmedBounds().size.x;

		if (yDistanceBetweenSymbols == 0)
			yDistanceBetweenSymbols = symbolList[0].transform.position.y - symbolList[1].transform.position.y;
	}

	// Use this for initialization
	void Start()
	{
		// positionToAdd is the bottom result symbol's position; ReelSystem places strip rows at
		// its y plus symbolHeight times the row index.
		int lastSymbol = symbolList.Count - 1;
		positionToAdd = new Vector3(symbolList[lastSymbol].transform.position.x, symbolList[lastSymbol].transform.position.y, symbolList[lastSymbol].transform.position.z);

		startingPosition = transform.position;
		startingFirstSymbolPosition = symbolList[0].gameObject.transform.position;
	}
	public int getNumberOfPopulatedSymbols()
	{
		// For example, with the defaults, reelNumber 1 gives 12 and reelNumber 3 gives 12 + 5 * 2
		// = 22.
		return numOfPopulatedSymbols + populatedSymbolsStep * (reelNumber - 1);
	}

	/// <summary>
	/// Each call appends experiences to the existing list rather than replacing it.
	/// </summary>
	public void setMachineSettings(MachineSettings machineSettings)
	{
		machineConfiguration = machineSettings;

		if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience)
		{
			// Create a special experience for the puzzle machine.
			experiences.Add(new ReelPuzzleSideExperience(machineSettings.MACHINE_TAG));
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience)
		{
			// Create a special experience for the wild dragon machine.
			experiences.Add(new ReelWildDragonSideExperience(machineSettings.MACHINE_TAG, machineSettings));
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience)
		{
			// Create a special experience for handling result symbols adding to a side bar.
			experiences.Add(new ReelSymbolSideBarSideExperience(machineSettings.MACHINE_TAG));
		}
	}

	public void setSymbolsPool(SymbolsPool pool)
	{
		reelSymbolsPool = pool;
	}

	public void resetPositions()
	{
		// The offset is taken before the reel moves back, so shifting its children by it keeps
		// tall result graphics and above-strip symbols at their current world positions.
		Vector3 movementOffset = transform.position - startingPosition;

		transform.position = startingPosition;

		// Result symbols are instead laid out afresh from the recorded first position, stepping
		// down one spacing per row.
		for (int i = 0; i < symbolList.Count; ++i)
		{
			symbolList[i].gameObject.transform.position =
				new Vector3(startingFirstSymbolPosition.x, startingFirstSymbolPosition.y - i * yDistanceBetweenSymbols, startingFirstSymbolPosition.z);
		}

		foreach (GameObject tallSymbol in resultTallSymbols)
		{
			tallSymbol.transform.position += movementOffset;
		}

		foreach (Symbol symbol in symbolsAboveStrip)
		{
			symbol.transform.position += movementOffset;
		}

		// The symbols placed above this spin become the previous-above symbols for the next
		// populateStrip.
		previousSymbolsAboveResult.Clear();
		previousSymbolsAboveResult.AddRange(symbolsAboveStrip);

		symbolsAboveStrip.Clear();
	}

	public Bounds getViewportBounds()
	{
		float totalHeight = getSymbolHeight() * symbolList.Count;
		float width = getSymbolWidth();

		// The lower edge sits half a symbol below the bottom symbol's center. For example, with 3
		// symbols of height 2 and positionToAdd.y of 0, the bounds run from y -1 to 5, centred at
		// 2.
		Vector3 lowerLeftPosition = positionToAdd - new Vector3(0, getSymbolHeight() * 0.5f);
		Vector3 centerPosition = lowerLeftPosition + new Vector3(0, totalHeight * 0.5f);

		return new Bounds(centerPosition, new Vector3(width, totalHeight));
	}

	public float getSymbolWidth()
	{
		return xDistanceBetweenSymbols;
	}

	public float getSymbolHeight()
	{
		return yDistanceBetweenSymbols;
	}

	/// <summary>
	/// result must hold at least symbolList.Count entries. Experiences are reset first, then each
	/// sees every result symbol in row order.
	/// </summary>
	public void loadResultSymbols(ResultSymbolData[] result, Reel previousReel)
	{
		foreach (ISideExperienceOnReel experience in experiences)
			experience.Reset();

		for (int i = 0; i < symbolList.Count; i++)
		{
			ResultSymbolData resultSymbol = result[i];
			string itemIdentifier = resultSymbol.itemIdentifier;

			SymbolDimensions symbolDimensions = machineConfiguration.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(itemIdentifier);

			List<string> spriteNames = machineConfiguration.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(symbolDimensions.symbolIdentifier);

			Symbol symbol = symbolList[i];
			symbol.setSymbol((int)symbolDimensions.symbolIdentifier, spriteNames, machineConfiguration.HEIGHT_CONFIGURATION);

			symbol.setSymbol(symbolDimensions);

			foreach (ISideExperienceOnReel experience in experiences)
			{
				experience.HandleResultSymbol(symbol, resultSymbol);
			}
		}

		// Result tall graphics that have fallen out of view are dropped before new ones are built.
		removeResultTallSymbol();
		placeTallSymbols(previousReel);
	}

	private string getTallSymbolSpriteName(int symbolIndex)
	{
		List<string> tallSymbolSpriteNames
			= machineConfiguration.SYMBOL_SPRITES_DEFINITIONS.GetTallSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex);

		// Returns a random tall sprite name, or null when none are defined, in which case callers
		// fall back to the item identifier.
		if (null != tallSymbolSpriteNames && 0 < tallSymbolSpriteNames.Count)
		{
			int randomIndex = Random.Range(0, tallSymbolSpriteNames.Count);

			return tallSymbolSpriteNames[randomIndex];
		}
		else
		{
			return null;
		}
	}

	private Symbol getSymbolAtIndex(int index)
	{
		// Returns null out of range, because the previous reel's strip may be shorter than this
		// one.
		if (index >= 0 && index < stripList.Count)
		{
			return stripList[index];
		}

		return null;
	}

	/// <summary>
	/// Should be called only after logic symbols were been placed,
	/// to place all the tall symbols on the screen correctly.
	/// </summary>
	public void setTallOnStart(Reel previousReel)
	{
		for (int i = 0; i < symbolList.Count; i++)
		{
			SymbolDimensions symbolDimensions = machineConfiguration.HEIGHT_CONFIGURATION.getSymbolDimensionByItemId(symbolList[i].dimensions.itemIdentifier);

			int height = 1;

			if (symbolDimensions != null)
			{
				height = symbolDimensions.height;
			}

			if (height > 1)
			{
				int width = symbolDimensions.width;
				bool isMergedSymbol = false;

				// Use last sets dimentions.
				if (previousReel != null)
				{
					// If the previous reel's symbol in the same row is wider than 1, this row
					// continues that symbol, so no graphic is made and its width shrinks by one.
					Symbol PreviousSymbol = previousReel.symbolList[i];
					if (PreviousSymbol != null)
					{
						if (PreviousSymbol.width > 1)
						{
							isMergedSymbol = true;
							width = PreviousSymbol.width - 1;
						}
					}
				}

				symbolList[i].height = height;
				symbolList[i].width = width;

				if (isMergedSymbol)
				{
					// Together with the loop's increment, this skips the rows the tall symbol
					// covers; for example, height 3 at row 0 resumes at row 3.
					i += height - 1;
					continue;
				}
				else
				{
					GameObject tallSymbol = new GameObject();

					string tallSymbolSpriteName = getTallSymbolSpriteName(symbolList[i].symbolIndex);

					if (tallSymbolSpriteName == null)
					{
						tallSymbolSpriteName = symbolDimensions.itemIdentifier;
					}
					tk2dSprite spriteComponent = tk2dSprite.AddComponent(tallSymbol, symbolList[0].sprite.Collection, symbolList[0].sprite.GetSpriteIdByName(tallSymbolSpriteName));
					
					// This centres the graphic over the rows it spans; for example, height 3 with
					// spacing 2 moves it down by 2, onto the middle row.
					float yPositionOffset = yDistanceBetweenSymbols * (height - 1) / 2;

					// Fix X.
					float symbolWidth = -spriteComponent.GetUntrimmedBounds().size.x / symbolDimensions.width;

					if (symbolDimensions.width == 1)
						symbolWidth = 0.0f;

					float zPositionForHighlight = 0.1f;

					tallSymbol.transform.position = symbolList[i].sprite.transform.position - new Vector3(symbolWidth, yPositionOffset, zPositionForHighlight);

					i += height - 1;

					//To make sure we won't remove it with the other tall symbols.
					tallSymbol.transform.tag = "tallResultSymbol";
					resultTallSymbols.Add(tallSymbol);

					//defining parent relation:
					tallSymbol.transform.parent = gameObject.transform;
				}
			}
		}
	}
	void resetSymbols()
	{
		foreach (Symbol symbol in stripList)
			symbol.Reset();
	}

	/// <summary>
	/// Should be called after logic symbols were been placed,
	/// to place all of the tall symbols on the screen correctly.
	/// </summary>
	public void placeTallSymbols(Reel previousReel)
	{
		// Every strip symbol is reset before graphics are rebuilt.
		resetSymbols();

		int skipSymbols = 0;

		// Don't add tall symbols on the result.
		int symbolsToSkip = symbolList.Count;

		tk2dSpriteCollectionData spriteCollection = symbolList[0].sprite.Collection;

		tk2dSprite graphicsNode = null;

		IAnimatedSymbol animatedSymbol = null;

		List<Symbol> mergedSymbols = new List<Symbol>();

		// Check the strip from its start, excluding the result and the previous result symbols.
		for (int numOfSymbolsToCheck = stripList.Count - symbolList.Count - previousSymbolsAboveResult.Count, nextSymbolIndex = 0;
			nextSymbolIndex < numOfSymbolsToCheck;
			++nextSymbolIndex)
		{
			Symbol symbol = stripList[nextSymbolIndex];
			SymbolDimensions dimensions = symbol.dimensions;
			int height = 1;
			int width = 1;
			if (dimensions != null)
			{
				height = dimensions.height;
				width = dimensions.width;
			}

			// Check if last symbol was merged.
			if (previousReel != null)
			{
				// The previous reel is read at the same strip index; a wider symbol there makes
				// this one a continuation that reuses its graphic and animator and is hidden for
				// one row.
				Symbol previousSymbol = previousReel.getSymbolAtIndex(nextSymbolIndex);
				if (previousSymbol != null)
				{
					if (previousSymbol.width > 1)
					{
						width = previousSymbol.width - 1;
						graphicsNode = previousSymbol.graphicsNode;
						animatedSymbol = previousSymbol.animatedSymbol;

						skipSymbols = 1;
					}
				}
			}

			bool isTallSymbol = height > 1;

			// A new tall graphic is made only when no skip is pending and the symbol's stored
			// height differs from its dimensions' height.
			bool needAdjustForTrimming = skipSymbols == 0 && symbol.height != height;

			GameObject symbolGraphicObject = null;
			if (needAdjustForTrimming && isTallSymbol)
			{
				// The symbol and the next height - 1 rows are hidden and share this graphic; for
				// example, height 3 hides rows n, n+1 and n+2.
				skipSymbols = height;

				symbolGraphicObject = new GameObject("GeneratedSymbolGraphic");

				animatedSymbol = null;
				if (AnimatedSymbolFactory.hasSymbolAnimation(dimensions, machineConfiguration))
				{
					// Create a graphics node with animation for the tall symbol.
					animatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject(symbolGraphicObject, dimensions, machineConfiguration);	
					animatedSymbol.onAnimatedSymbolSplit = onAnimatedSymbolSplit;
				}

				// Else - add only the sprite to the symbol creation.
				string tallSymbolSpriteName = getTallSymbolSpriteName(symbol.symbolIndex);

				if (tallSymbolSpriteName == null)
				{
					tallSymbolSpriteName = dimensions.itemIdentifier;
				}

				graphicsNode = tk2dSprite.AddComponent(symbolGraphicObject, spriteCollection, symbol.sprite.GetSpriteIdByName(tallSymbolSpriteName));

				// Unlike setTallOnStart, the offset is negative and added, the x shift divides by
				// the possibly merge-reduced width, and z moves the other way.
				float yPositionOffset = -yDistanceBetweenSymbols * (height - 1) / 2;

				// Fix X.
				float symbolWidth = graphicsNode.GetUntrimmedBounds().size.x / width;

				if (dimensions.width == 1)
					symbolWidth = 0.0f;

				float zPositionForHighlight = -0.1f;

				symbolGraphicObject.transform.position = symbol.sprite.transform.position + new Vector3(symbolWidth, yPositionOffset, zPositionForHighlight);
				symbolGraphicObject.transform.parent = gameObject.transform;
			}

			if (skipSymbols > 0)
			{
				// Hidden rows keep graphicsNode and animatedSymbol from the tall symbol that
				// started the run, so every covered row points at the same graphic and animator.
				--skipSymbols;

				// Set the current symbol not to be visible and add it to the merged symbols list to be handled later.
				symbol.sprite.gameObject.SetActive(false);
				symbol.graphicsNode = graphicsNode;
				symbol.height = height;
				symbol.width = width;
			}
			else
			{
				// Create a normal node for this symbol.
				symbolGraphicObject = new GameObject("GeneratedSymbolGraphic");

				// Single-row symbols each get their own graphic object at the sprite's position.
				animatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject(symbolGraphicObject, dimensions, machineConfiguration);				

				symbolGraphicObject.transform.position = symbol.sprite.transform.position;
				symbolGraphicObject.transform.parent = gameObject.transform;
			}

			if (animatedSymbol != null)
			{
				animatedSymbol.setResourceRequestString(machineConfiguration.MACHINE_TAG);

				// Assign this to be the main animator of this symbol.
				symbol.setAnimatedSymbol(animatedSymbol);
			}

			if (symbolGraphicObject != null)
			{
				// For example, with 3 result symbols and height 1, indices up to 5 are tagged as
				// result graphics, and index 6 gives 4 > 3, so it is tagged as a non-result
				// graphic.
				bool isResultSymbol = nextSymbolIndex - height - 1 <= symbolList.Count;
				if (isResultSymbol)
				{
					// Add the tall symbol to the resulting tall symbols.
					symbolGraphicObject.transform.tag = "tallResultSymbol";
					resultTallSymbols.Add(symbolGraphicObject);
				}
				else
				{
					// Add the tall symbol to the fake tall symbols.
					symbolGraphicObject.transform.tag = "tallSymbol";
					tallSymbols.Add(symbolGraphicObject);
				}
			}
		}
	}

	/// <summary>
	/// Called by a tall animated symbol when it splits; each active underlying symbol with a sprite
	/// animation gets its own 1x1 animated graphic, tagged so removeTallNonResult clears it.
	/// </summary>
	private void onAnimatedSymbolSplit(IAnimatedSymbol animatedSymbolCompleted)
	{
		foreach (Symbol symbol in animatedSymbolCompleted.underlyingSymbols)
		{
			OddsData.SYMBOLS symbolEnum = (OddsData.SYMBOLS)symbol.symbolIndex;

			bool hasAnimation = machineConfiguration.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation((OddsData.SYMBOLS)symbol.symbolIndex);

			if (symbol.gameObject.activeSelf)
			{
				if (hasAnimation)
				{
					// Re-initialize this symbol and set it to have an animation only for a single-sized symbol.
					symbol.Reset();

					GameObject symbolObject = new GameObject("GeneratedSymbolGraphic");

					SymbolDimensions symbolDimensions = new SymbolDimensions(symbolEnum.ToString(), 1, 1, symbolEnum);
					IAnimatedSymbol splitAnimatedSymbol = AnimatedSymbolFactory.addAnimatedSymbolToObject(symbolObject, symbolDimensions, machineConfiguration);
					splitAnimatedSymbol.setResourceRequestString(machineConfiguration.MACHINE_TAG);

					symbolObject.transform.position = symbol.sprite.transform.position;
					symbolObject.transform.parent = gameObject.transform;

					if (splitAnimatedSymbol != null)
					{
						// Assign this to be the main animator of the new single symbol.
						symbol.setAnimatedSymbol(splitAnimatedSymbol);
					}

					// Add the tall symbol to the fake tall symbols.
					symbolObject.transform.tag = "tallSymbol";
					tallSymbols.Add(symbolObject);
				}
			}
		}
	}

	//called when the reel is on the top of the collection
	public void removeResultTallSymbol()
	{
		List<GameObject> updatedTallResultSymbolList = new List<GameObject>();
		foreach (GameObject tallSymbol in resultTallSymbols)
		{
			// A graphic is destroyed once it lies a full result window below zero; for example,
			// with spacing 2 and 3 symbols, that means y below -6.
			if (tallSymbol.transform.position.y + yDistanceBetweenSymbols * symbolList.Count < 0)
			{

				Destroy(tallSymbol);
			}
			else
			{
				updatedTallResultSymbolList.Add(tallSymbol);
			}
		}
		// The list is rebuilt rather than edited, because destroyed entries cannot be removed
		// while it is being iterated.
		resultTallSymbols = updatedTallResultSymbolList;
	}

	//called when the we target to a result
	public void removeTallNonResult()
	{
		foreach (GameObject tallSymbol in tallSymbols)
			Destroy(tallSymbol);
		tallSymbols.Clear();
	}

	public void resetStrip()
	{
		// This includes the reel's own transform. Symbols still in symbolsAboveStrip, tall
		// graphics, and symbols tagged resultSymbol are kept; other symbols go back to the pool.
		Transform[] allTransforms = gameObject.GetComponentsInChildren<Transform>();

		foreach (Transform transform in allTransforms)
		{
			// Do not destroy result symbols.
			Symbol resultSymbol = symbolsAboveStrip.Find(symbol => symbol.gameObject.transform == transform);
			if (resultSymbol != null)
				continue;

			bool isTallSymbol = transform.tag != null && transform.tag.Substring(0, 4) == "tall";

			//not destroying the result symbols
			if (!isTallSymbol)
			{
				Symbol symbol = (Symbol)transform.gameObject.GetComponent(typeof(Symbol));
				if (symbol != null)
				{
					if (symbol.tag != "resultSymbol")
					{
						// Destroy merged symbols.
						reelSymbolsPool.DestroySymbol(transform.gameObject);
					}
				}
			}
		}

		// After the strip is cleared the reel moves back to its start, and non-result tall
		// graphics are destroyed.
		stripList.Clear();

		transform.position = startingPosition;

		removeTallNonResult();
	}


	public void removeSymbolsBelowFinal()
	{
		Transform[] allTransforms = gameObject.GetComponentsInChildren<Transform>();

		foreach (Transform transform in allTransforms)
		{
			Symbol symbol = (Symbol)transform.gameObject.GetComponent(typeof(Symbol));
			if (symbol != null)
			{
				if (symbol.tag != "resultSymbol")
				{
					// Non-result symbols below y 0 or above the top result symbol are returned to
					// the pool.
					if (transform.position.y < 0 ||
						transform.position.y > symbolList[0].transform.position.y)
					{
						reelSymbolsPool.DestroySymbol(transform.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update()
	{ }
}
