/*
 * Base component for jackpot win screens. Create loads the JackpotWinScreen prefab for a resource
 * tag, instantiates and parents it, then sets its tag and win amount and subscribes the caller's
 * callback. Subclasses call OnScreenClose to raise that callback.
 */
using System;
using UnityEngine;

/// <summary>
/// The AbstractJackpotWinScreen factory. The way to instantiate a JackpotWinScreen
/// </summary>
namespace MelriRia
{
	public abstract class AbstractJackpotWinScreen : MonoBehaviour
	{
		public long winAmount;
		public string resourceRequestTag;

		public static AbstractJackpotWinScreen Create (string resourceRequestTag, GameObject parent, long winAmount, Action onClose)
		{
			GameObject jackPotWinPrefab = ResourceManager.sharedManager.LoadPrefab ("JackpotWinScreen", resourceRequestTag);

			GameObject jackPotWin =  GameObject.Instantiate (jackPotWinPrefab);

			// The prefab must carry a subclass of this component, otherwise the assignments below
			// hit null.
			AbstractJackpotWinScreen jackpotWinScreen = jackPotWin.GetComponent <AbstractJackpotWinScreen>();

			jackPotWin.transform.parent = parent.transform;

			jackpotWinScreen.resourceRequestTag = resourceRequestTag;

			jackpotWinScreen.winAmount = winAmount;

			jackpotWinScreen.onClose += onClose;
			return jackpotWinScreen;
		}
		
		public event Action onClose;
		
		protected virtual void OnScreenClose ()
		{
			// The null check skips invoking the event when it has no subscribers.
			if (onClose != null) {
				onClose ();
			}
		}
	}
	
}
