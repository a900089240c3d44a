namespace MelriRia
{
	public interface ISideExperienceSymbolData
	{
		SideExperienceDataType type { get; }
	}
}
