using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Calls the actions registered with a frame when the AfterEffectAnimation on the same object enters that frame.
	/// </summary>
	public class AEAnimationEventNotifier : MonoBehaviour
	{
		private Dictionary<int, Action> frameActions = new Dictionary<int, Action>();

		void Awake()
		{
			GetComponent<AfterEffectAnimation>().OnEnterFrame += onEnterFrame;
		}

		public void RegisterActionWithFrame(int frame, Action action)
		{
			Action actions;
			frameActions.TryGetValue(frame, out actions);
			frameActions[frame] = actions + action;
		}

		private void onEnterFrame(int frame)
		{
			Action actions;
			if (frameActions.TryGetValue(frame, out actions))
			{
				actions();
			}
		}
	}
}
