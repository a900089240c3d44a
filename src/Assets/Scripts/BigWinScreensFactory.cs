/*
 * Chooses the main prefab path for a big, mega or ultra win from the machine's win screen
 * definitions, then loads that prefab under the machine tag and instantiates it. It then
 * initialises the prefab's IBigWinScreen component with the win type, amount and tag, and parents
 * it under the given object.
 */
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// The big win screen factory. The way to instantiate the big win screens
	/// </summary>
	public class BigWinScreenFactory
	{
		 
		public static IBigWinScreen Create (MachineSettings machineSettings,
		                                    BIG_WIN_TYPE bigWinType,
		                                    float winAmount,
		                                    GameObject parent)
		{
			string machineTag = machineSettings.MACHINE_TAG;

			// The path stays empty for any other win type, so Create returns null without loading
			// anything.
			string prefabLocation = string.Empty;

			switch (bigWinType)
			{
			case BIG_WIN_TYPE.BIG_WIN:
				prefabLocation = machineSettings.WIN_SCREENS_DEFINITIONS.bigWinScreen.mainPrefab;
				break;
				
			case BIG_WIN_TYPE.MEGA_WIN:
				prefabLocation = machineSettings.WIN_SCREENS_DEFINITIONS.megaWinScreen.mainPrefab;
				break;
				
			case BIG_WIN_TYPE.ULTRA_WIN:
				prefabLocation = machineSettings.WIN_SCREENS_DEFINITIONS.ultraWinScreen.mainPrefab;
				break;
				
			default:
				break;
			
			}

			IBigWinScreen bigWinScreen = null;

			if (!string.IsNullOrEmpty (prefabLocation))
			{

				GameObject bigWinPrefab = ResourceManager.sharedManager.LoadPrefab (prefabLocation, machineTag);
				GameObject bigWin = UnityEngine.GameObject.Instantiate (bigWinPrefab);			

				// The prefab root needs an IBigWinScreen component for Construct to work.
				bigWinScreen = bigWin.GetComponent <IBigWinScreen> ();	
				bigWinScreen.Construct (bigWinType, winAmount, machineTag);
				// Parenting happens after Construct, so the screen is already set up when it joins
				// the parent's hierarchy.
				bigWin.transform.parent = parent.transform;
			}

			return bigWinScreen;
		}
	}
}
