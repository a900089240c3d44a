namespace MelriRia
{
	public enum LineQuantity
	{
		ONE = 1,
		FIVE = 5,
		TWENTY_FIVE = 25
	}
}
