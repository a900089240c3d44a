/*
 * Defers opening a screen until Launch is called. Launch loads the named prefab through the shared
 * resource manager, instantiates it, passes its Screen component to the setup callback, and then
 * forwards the screen's close event to the caller's callback.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class ScreenLauncher
	{
		public bool wasLaunched{ get; private set; }

		string prefabName;
		string resourceRequestTag;
		Action<Screen> setupAction;

		public ScreenLauncher(string prefabName, string resourceRequestTag, Action<Screen> setupAction)
		{
			wasLaunched = false;
			this.prefabName = prefabName;
			this.resourceRequestTag = resourceRequestTag;
			this.setupAction = setupAction;
		}

		public void Launch(Action onClose)
		{
			// This is set before loading, so wasLaunched is true even if loading or setup throws.
			this.wasLaunched = true;

			// We have to load this prefab ourselves as screens must be placed in one canvas.
			GameObject screenPrefab = ResourceManager.sharedManager.LoadPrefab(prefabName, resourceRequestTag);
			
			GameObject screenGameObject = GameObject.Instantiate(screenPrefab);
			Screen screen = screenGameObject.GetComponent<Screen>();
			
			setupAction.Invoke(screen);
			
			screen.onClose += () => onClose.Invoke();
		}
	}
}
