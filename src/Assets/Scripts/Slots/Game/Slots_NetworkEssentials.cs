/*
 * Describes one result symbol: an item identifier string, an integer symbol identifier, and
 * side-experience entries appended after construction through AddSideExperienceData.
 */
using System.Collections.Generic;

namespace MelriRia {
	public class ResultSymbolData {
		public string itemIdentifier;
		public int symbolIdentifier;
        /// <summary>
        /// Starts empty, so AddSideExperienceData can append with no null check.
        /// </summary>
        public List<ISideExperienceSymbolData> sideExperiences = new List<ISideExperienceSymbolData>();

		private ResultSymbolData() {}

		public ResultSymbolData(string itemIdentifier, int symbolIdentifier) {
			this.itemIdentifier = itemIdentifier;
			this.symbolIdentifier = symbolIdentifier;
		}

        public void AddSideExperienceData(ISideExperienceSymbolData sideExperienceData)
        {
            sideExperiences.Add(sideExperienceData);
        }
	}
}
