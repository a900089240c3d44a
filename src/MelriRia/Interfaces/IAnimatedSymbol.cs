/*
 * Contract for a symbol that holds a list of underlying Symbol objects, takes a resource request
 * string, and returns an IEnumerator for each animation event, with an overload that also takes a
 * reel index; a settable callback receives the symbol itself.
 */
using System;
namespace MelriRia
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

	public interface IAnimatedSymbol
	{
		void addUnderlyingSymbol(Symbol symbol);

		List<Symbol> underlyingSymbols { get; }

		void setResourceRequestString(string resourceString);
		IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent);
        IEnumerator getAnimationForEvent(SymbolAnimationEvents animationEvent, int reelIndex);
        Action<IAnimatedSymbol> onAnimatedSymbolSplit { get; set; }


    }
}
