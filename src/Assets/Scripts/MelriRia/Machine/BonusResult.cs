/// <summary>
/// Holds a bonus win amount together with a bonus score and a bonus multiplier.
/// </summary>
public class BonusResult
{
    public long bonusWin;
    public int bonusScore;
    public int bonusMultiplier;
}
