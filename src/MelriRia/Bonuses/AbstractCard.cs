/*
 * Base card behaviour that satisfies ICard with empty virtual hooks for subclasses to override,
 * and holds a touch handler, a sprite list and a revealed flag that only subclasses may set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia.Bonuses {
	public class AbstractCard : MonoBehaviour, ICard	{
		EventHandler _onPress;
		public EventHandler onCardTouch {
			get{ return _onPress; }
			set { _onPress = value; }
		}

		List<Sprite> _sprites;
		public List<Sprite> sprites {
			get { return _sprites; }
			set { _sprites = value; }
		}

		bool _wasRevealed = false;
		public bool wasRevealed {
			get{ return _wasRevealed; }
			protected set { _wasRevealed = value; }
		}
		
		public virtual void OnCardClick() {}

		public virtual void displayReset (Action onAnimationEnd)
		{}

		public virtual void Display (TreasureData treasureData, Sprite sprite, Action onAnimationEnd)
		{}

		public virtual void Disable ()
		{}

		public virtual void Enable ()
		{}
		
		public virtual void Reset ()
		{}
	}
}
