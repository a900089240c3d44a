/// <summary>
/// Win categories, plus a contract that reports a win's category and its long amount.
/// </summary>
public enum WIN_TYPE
{
	LINE,
	BONUS,
	SCATTER,
	JACKPOT,
	BIG_WIN,
	LEVEL_UP,
	FLYING_SACK,
    SIDE_EXPERIENCE
}

public interface IWin
{
	WIN_TYPE getWinType();
	long getWinAmount ();
	
}
