using System.Collections.Generic;
using UnityEngine;

public class LineWinData
{
	public int winningLine;
	public List<Vector2> winningSymbols;
	public long winAmount;
	public OddsData.SYMBOLS symbolType;

	public LineWinData(int winningLine, List<Vector2> winningSymbols, long winAmount, OddsData.SYMBOLS symbolType)
	{
		this.winningLine = winningLine;
		this.winningSymbols = winningSymbols;
		this.winAmount = winAmount;
		this.symbolType = symbolType;
	}
}
