/*
 * On start, loads the "bonus" prefab for machineTag, instantiates it, sets up its preset-score
 * bonus with instructions hidden, the same tag and the lowest denomination, then starts it with
 * the win amount.
 */
using UnityEngine;

namespace MelriRia
{
	public class BonusInstantingComponent : MonoBehaviour {

		public string machineTag;
		public int win;
		
		public int LOWEST_BONUS_DENOMINATION;

		// Use this for initialization
		void Start () {
		
			GameObject skeletonPrefab = ResourceManager.sharedManager.LoadPrefab ("bonus", machineTag);
			GameObject bonusPrefab = GameObject.Instantiate(skeletonPrefab);
		
			IPresetScoreBonus presetBonus = bonusPrefab.GetComponent<AbstractPresetScoreBonus>();
			
			presetBonus.ShouldShowInstructions = false;
			presetBonus.SetResourceRequestTag(machineTag);
			presetBonus.SetBonusDenominator(LOWEST_BONUS_DENOMINATION);
				
			// The completion callback is empty, so nothing follows when the bonus ends.
			presetBonus.StartBonus (win, delegate {
			});
	
		}
	
		// Update is called once per frame
		void Update () {
		
		}
	}

}
