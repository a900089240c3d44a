/// <summary>
/// Shared game enums for big win tiers (from NONE up to ULTRA_WIN), balloon, giant balloon and
/// prize color kinds, director display behaviours, and whether a spin result is single or a
/// cascade.
/// </summary>
public enum BIG_WIN_TYPE
{
    NONE,
    BIG_WIN,
    MEGA_WIN,
    ULTRA_WIN
}

public enum BalloonColorType
{
    Blue,
    Green,
    Red,
    Opaque,
    Bonus
}

public enum DirectorDisplayBehaviour
{
    NORMAL,
    WAIT_FOR_LINE_DISPLAY,
    WAIT_FOR_LINE_DISPLAY_DELAY_LOSE,
    AUTO_SPIN_DISPLAY
}

public enum GiantBalloonColorType
{
    Opaque
}

public enum PrizeColorType
{
    Coin,
    Diamond,
    Lose
}

public enum SPIN_RESULT_TYPE
{
    SINGLE,
    CASCADE
}
