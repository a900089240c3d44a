/*
 * Carries the payout of a finished puzzle, taken from getReward once all pieces are collected,
 * tagged as PUZZLE_EXPERIENCE.
 */
namespace MelriRia
{
	public class PuzzleSideExperienceResultData : ISideExperienceResultData
	{
		public long reward { get; private set; }

		public SideExperienceDataType type {
			get {
				return SideExperienceDataType.PUZZLE_EXPERIENCE;
			}
		}

		public PuzzleSideExperienceResultData (long reward)
		{
			this.reward = reward;
		}

	}
}
