namespace MelriRia.Bonuses
{
	public enum TreasureType
	{
		SCORE,
		AGAIN,
		END
	}
}
