using System.Collections.Generic;

public class OddsData
{
	public enum SYMBOLS
	{
		NORMAL_1,
		NORMAL_2,
		NORMAL_3,
		NORMAL_4,
		NORMAL_5,
		NORMAL_6,
		NORMAL_7,
		NORMAL_8,
		SCATTER,
		BONUS,
		WILD,
		JACKPOT
	}

	public const int SYMBOLS_NUM = 12;

	public List<SymbolOddsData> odds = new List<SymbolOddsData>();

	public OddsData()
	{
	}

	public OddsData(OddsData other)
	{
		foreach (SymbolOddsData symbolOdds in other.odds)
		{
			odds.Add(new SymbolOddsData(symbolOdds.symbolType, symbolOdds.probability, symbolOdds.itemIdentifier));
		}
	}

	public OddsData Clone()
	{
		return new OddsData(this);
	}

	/** Sets the odd of the symbol's own item, whose identifier is the symbol's name */
	public void setOddForSymbol(SYMBOLS symbol, int odd)
	{
		setOddsForSymbol(symbol, symbol.ToString(), odd);
	}

	/** Sets the odd of an item standing for the symbol, e.g. an added tall symbol "item_01_4X3" */
	public void setOddsForSymbol(SYMBOLS symbol, string itemIdentifier, int odd)
	{
		SymbolOddsData symbolOdds = odds.Find(x => x.itemIdentifier == itemIdentifier);
		if (symbolOdds == null)
		{
			odds.Add(new SymbolOddsData(symbol, odd, itemIdentifier));
		}
		else
		{
			symbolOdds.probability = odd;
		}
	}
}
