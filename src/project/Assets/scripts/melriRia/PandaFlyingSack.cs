/*
 * Runs a lantern-picking bonus: lanterns rise across the screen until the player taps one, which
 * reveals the real win while the others fade out showing random amounts. Awake shows the
 * instructions only on the first visit, recorded in player preferences. The caller supplies the
 * win, bet and coin target, then calls StartMoving, which starts the looping background sound and
 * a coroutine that spawns lanterns. The first press sets isOver, which stops spawning. After that,
 * a lantern leaving the screen triggers a one-second wait that closes the screen and calls the
 * close handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]

	public class PandaFlyingSack : MonoBehaviour, IFlyingSackScreen
	{
		public const string FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG = "seen flying sack lantern instructions";

		public GameObject lanternPrefab;

		public ParticleSystem backgroundEmitter;
		
		public AudioClip endGameMusic;

		public AudioClip backgroundSound;

		private AudioSource _backgroundSoundSource;

		public GameObject instructions;

		public GameObject coinPrefab;
		
		private bool isOver;
		private int mBetValue;
		private Action closeHandler;
		private List<FlyingSackLantern> mLanterns = new List<FlyingSackLantern>();
		private long mWinAmount;
		private Vector3 mCoinTarget;
		private Vector3 mLastLanternXPosition = new Vector3(0,0,0);

		private Screen _screen;
		
		public static readonly int maxNumOfLanterns = 7;
		public static readonly float numberOfLanternsPerSecond = 1;
		
		// Use this for initialization
		void Awake ()
		{
			// The key's presence alone marks the instructions as seen; the stored value is never
			// read.
			if (PlayerPreferencesWriter.HasKey(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG))
			{
				instructions.SetActive(false);
			}
			else
			{
				PlayerPreferencesWriter.SetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG, "yes");
				PlayerPreferencesWriter.Save();

				instructions.SetActive(true);
			}
		}

		public void setOnClosedAction(Action action)
		{
			closeHandler = action;
		}

		public void setInitialCoinAmount(long winAmount, int totalBet)
		{
			mWinAmount = winAmount;
			mBetValue = totalBet;	
		}
		
		public void informAboutCoinTargetPosition(Vector3 targetPosition)
		{
			// Keeps the target's x and y but fixes z at -1 for the coins sent there.
			mCoinTarget = new Vector3(targetPosition.x, targetPosition.y, -1.0f);
		}
		
		public void StartMoving()
		{
			SoundManager.sharedManager().stopSpinSound();
			_backgroundSoundSource = SoundManager.sharedManager().PlayEffectLooped(backgroundSound);

			_screen = GetComponent<Screen>();

			StartCoroutine(EmittingCoroutine());
		}

		IEnumerator EmittingCoroutine()
		{
			while(!isOver)
			{
				// At most 7 lanterns are alive at once, and a lantern that leaves the screen frees
				// a slot for the next tick.
				if(mLanterns.Count < maxNumOfLanterns)
					InstantiateLantern();

				// One divided by one lantern per second gives a one-second wait between spawn
				// attempts.
				yield return new WaitForSeconds(1/numberOfLanternsPerSecond);
			}
		}

		private void InstantiateLantern()
		{
			//create lantern
			FlyingSackLantern fslantern = Instantiate (lanternPrefab).GetComponent<FlyingSackLantern>();
			//set parent
			fslantern.gameObject.transform.parent = this.transform;
			//set position
			fslantern.transform.localPosition = new Vector3(0,0,0);

			int halfXScreenWidth = 375;
			Vector3 fallPosition = new Vector3 (UnityEngine.Random.Range(-1*halfXScreenWidth, halfXScreenWidth), -450, 0);

			// Rerolls until the new x is at least 100 units from the previous lantern's. The first
			// lantern is compared with 0, so it lands outside -99 to 99.
			while(Mathf.Abs(mLastLanternXPosition.x - fallPosition.x) < 100)
			{
				fallPosition = new Vector3 (UnityEngine.Random.Range(-1*halfXScreenWidth, halfXScreenWidth), -450, 0);
			}
			mLastLanternXPosition = fallPosition;

			
			// The lantern climbs 880 units, from y = -450 to 430, and drifts sideways by -20 to 19
			// units.
			Vector3 flightVector = new Vector3 (UnityEngine.Random.Range(-20,20), 880, 0);
			//set path
			fslantern.setPath(fallPosition, fallPosition + flightVector);
			//set speed and start movement
			fslantern.startMovement(7.5f);
			//add to list
			mLanterns.Add (fslantern);
			//add listeners
			fslantern.onOutOfScreen += onLanternOut;
			fslantern.onPressed += onLanternPressed;
		}

		public void onLanternOut(FlyingSackLantern lantern)
		{
			mLanterns.Remove (lantern);
			// Once the game is over, a lantern leaving the screen starts the closing sequence.
			if (isOver)
				StartCoroutine(endCoroutine());
		}

		public void onLanternPressed(FlyingSackLantern pressedLantern)
		{
			// Only the first press counts; later presses return at once.
			if (isOver)
				return;

			isOver = true;
			instructions.SetActive(false);
			//play sound for pressing
			SoundManager.sharedManager().StopEffectLooped(_backgroundSoundSource);
			SoundManager.sharedManager().playEffect(endGameMusic);
			
			foreach(FlyingSackLantern lantern in mLanterns)
			{
				//if the lantern the user pressed
				if(lantern == pressedLantern)
				{
					//run blink animation
					lantern.startEndAnimation(2.0f, mCoinTarget, coinPrefab, mWinAmount);
				}
				else
				{
					//if the lantern is not the pressed one, chose random amount from max and min win to display
					long amount = UnityEngine.Random.Range(FlyingSackData.DEFAULT_FLYING_SACK_MIN_WIN, FlyingSackData.DEFAULT_FLYING_SACK_MAX_WIN) * mBetValue;
					lantern.startFadeAnimation(amount);
					//run fade animation
				}
			}
		}
		
		IEnumerator endCoroutine()
		{
			backgroundEmitter.Stop();
			
			yield return new WaitForSeconds(1);
			OnClose();
		}

		private void OnClose()
		{
			SoundManager.sharedManager().playSpinSound();

			_screen.Close();
			if (closeHandler != null)
				closeHandler();
		}
	}
}
