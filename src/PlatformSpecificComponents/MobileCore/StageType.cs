namespace MelriRia
{
	public enum StageType
	{
		Game,
		Lobby
	}
}
