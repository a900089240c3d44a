/*
 * Result of a wild dragon side experience that records only whether it completed, set at
 * construction and tagged with the wild dragon type.
 */
using UnityEngine;

namespace MelriRia
{
    public class WildDragonSideExperienceResultData : ISideExperienceResultData
    {
        public bool ExperienceCompleted { get; private set; }

        public WildDragonSideExperienceResultData(bool experienceCompleted)
        {
            ExperienceCompleted = experienceCompleted;
        }

        
        public SideExperienceDataType type
        {
            get
            {
                return SideExperienceDataType.WILD_DRAGON_EXPERIENCE;
            }
        }

    }
}
