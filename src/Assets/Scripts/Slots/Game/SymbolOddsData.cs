/// <summary>
/// Pairs a symbol type with a probability value and an item identifier, all given to the
/// constructor.
/// </summary>
public class SymbolOddsData
{
	public int probability;
	public OddsData.SYMBOLS symbolType;
	public string itemIdentifier;
	
	/** Constructor */
	public SymbolOddsData(OddsData.SYMBOLS symbolType, int probability, string itemIdentifier) {
		this.symbolType = symbolType; 
		this.probability = probability;
		this.itemIdentifier = itemIdentifier;
	}
}
