using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// A symbol on a reel: its sprite, its type and the dimensions it takes on the reel.
	/// </summary>
	public class Symbol : MonoBehaviour
	{
		public tk2dSprite sprite;

		public int symbolIndex;

		public SymbolDimensions dimensions;

		/// <summary>
		/// Height and width the symbol is displayed with (more than 1 when it is part of a tall or merged symbol).
		/// </summary>
		public int height = 1;

		public int width = 1;

		/// <summary>
		/// The sprite that shows this symbol when it is part of a tall symbol.
		/// </summary>
		public tk2dSprite graphicsNode;

		public IAnimatedSymbol animatedSymbol;

		/// <summary>
		/// Shows the symbol of the input type with one of its sprite names.
		/// </summary>
		public void setSymbol(int index, List<string> spriteNames, HeightConfiguration heightConfiguration)
		{
			symbolIndex = index;
			dimensions = heightConfiguration.getSymbolDimensionByItemId(heightConfiguration.getDefaultIdentifierForType((OddsData.SYMBOLS)index));
			sprite.SetSprite(spriteNames[Random.Range(0, spriteNames.Count)]);
		}

		public void setSymbol(SymbolDimensions symbolDimensions)
		{
			dimensions = symbolDimensions;
		}

		public void setAnimatedSymbol(IAnimatedSymbol symbolAnimation)
		{
			animatedSymbol = symbolAnimation;
			symbolAnimation.addUnderlyingSymbol(this);
		}

		/// <summary>
		/// Shows the symbol's own sprite again, as a single symbol.
		/// </summary>
		public void Reset()
		{
			sprite.gameObject.SetActive(true);
			graphicsNode = null;
			animatedSymbol = null;
			height = 1;
			width = 1;
		}

		/// <summary>
		/// The animation the symbol plays for the input event, or null if it has none.
		/// </summary>
		public IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex)
		{
			return animatedSymbol == null ? null : animatedSymbol.getAnimationForEvent(animationEvent, reelIndex);
		}

		public Vector3 getSymbolBounds()
		{
			return sprite.GetUntrimmedBounds().size;
		}

		public Vector3 getSymbolPosition()
		{
			return sprite.transform.position;
		}

		/// <summary>
		/// A random symbol, weighted by its odds, that may be placed on the input reel and is not taller than the input height.
		/// </summary>
		public static SymbolDimensions getRandomSymbolWithMaxHeight(int reel, int maxHeight, HeightConfiguration heightConfiguration)
		{
			List<SymbolDimensions> symbols = heightConfiguration.getFullSymbolDimensionList().FindAll(delegate(SymbolDimensions symbol)
			{
				return symbol.height <= maxHeight && (!symbol.isLimitedToSpecificReels || symbol.specificReelsList.Contains(reel));
			});
			int totalOdds = 0;
			foreach (SymbolDimensions symbol in symbols)
			{
				totalOdds += symbol.odds;
			}
			int randomOdd = Random.Range(0, totalOdds);
			foreach (SymbolDimensions symbol in symbols)
			{
				randomOdd -= symbol.odds;
				if (randomOdd < 0)
				{
					return symbol;
				}
			}
			return symbols[0];
		}
	}
}
