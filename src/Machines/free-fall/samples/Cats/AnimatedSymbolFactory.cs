using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Gives the symbols whose sprites have an animation (when the machine animates them on a win) their animated symbol.
	/// </summary>
	public static class AnimatedSymbolFactory
	{
		public static bool hasSymbolAnimation(SymbolDimensions dimensions, MachineSettings machineSettings)
		{
			return dimensions != null && machineSettings.SpecialEffects.symbolsSpriteAnimationOnWin && machineSettings.SYMBOL_SPRITES_DEFINITIONS.SymbolHasSpriteAnimation(dimensions.symbolIdentifier);
		}

		/// <summary>
		/// Adds the animated symbol to the object, or returns null if the symbol has no animation.
		/// </summary>
		public static IAnimatedSymbol addAnimatedSymbolToObject(GameObject symbolObject, SymbolDimensions dimensions, MachineSettings machineSettings)
		{
			if (!hasSymbolAnimation(dimensions, machineSettings))
			{
				return null;
			}
			AnimatedSymbol animatedSymbol = symbolObject.AddComponent<AnimatedSymbol>();
			animatedSymbol.dimensions = dimensions;
			return animatedSymbol;
		}
	}
}
