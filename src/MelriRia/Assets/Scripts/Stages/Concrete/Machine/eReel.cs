namespace MelriRia
{
	public enum eReel
	{
		Reel_1,
		Reel_2,
		Reel_3,
		Reel_4,
		Reel_5,
		All
	}
}
