using UnityEngine;

namespace MelriRia.GUI {
	public class LegendSlotsLobbyLevelMarker : MonoBehaviour {
		public tk2dUIProgressBar _levelProgressBar;

		private int minLevel;
		private int maxLevel;

		public void SetRange(int minLevel, int maxLevel)
		{
			this.minLevel = minLevel;
			this.maxLevel = maxLevel;
		}

		public void SetLevel(int level)
		{
			_levelProgressBar.Value = (float)(level - minLevel) / (maxLevel - minLevel);
		}
	}
}
