namespace MelriRia
{
	public enum SymbolAnimationEvents
	{
		ON_LINE_DISPLAY_WIN,
		ON_WINNING_LINE_DRAWING
	}
}
