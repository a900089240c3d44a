namespace MelriRia
{
	public enum eReel
	{
		All
	}
}
