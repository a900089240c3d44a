namespace MelriRia
{
	public interface ISideExperienceOnReel
	{
		void HandleResultSymbol(Symbol symbol, ResultSymbolData symbolData);
		void Reset();
	}
}
