/*
 * Shows the loading text on its label and spins the loading bar sprite with a repeating Go tween
 * for about the timeout length. When the last spin ends, the onTimeout event is raised and then
 * the Screen on the same object is closed. stopLoading closes it at any time.
 */
using UnityEngine;
namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class LoadingScreen: MonoBehaviour
	{
		public static readonly float DEFAULT_TIMEOUT = 60;
		public static readonly string DEFAULT_LOADING_TEXT = "Loading...";
		public delegate void onTimeoutDelegate();
		public float timeout = DEFAULT_TIMEOUT;
		Screen myScreen;
		public GameObject loadingBarSprite;
		public tk2dTextMesh loadingLabel;
		public event onTimeoutDelegate onTimeout;
		string loadingText = DEFAULT_LOADING_TEXT;

		public string LoadingText {
			get {
				return loadingText;
			}
			set {
				loadingText = value;
				loadingLabel.text = loadingText;
			}
		}

		void Start () {
			myScreen = GetComponent<Screen> ();
			startRotating ();
			// Reapplies the stored text, default or set earlier, so the label shows it once the
			// component starts.
			LoadingText = loadingText;
		}

		void startRotating(){
			float timePerRotation = 1.5f;
			// With the default 60-second timeout, 60 / 1.5 gives 40 spins. The cast truncates, so
			// a 10-second timeout gives 6 spins lasting 9 seconds.
			int numberOfIterations = (int)(timeout / timePerRotation);
			GoTweenConfig gotWeenConfig = new GoTweenConfig();
			RotationTweenProperty rotationTweenProperty = new RotationTweenProperty(new Vector3(0,0,360), true,true);
			gotWeenConfig.loopType = GoLoopType.RestartFromBeginning;
			gotWeenConfig.setIterations (numberOfIterations);
			gotWeenConfig.addTweenProperty(rotationTweenProperty);
			GoTween goTween = new GoTween(loadingBarSprite.transform, timePerRotation, gotWeenConfig,(AbstractGoTween tween) => {
				onTimeoutReached();
			});
			Go.addTween(goTween);
		}

		void onTimeoutReached(){
			onTimeout ();
			stopLoading ();
		}

		public void stopLoading(){
			myScreen.Close ();
		}
	}
}
