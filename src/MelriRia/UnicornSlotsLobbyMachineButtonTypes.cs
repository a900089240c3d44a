namespace MelriRia
{
	public enum UnicornSlotsLobbyMachineButtonTypes
	{
		MachineButton,
		MoreGames,
		ComingSoon
	}
}
