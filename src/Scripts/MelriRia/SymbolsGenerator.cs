/*
 * Generates slot reel results by weighted random draws per column. The first generate fills a grid
 * with hidden rows above the visible ones, places multi-cell symbols, crops the hidden rows and
 * can stretch tall symbols through expandSymbols. The second generate fills only the null cells of
 * an existing result. Both draw through getSymbolByOddsData from a per-column clone of the odds,
 * zeroing scatter, bonus or jackpot weight once such a symbol counts for that column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriRia;

public class SymbolsGenerator
{
	public SymbolsGenerator ()
	{

	}

	public string[][] generate (int columns, int rows, List<OddsData> oddsList, HeightConfiguration heightConfiguration)
	{
		int maxSymbolHeight = heightConfiguration.getMaxSymbolHeight ();
		// Hidden rows let a tall symbol start above the visible area and spill into it; for
		// example, 3 visible rows with a maximum height of 2 give 5 rows, where indices 0 and 1
		// are hidden.
		int actualRows = rows + maxSymbolHeight;

		string[][] result = new string[columns][];

		for (int i = 0; i < columns; i++)
		{
			result [i] = new string[actualRows];

			for (int j = 0; j < actualRows; j++)
			{
				result [i] [j] = null;
			}
		}

		// oddsList needs at least one entry per column.
		for (int i = 0; i < columns; i++)
		{
			// We want to access our odds clone for symbol generation		
			OddsData oddsData = oddsList [i].Clone ();
			for (int j = 0; j < actualRows; j++)
			{
				// We need to check if our element is not null - occupied
				if (result [i] [j] == null)
				{
					SymbolOddsData generatedSymbol = getSymbolByOddsData (oddsData);
					string itemIdentifier = generatedSymbol.itemIdentifier;
					SymbolDimensions symbolDimensions = heightConfiguration.getSymbolDimensionByItemId (itemIdentifier);

					// Special symbols may appear only once per reel in the visible area
					if (maxSymbolHeight <= j)
					{
						// Only draws in visible rows (j at or past the hidden rows) zero these
						// weights, so rare symbols drawn in hidden rows don't block later ones.
						if (generatedSymbol.symbolType == OddsData.SYMBOLS.SCATTER)
						{
							oddsData.setOddForSymbol (OddsData.SYMBOLS.SCATTER, 0);
						}
						else if (generatedSymbol.symbolType == OddsData.SYMBOLS.BONUS)
						{
							oddsData.setOddForSymbol (OddsData.SYMBOLS.BONUS, 0);
						}
						else if (generatedSymbol.symbolType == OddsData.SYMBOLS.JACKPOT)
						{
							oddsData.setOddForSymbol (OddsData.SYMBOLS.JACKPOT, 0);
						}
					}

					result [i] [j] = itemIdentifier;

					// The footprint is stamped right and downward from (i, j), is clipped to the
					// grid and skips filled cells; a 2x2 symbol at (0,3) fills (0,3), (1,3), (0,4)
					// and (1,4).
					if (!heightConfiguration.useTallWilds && symbolDimensions != null)
					{
						for (int yDimension = 0; yDimension < symbolDimensions.height; yDimension++)
						{
							for (int xDimension = 0; xDimension < symbolDimensions.width; xDimension++)
							{
								int currentXIndex = xDimension + i;
								int currentYIndex = j + yDimension;
								if (currentXIndex < columns && currentYIndex < actualRows && result [currentXIndex] [currentYIndex] == null)
								{
									result [currentXIndex] [currentYIndex] = itemIdentifier;
								}
							}
						}
					}
				}
			}				
		}

		// Crop out the rest of the visible area
		string[][] cropped = new string[columns][];
		// The hidden rows are dropped; with a maximum height of 2, cropped[i][0] is result[i][2].
		for (int i = 0; i < columns; i++)
		{
			cropped [i] = new string[rows];
			for (int j = 0; j < rows; j++)
			{
				cropped [i] [j] = result [i] [j + maxSymbolHeight];
			}
		}
		if (heightConfiguration.useTallWilds)
		{
			cropped = expandSymbols(cropped, heightConfiguration);
		}

		return cropped;
	}

	public string[][] expandSymbols(string[][] generatedSymbols, MelriRia.HeightConfiguration heightConfiguration)
	{
		int columns = generatedSymbols.Length;
		int rows = generatedSymbols [0].Length;
		for (int i = 0; i < columns; i++)
		{
			// The column is changed in place from the bottom up. The bottom run of equal symbols
			// is skipped, and each symbol above it is then written into as many cells upward as
			// its height. For example, [A,W,C,D] with W of height 2 becomes [W,W,C,D]. Every
			// symbol reached must have dimensions here.
			int rowIndex = rows - 2;
			while (0 <= rowIndex && generatedSymbols[i][rowIndex] == generatedSymbols[i][rowIndex + 1])
		    {
			    rowIndex--;
		    }
			
			while (0 <= rowIndex)
			{
			    string currSymbol = generatedSymbols[i][rowIndex];
			    for (int j = heightConfiguration.getSymbolDimensionByItemId(currSymbol).height; 0 < j && 0 <= rowIndex; rowIndex--, j--)
			    {
			        generatedSymbols[i][rowIndex] = currSymbol;
			    }
			}
		}

		return generatedSymbols;
	}

	/// <summary>
	/// Non-null cells are kept. New cells get the enum name as identifier and its integer value,
	/// matching the cast of symbolIdentifier below.
	/// </summary>
	public ResultSymbolData[][] generate (ResultSymbolData[][] existingResult, List<OddsData> oddsList)
	{
		for (int i = 0; i < existingResult.Length; i++)
		{
			// We want to access our odds clone for symbol generation		
			OddsData oddsData = oddsList [i].Clone ();
			
			bool hasScatter = false;
			bool hasBonus = false;
			bool hasJackpot = false;

			for (int j = 0; j < existingResult[i].Length; j++)
			{

				// We need to check if our element is not null - occupied
				if (existingResult [i] [j] != null)
				{
					OddsData.SYMBOLS symbol = (OddsData.SYMBOLS)existingResult [i] [j].symbolIdentifier;
					
					switch (symbol)
					{
						case OddsData.SYMBOLS.SCATTER:
							hasScatter = true;
							break;
						case OddsData.SYMBOLS.BONUS:
							hasBonus = true;
							break;
						case OddsData.SYMBOLS.JACKPOT:
							hasJackpot = true;
							break;
						default:
							break;
					}
				}

			}

			if (hasScatter)
			{
				oddsData.setOddForSymbol (OddsData.SYMBOLS.SCATTER, 0);
			}
			
			if (hasBonus)
			{
				oddsData.setOddForSymbol (OddsData.SYMBOLS.BONUS, 0);
			}
			
			if (hasJackpot)
			{
				oddsData.setOddForSymbol (OddsData.SYMBOLS.JACKPOT, 0);
			}

			// This pass runs after the weights are adjusted, and symbols drawn here do not zero
			// any further weights.
			for (int j = 0; j < existingResult[i].Length; j++)
			{
				ResultSymbolData existingResultSymbol = existingResult [i] [j];

				if (existingResultSymbol != null)
				{
					continue;
				}

				SymbolOddsData generatedSymbol = getSymbolByOddsData (oddsData);

				existingResult [i] [j] = new ResultSymbolData (generatedSymbol.symbolType.ToString (), (int)generatedSymbol.symbolType);
			}
		}
		return existingResult;
	}


	/// <summary>
	/// Draws a symbol by cumulative weight: with weights 5, 3 and 2 the total is 10, and num 6
	/// passes cur 5 and stops at cur 8, returning the second entry. If no running sum exceeds num,
	/// as when all weights are zero, the first entry is returned.
	/// </summary>
	public SymbolOddsData getSymbolByOddsData (OddsData oddsData)
	{

		int totalWeight = 0;
		for (int j = 0; j < oddsData.odds.Count; j++)
		{
			totalWeight += oddsData.odds [j].probability;
		}

		//Get random number within total weight
		int num = UnityEngine.Random.Range (0, totalWeight);
		int cur = 0;

		//Get symbol corresponding to the generated random number
		for (int j = 0; j < oddsData.odds.Count; j++)
		{
			cur += oddsData.odds [j].probability;
			if (num < cur)
			{
				return oddsData.odds [j];
			}

		}

		return oddsData.odds[0];    //Return something to avoid the error

	}
}
