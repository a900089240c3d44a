namespace MelriRia.Bonuses
{
	public class TreasureData
	{
		public TreasureData(int winAmount, TreasureType type)
		{
			this.winAmount = winAmount;
			this.type = type;
		}

		public int winAmount { get; private set; }

		public TreasureType type { get; private set; }
	}
}
