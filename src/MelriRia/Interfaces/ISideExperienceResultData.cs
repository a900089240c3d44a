namespace MelriRia
{
	public interface ISideExperienceResultData
	{
		SideExperienceDataType type { get; }
	}
}
