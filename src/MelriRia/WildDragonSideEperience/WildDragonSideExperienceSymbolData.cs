/*
 * Stores the origItemIdentifier and origSymbolIdentifier given to the constructor, tagged as
 * WILD_DRAGON_EXPERIENCE.
 */
using UnityEngine;

namespace MelriRia
{
	public class WildDragonSideExperienceSymbolData : ISideExperienceSymbolData
    {

		public string origItemIdentifier;
		public int origSymbolIdentifier;
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned from outside.
        /// </summary>
        public Symbol symbol;
		public WildDragonSideExperienceSymbolData(string origItemIdentifier, int origSymbolIdentifier) {
			this.origItemIdentifier = origItemIdentifier;
			this.origSymbolIdentifier = origSymbolIdentifier;
		}

		public SideExperienceDataType type {
			get {
				return SideExperienceDataType.WILD_DRAGON_EXPERIENCE;
			}
		}

	}
}
