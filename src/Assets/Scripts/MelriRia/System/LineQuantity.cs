namespace MelriRia
{
	public enum LineQuantity
	{
		ONE = 1,
		TWENTY_FIVE = 25
	}
}
