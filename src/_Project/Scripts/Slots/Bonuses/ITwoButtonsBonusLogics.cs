using System;

namespace MelriRia.Bonuses
{
	public interface ITwoButtonsBonusLogics
	{
		void setup(int score, tk2dUIItem leftButton, tk2dUIItem rightButton, Action onClose);

		void startBonus();
	}
}
