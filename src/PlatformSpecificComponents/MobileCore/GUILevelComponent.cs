/*
 * Displays the level number and percentage progress toward the next level on a progress bar and a
 * label.
 */
using UnityEngine;

namespace MelriRia.GUI
{
	public class GUILevelComponent
	{
		public tk2dUIProgressBar scoreProgressBar;
		public ITextComponent levelLabel;
		public ITextComponent scoreLabel;
		
		public GUILevelComponent(tk2dUIProgressBar scoreProgressBar, ITextComponent levelLabel, ITextComponent scoreLabel)
		{
			this.scoreProgressBar = scoreProgressBar;
			this.levelLabel = levelLabel;
			this.scoreLabel = scoreLabel;
		}

		public void setScore(long score, int currentLevel)
		{
			scoreProgressBar.Value = (float) (score / LevelComponent.getLevelUpNeededScore(currentLevel));
			scoreProgressBar.useGUILayout = true;
			// Mathf.Min caps the label at 100 before the value is truncated to int. The bar value
			// set above has no cap.
			int progress = (int)Mathf.Min(100, (float) (score / LevelComponent.getLevelUpNeededScore(currentLevel) * 100d));
			scoreLabel.text = progress + "%";
		}

		public void setLevel(int level)
		{
			levelLabel.text = level.ToString();
		}
	}
}
