/*
 * Picks a random bonus score within fixed bounds, always a multiple of the denomination given at
 * construction.
 */
using UnityEngine;

public class BonusScoreGenerator
{
	private int mLowestBonusDenomination=0;

	public static readonly int MAX_SCORE_MULTIPLYIER = 625;
	public static readonly int MIN_SCORE_MULTIPLYIER = 75;

	public BonusScoreGenerator(int LowestBonusDenomination)
	{
		mLowestBonusDenomination = LowestBonusDenomination;
	}

    public int GenerateBonusScore()
    {
        // Unity's integer Random.Range excludes its maximum. With denomination 10: ceil(7.5)=8 and
        // 625/10=62, giving 8..61, so scores 80..610.
        return Random.Range((int)Mathf.Ceil((float)MIN_SCORE_MULTIPLYIER / mLowestBonusDenomination), MAX_SCORE_MULTIPLYIER / mLowestBonusDenomination) * mLowestBonusDenomination;
    }
}
