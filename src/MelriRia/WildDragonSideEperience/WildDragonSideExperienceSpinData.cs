/*
 * Tags a spin with the wild dragon type; it holds no data beyond that type.
 */
namespace MelriRia
{
	public class WildDragonSideExperienceSpinData : ISideExperienceSymbolData
	{


		public WildDragonSideExperienceSpinData() {}

		public SideExperienceDataType type {
			get {
				return SideExperienceDataType.WILD_DRAGON_EXPERIENCE;
			}
		}
	}
}
