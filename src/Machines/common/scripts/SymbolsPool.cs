using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Keeps instances of the Symbol prefab to hand out again instead of instantiating them on-the-fly.
	/// </summary>
	public class SymbolsPool : MonoBehaviour
	{
		private List<Symbol> freeSymbols = new List<Symbol>();

		/// <summary>
		/// Fills the pool with the input amount of symbols.
		/// </summary>
		public void Construct(string resourceRequestTag, int size)
		{
			for (int i = 0; i < size; ++i)
			{
				DestroySymbol(InstantiateSymbol(resourceRequestTag).gameObject);
			}
		}

		/// <summary>
		/// Gives an active symbol, taken from the pool or instantiated when the pool is empty.
		/// </summary>
		public Symbol InstantiateSymbol(string resourceRequestTag)
		{
			if (freeSymbols.Count == 0)
			{
				// A newly made symbol joins freeSymbols only when it is handed back through
				// DestroySymbol.
				GameObject symbolObject = Instantiate(ResourceManager.sharedManager.LoadPrefab("Symbol", resourceRequestTag));
				return symbolObject.GetComponent<Symbol>();
			}
			// Takes from the end so RemoveAt shifts nothing; the last symbol returned is the first
			// given out.
			Symbol symbol = freeSymbols[freeSymbols.Count - 1];
			freeSymbols.RemoveAt(freeSymbols.Count - 1);
			symbol.gameObject.SetActive(true);
			return symbol;
		}

		/// <summary>
		/// Sets the symbol inactive and keeps it in the pool.
		/// </summary>
		public void DestroySymbol(GameObject symbolObject)
		{
			symbolObject.SetActive(false);
			// The symbol stays under the pool when handed out again, because InstantiateSymbol
			// does not reparent it.
			symbolObject.transform.parent = transform;
			freeSymbols.Add(symbolObject.GetComponent<Symbol>());
		}
	}
}
