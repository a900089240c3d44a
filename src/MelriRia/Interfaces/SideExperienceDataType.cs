namespace MelriRia
{
	// The names are the side experience types of the game server
	public enum SideExperienceDataType
	{
		PUZZLE_EXPERIENCE,
		WILD_DRAGON_EXPERIENCE,
		SYMBOL_SIDE_BAR_EXPERIENCE
	}
}
