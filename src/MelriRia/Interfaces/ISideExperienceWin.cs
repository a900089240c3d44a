namespace MelriRia
{
	public enum SIDE_WIN_TYPE
	{
		PUZZLE_WIN,
		WILD_DRAGON_WIN,
		SYMBOL_SIDEBAR_WIN
	}

	public interface ISideExperienceWin : IWin
	{
		SIDE_WIN_TYPE getSideWinType();
	}
}
