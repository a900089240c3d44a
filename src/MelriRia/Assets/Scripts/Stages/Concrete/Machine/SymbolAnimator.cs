using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The effects of the sticky wild symbols that stay on the reels during free spins.
	/// </summary>
	public static class SymbolAnimator
	{
		private const float STICKY_WILD_SPIN_DURATION = 0.5f;

		/// <summary>
		/// Turns the symbol once around.
		/// </summary>
		public static void StickyWildSpinEffect(GameObject symbol)
		{
			// A full turn about y in 0.5 s, ending at the starting facing.
			symbol.transform.localEulerAnglesTo(STICKY_WILD_SPIN_DURATION, new Vector3(0f, 360f, 0f), true);
		}

		/// <summary>
		/// Puts the light effect (prefab "StickyWildEffect") on the symbol.
		/// </summary>
		public static void AddStickyWildLightEffect(GameObject symbol, string resourceRequestTag)
		{
			GameObject lightEffect = Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("StickyWildEffect", resourceRequestTag));
			// The effect sits 0.1 lower in z than the symbol. The position is set before
			// parenting; because Unity keeps the world position when the parent changes, the
			// effect stays there and then moves with the symbol.
			lightEffect.transform.position = symbol.transform.position + new Vector3(0f, 0f, -0.1f);
			lightEffect.transform.parent = symbol.transform;
		}
	}
}
