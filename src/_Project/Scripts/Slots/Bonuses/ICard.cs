using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
	public interface ICard
	{
		EventHandler onCardTouch { get; set; }

		void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd);

		void Enable();

		void Disable();
	}
}
