using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Plays the sprite animation of a symbol (prefab "<item>_animation") over the symbols it covers.
	/// </summary>
	public class AnimatedSymbol : MonoBehaviour, IAnimatedSymbol
	{
		public SymbolDimensions dimensions;

		private List<Symbol> symbols = new List<Symbol>();

		private string resourceRequestString;

		public List<Symbol> underlyingSymbols
		{
			get { return symbols; }
		}

		public Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }

		public void addUnderlyingSymbol(Symbol symbol)
		{
			symbols.Add(symbol);
		}

		public void setResourceRequestString(string resourceString)
		{
			resourceRequestString = resourceString;
		}

		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent)
		{
			// Same as playing for reel 0.
			return getAnimationForEvent(animationEvent, 0);
		}

		/// <summary>
		/// Plays the animation once; a tall symbol then splits back into its single symbols.
		/// </summary>
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex)
		{
			// setResourceRequestString must have been called first; the prefab is
			// "<itemIdentifier>_animation".
			GameObject animation = Instantiate(ResourceManager.sharedManager.LoadPrefab(dimensions.itemIdentifier + "_animation", resourceRequestString));
			animation.transform.parent = transform;
			animation.transform.localPosition = Vector3.zero;
			tk2dSpriteAnimator animator = animation.GetComponent<tk2dSpriteAnimator>();
			bool isPlaying = true;
			// The completion callback clears the flag. The loop below waits one frame at a time
			// until then.
			animator.AnimationCompleted = delegate { isPlaying = false; };
			animator.Play();
			while (isPlaying)
			{
				yield return null;
			}
			Destroy(animation);
			// The animation object is already destroyed here. The split happens only for a symbol
			// covering more than one cell and only when a listener is set.
			if (symbols.Count > 1 && onAnimatedSymbolSplit != null)
			{
				onAnimatedSymbolSplit(this);
			}
		}
	}
}
