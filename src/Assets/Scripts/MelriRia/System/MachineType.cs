namespace MelriRia
{
	public enum MachineType
	{
		VIDEO,
		CLASSIC,
		CASCADE,
		BLACK_JACK,
		NORMAL = VIDEO
	}
}
