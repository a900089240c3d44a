/*
 * A lazily created singleton that keeps a stack of open screens. Each pushed screen gets a deeper
 * z, and the stack is popped when a screen raises onClose. It also puts up a full-screen blocking
 * screen while the Chartboost SDK reports a pause, and removes it on resume.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	public class ScreenManager
	{
		private static ScreenManager _instance;

		private ScreenManager ()
		{
			// Subscribing in the private constructor means only the single instance listens to the
			// pause event.
			ChartboostSDK.Chartboost.onPause += gotChartboostPause;
		}
		
		~ScreenManager()
		{
			ChartboostSDK.Chartboost.onPause -= gotChartboostPause;
		}

		private Screen inputScreen;
		private readonly float screen_start_z = -10.0f;
		private readonly float screen_z_increment = -10.0f;
		private Stack screenStack = new Stack();

		public static ScreenManager sharedManager ()
		{
			if (_instance == null)
			{
				_instance = new ScreenManager ();
			}
			return _instance;
		}

		public void pushScreen (Screen screen)
		{
			screenStack.Push(screen);
			// Depth is -10 + -10 × count: the first screen gets z -20 and the second -30.
			float new_z = screen_start_z + screen_z_increment * screenStack.Count;
			screen.gameObject.transform.localPosition = new Vector3(screen.gameObject.transform.position.x,screen.gameObject.transform.position.y,new_z);
			// popScreen removes the top entry whichever screen closed, so screens are expected to
			// close in reverse push order.
			screen.onClose += popScreen;
		}
		
		public void blockInput()
		{
			// The null check keeps repeated pause events to a single blocker.
			if (inputScreen == null)
			{
				GameObject blockingScreen = (GameObject)Resources.Load("Prefabs/BlankScreen");
				GameObject obj = MonoBehaviour.Instantiate(blockingScreen);
				inputScreen = obj.GetComponent<Screen>();
			}
		}
		
		public void enableInput()
		{
			if (inputScreen != null)
			{
				inputScreen.Close();
				inputScreen = null;
			}
		}

		private void popScreen()
		{
			screenStack.Pop();
		}
		
		private void gotChartboostPause(bool pause)
		{
			LogManager.sharedManager.Log("got chartboost pause:" + pause);
			
			if (pause)
				{ blockInput(); }
			else
				{ enableInput(); }
		}
	}
}
