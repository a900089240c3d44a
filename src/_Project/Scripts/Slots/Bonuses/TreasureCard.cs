using System;
using UnityEngine;

namespace MelriRia.Bonuses
{
	public class TreasureCard : AbstractCard
	{
		public tk2dUIItem cardButton;
		public SpriteRenderer spriteRenderer;
		public Sprite startSprite;

		void Start()
		{
			cardButton.OnClick += OnCardClick;
			Reset();
		}

		public override void OnCardClick()
		{
			onCardTouch(this, null);
		}

		public override void Display(TreasureData treasureData, Sprite sprite, Action onAnimationEnd)
		{
			wasRevealed = true;
			flip(sprite, onAnimationEnd);
		}

		public override void displayReset(Action onAnimationEnd)
		{
			wasRevealed = false;
			flip(startSprite, onAnimationEnd);
		}

		// The chest closes, shows the given sprite and opens again.
		void flip(Sprite sprite, Action onAnimationEnd)
		{
			GoTween closeTween = transform.scaleTo(0.25f, new Vector3(0, 1, 1));
			closeTween.setOnCompleteHandler(tween => spriteRenderer.sprite = sprite);
			GoTweenChain chain = new GoTweenChain();
			chain.append(closeTween);
			chain.append(transform.scaleTo(0.25f, new Vector3(1, 1, 1)));
			chain.setOnCompleteHandler(tween => onAnimationEnd());
			chain.play();
		}

		public override void Disable()
		{
			cardButton.enabled = false;
		}

		public override void Enable()
		{
			if (!wasRevealed)
			{
				cardButton.enabled = true;
			}
		}

		public override void Reset()
		{
			spriteRenderer.sprite = startSprite;
			wasRevealed = false;
			cardButton.enabled = true;
		}
	}
}
