/*
 * Runs a bonus screen in which a sack flies between random points in the camera view until the
 * close button is pressed, then flies the sack off screen, drops a coin along a spline to a target
 * point and shows the won amount. Callers pass the coin target, the amount and a close callback,
 * then call StartMoving. Awake caches the viewport edge points and the sack size that all
 * placement math uses. Hops chain themselves: each tween's completion starts the next hop until
 * startEndSequence sets hasSackProceededWithEnding. After that the exit, coin and win-text steps
 * run, and the screen closes four seconds later.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MelriRia
{
	[RequireComponent(typeof(Screen))]
	public class FlyingSackScreen : MonoBehaviour, IFlyingSackScreen{
		public const string FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG = "seen flying sack instructions";
		/// <summary>
		/// Number of random hops. Once reached, getNextPosition keeps returning the viewport
		/// centre, so the sack hovers there until the player closes.
		/// </summary>
		public const int k_MAXIMUM_SACK_MOVEMENTS = 10;
		public tk2dUIItem m_CloseButton;
		public tk2dTextMesh scoreText;
		public AudioClip m_WinSound;
		public GameObject m_SackObject;
		public GameObject m_CoinObject;
		public AudioClip backGroundSound;
		public AudioClip thrustSound;
		public AudioClip pressedSound;
		public AudioClip shakeSound;
		public AudioClip explosionSound;
		public GoDummyPath m_CoinPath;
		public ParticleSystem m_Particle;
		public SpriteRenderer m_DarkLayerSprite;
		public SpriteRenderer m_SackSprite;
		public GameObject m_instructionsScreen;
		AudioSource backGroundSoundSource;
		AudioSource thrustSoundSource;
		Vector3 coinDestination;
		Vector3 winAmountPosition;
		float timeExtension;
		System.Random random;
		/// <summary>
		/// Amount shown as "+amount" by showWin once the coin lands.
		/// </summary>
		long winningTab;
		int sackMovementCounter;
		Screen closingScreen;
		Vector3 rightScreenCorner;
		Vector3 leftScreenCorner;
		Vector3 topScreenCorner;
		Vector3 bottomScreenCorner;
		Vector3 sackMoveDirectionRight;
		float screenHeight;
		float screenWidth;
		float sackWidth;
		float sackHeight;
		GoTween sackMovementTween;
		Action closeCallback;
		bool hasSackProceededWithEnding;
		Animator sackAnimatorComponent;
		/// <summary>
		/// Starts false, so the sprite's initial facing counts as left for chooseNextDirection.
		/// </summary>
		bool isDirectionRight;
		GoSpline currentMovementCurve;

		void Awake(){
			SoundManager.sharedManager().stopSpinSound();		
			closingScreen = GetComponent<Screen>();
			scoreText.gameObject.SetActive (false);
			timeExtension = 1;
			winningTab = 0;
			hasSackProceededWithEnding = false;
			winningTab = 0;
			sackMovementCounter = 0;
			// These four "corners" are the midpoints of the left, right, top and bottom viewport
			// edges in world space.
			leftScreenCorner = Camera.main.ViewportToWorldPoint(new Vector3(0,0.5f,0));
			rightScreenCorner = Camera.main.ViewportToWorldPoint(new Vector3(1,0.5f,0));
			topScreenCorner = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,1,0));
			bottomScreenCorner = Camera.main.ViewportToWorldPoint(new Vector3(0.5f,0,0));
			// Bounds extents are half sizes, so doubling gives the full sprite width and height
			// used to start the sack just outside the view.
			sackHeight = (m_SackSprite.bounds.extents.y)*2;
			sackWidth = (m_SackSprite.bounds.extents.x)*2;
			random = new System.Random();
			m_CloseButton.OnClick += startEndSequence;
			sackAnimatorComponent = m_SackObject.GetComponent<Animator>();
			// Instructions stay visible on the first visit, when the key is only written; they are
			// hidden on later visits, when the key reads "yes".
			if(PlayerPreferencesWriter.HasKey(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG)){
				if(PlayerPreferencesWriter.GetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG) == "yes"){
					m_instructionsScreen.SetActive(false);
				}
			}else{
				PlayerPreferencesWriter.SetString(FLYING_SACK_HAS_SEEN_INSTRUCTIONS_TAG,"yes");
				PlayerPreferencesWriter.Save ();
			}
		}
		void startEndSequence(){
			// Clicks before the first hop tween exists, and repeated clicks after the ending
			// began, are ignored.
			if(!hasSackProceededWithEnding && sackMovementTween != null){
				m_instructionsScreen.SetActive(false);
				hasSackProceededWithEnding = true;
				sackMovementTween.clearTweenProperties ();
				Vector3 position = m_SackObject.gameObject.transform.position;
				StartCoroutine ("endSequence",position);
			}
		}
		IEnumerator endSequence(Vector3 position){
			SoundManager.sharedManager ().StopEffectLooped (backGroundSoundSource);
			SoundManager.sharedManager().playEffect(pressedSound);
			removeCoinFromFly ();
			endFlyMovement (1.5f);
			startCoinMovement (0.7f);
			// The four-second wait covers the 1.5 s sack exit and the coin flight before the
			// screen is closed.
			yield return new WaitForSeconds(4f);
			onClose ();
		}
		void removeCoinFromFly(){
			// Detaching keeps the coin's world position, so it stays in place while the sack flies
			// away.
			m_CoinObject.transform.parent = null;
		}
		void endFlyMovement(float duration){
			// The fade is set to 1.5 times the flight time, but the tween's completion stops the
			// loop when the flight ends; for 1.5 s the fade would be 2.25 s.
			SoundManager.sharedManager().FadeSource(thrustSoundSource,duration*1.5f,0);
			Vector3 sackEndPosition;
			// Targets a point one full screen width past the edge the sack faces, so it leaves the
			// view entirely.
			float horizontalScreenSize = (rightScreenCorner.x - leftScreenCorner.x);
			if(isDirectionRight){
				 sackEndPosition = new Vector3(rightScreenCorner.x + horizontalScreenSize,rightScreenCorner.y,m_SackObject.transform.position.z);
			}else{
				sackEndPosition = new Vector3(leftScreenCorner.x - horizontalScreenSize,leftScreenCorner.y,m_SackObject.transform.position.z);
			}
			GoTweenConfig positionChange = new GoTweenConfig();
			PositionTweenProperty firstTarget = new PositionTweenProperty(sackEndPosition,false);
			positionChange.addTweenProperty(firstTarget);
			positionChange.setEaseType(GoEaseType.Linear);
			GoTween anotherMove = new GoTween(m_SackObject.transform, duration, positionChange,(AbstractGoTween tween) => {
				SoundManager.sharedManager ().StopEffectLooped (thrustSoundSource);
			});
			Go.addTween(anotherMove);
		}
		void startCoinMovement(float duration){
			List<Vector3> coinMovementNodes = m_CoinPath.nodes;
			// The first node is the coin's position. The second node takes the coin's x but keeps
			// its own height, so the curve starts vertically. The last node is the destination.
			// The path needs at least two nodes.
			coinMovementNodes[0] = new Vector3(m_CoinObject.transform.position.x,m_CoinObject.transform.position.y,m_CoinObject.transform.position.z);
			coinMovementNodes[1] = new Vector3(coinMovementNodes[0].x,coinMovementNodes[1].y,m_CoinObject.transform.position.z);	
			coinMovementNodes[coinMovementNodes.Count-1] = new Vector3(coinDestination.x,coinDestination.y,m_CoinObject.transform.position.z);
			currentMovementCurve = new GoSpline(coinMovementNodes);
			currentMovementCurve.buildPath ();
			StartCoroutine (coinMovementGenerator(duration));
		}

		IEnumerator coinMovementGenerator(float coinMovementDuration){
			// Ceiling runs before the multiply, so 0.7 s gives 60 steps of about 0.0117 s each.
			// Each wait lasts at least one frame, so at low frame rates the flight takes longer.
			int numberOfSteps =(int)Math.Ceiling(coinMovementDuration) * 60;
			float timeInterval = coinMovementDuration/numberOfSteps;

			float pathFactor = 0f;
			float step = 1/(float)numberOfSteps;
			for(int i = 0;i < numberOfSteps;i++){
				yield return new WaitForSeconds(timeInterval);
				pathFactor += step;
				// Clamps float build-up after many additions of step so the path factor never
				// passes the spline end.
				if(pathFactor > 1){
					pathFactor = 1;
				}
				m_CoinObject.transform.position = currentMovementCurve.getPointOnPath(pathFactor);
			}
			// The win text appears where the coin finished.
			winAmountPosition = m_CoinObject.transform.position;
			m_CoinObject.SetActive(false);
			showWin(winningTab);
		}

		void Start () {
			
		}
		public void informAboutCoinTargetPosition(Vector3 targetPosition){
			coinDestination = new Vector3(targetPosition.x,targetPosition.y,m_SackObject.gameObject.transform.position.z);
		}
		public void StartMoving(){
			// Started by name so that the single start position can be passed as the coroutine
			// argument.
			StartCoroutine ("startMovementRoutine", getStartingPosition());
		}
		public void setOnClosedAction(Action action){
			closeCallback = action;
		}
		public void setInitialCoinAmount(long coinAmount, int totalBet){
			winningTab = coinAmount;
		}
		Vector3 getStartingPosition(){
			// The upper bound is exclusive, giving 1 to 4: one start just outside each edge,
			// offset by a full sack width or height.
			int StartingPositionOption = random.Next(1,5);
			Vector3 startingPosition = new Vector3(0,0,0);
			switch (StartingPositionOption) {
			case 1:
				startingPosition = new Vector3(leftScreenCorner.x-sackWidth, leftScreenCorner.y, transform.position.z);
				break;
			case 2:
				startingPosition = new Vector3(topScreenCorner.x, topScreenCorner.y + sackHeight, transform.position.z);
				break;
			case 3:
				startingPosition = new Vector3(rightScreenCorner.x + sackWidth, rightScreenCorner.y, transform.position.z);
				break; 
			case 4:
				startingPosition = new Vector3(bottomScreenCorner.x, bottomScreenCorner.y - sackHeight, transform.position.z);
				break;
			}
			return startingPosition;
		}
		/// <summary>
		/// Particles and wings start first. The background loop follows after 0.5 s, then the
		/// thrust loop and the first hop after another second.
		/// </summary>
		IEnumerator startMovementRoutine(Vector3 startingPosition){
			m_Particle.Play ();
			if (sackAnimatorComponent != null) {
				sackAnimatorComponent.SetTrigger("startWings");
			}
			yield return new WaitForSeconds(0.5f);
			backGroundSoundSource = SoundManager.sharedManager().PlayEffectLooped(backGroundSound);
			yield return new WaitForSeconds(1);
			thrustSoundSource = SoundManager.sharedManager().PlayEffectLooped(thrustSound);
			startMovement(startingPosition);
		}
		void startMovement(Vector3 startingPosition){
			m_SackObject.transform.position = startingPosition;
			StartCoroutine (moveToNextPosition ());
		}
		void chooseNextDirection (bool isNextMoveDirectionIsRight){
			// Flips facing by negating the current x scale over 0.2 s, only when the direction
			// changes; y and z scale are forced to 1.
			float initXscale = m_SackSprite.transform.localScale.x;
			if(isDirectionRight){
				if(!isNextMoveDirectionIsRight){
					m_SackSprite.transform.scaleTo(0.2f,new Vector3(initXscale*(-1),1,1));
					isDirectionRight = !isDirectionRight;
				}
			}else{
				if(isNextMoveDirectionIsRight){
					m_SackSprite.transform.scaleTo(0.2f,new Vector3(initXscale*(-1),1,1));
					isDirectionRight = !isDirectionRight;
				}
			}
		}
		/// <summary>
		/// Picks a target, faces the sack toward it, waits one frame, then tweens there over the
		/// timeExtension that getNextPosition just computed. The completion callback starts the
		/// next hop.
		/// </summary>
		IEnumerator moveToNextPosition(){
			if (!hasSackProceededWithEnding) {
				Vector3 newNextPositionCenter = getNextPosition ();
				bool isCenterRight = m_SackObject.transform.position.x < newNextPositionCenter.x;
				chooseNextDirection (isCenterRight);
				yield return new WaitForSeconds (0);
				GoTweenConfig config = new GoTweenConfig ();
				PositionTweenProperty firstTarget = new PositionTweenProperty (newNextPositionCenter, false);
				config.addTweenProperty (firstTarget);
				config.setEaseType (GoEaseType.CubicInOut);
				sackMovementTween = new GoTween(m_SackObject.transform, timeExtension, config, (AbstractGoTween tween) => {
					if (!hasSackProceededWithEnding) {
						StartCoroutine (moveToNextPosition ());
					}
				});
				Go.addTween (sackMovementTween);
			} else {
				// Reached only when the ending started before this call; it pauses the last hop
				// tween.
				sackMovementTween.pause ();
			}
		}
		Vector3 getNextPosition(){
			Vector3 centerPosition;
			float horizontalScreenSize = (rightScreenCorner.x - leftScreenCorner.x);
			float verticalScreenSize = (topScreenCorner.y - bottomScreenCorner.y);
			if (sackMovementCounter < k_MAXIMUM_SACK_MOVEMENTS) {
				float newNextPositionXPercent = 0;
				float newNextPositionYPercent = 0;
				// Targets stay between 10% and 90% of the viewport on each axis.
				newNextPositionXPercent = random.Next (100, 901) / 1000f;
				newNextPositionYPercent = random.Next (100, 901) / 1000f;
				centerPosition = Camera.main.ViewportToWorldPoint (new Vector3 (newNextPositionXPercent, newNextPositionYPercent, 0));
				float differenceX = Math.Abs (centerPosition.x - m_SackObject.transform.position.x);
				float differenceY = Math.Abs (centerPosition.y - m_SackObject.transform.position.y);
				// The larger axis sets the duration: a fraction of screen width times 5, or of
				// screen height times 3. Moving 0.4 of the width gives 2 s. Moving 0.1 gives 0.5
				// s, which is raised to 1.5 s.
				if (differenceX > differenceY) {
					timeExtension = (differenceX / horizontalScreenSize) * 5;
				} else {
					timeExtension = (differenceY / verticalScreenSize) * 3;
				}
				if (timeExtension < 1) {
					timeExtension = 1.5f;
				}
				sackMovementCounter++;
			} else {
				// After the cap, timeExtension keeps its last value.
				centerPosition = Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, 0f));
			}
			// Uses this object's depth so the sack stays on the screen's plane.
			centerPosition.z = transform.position.z;
			return centerPosition;
		}
		public void onClose() {
			SoundManager.sharedManager().playSpinSound(); 
			closingScreen.Close();
			if (closeCallback != null) {
				closeCallback ();
			}
		}
		void showWin(long amount){
			fadeOutDarkScreen (3);
			SoundManager.sharedManager().playEffect(m_WinSound);
			scoreText.transform.position = winAmountPosition;
			scoreText.gameObject.SetActive (true);
			scoreText.text = "+" + amount;
			GoTweenConfig winText = new GoTweenConfig ();
			winText.setEaseType (GoEaseType.ExpoInOut);
			// Moves the text 100 units upward relative to where it starts, over 3 s, then hides
			// it.
			PositionTweenProperty movementProperty = new PositionTweenProperty (new Vector3 (0, 100, 0), true,true);
			winText.addTweenProperty (movementProperty);
			winText.setEaseType (GoEaseType.QuadOut);
			GoTween goAway = new GoTween(scoreText.transform, 3, winText, (AbstractGoTween tween) => {
				scoreText.gameObject.SetActive (false);
			});
			Go.addTween (goAway);
		}
		private void fadeOutDarkScreen(float duration){
			GoTweenConfig fadeConfig = new GoTweenConfig(); 
			fadeConfig.setEaseType(GoEaseType.SineIn);
			// Keeps the layer's colour and only drives alpha to 0.
			ColorTweenProperty fadeToTransparent = new ColorTweenProperty("color", new Color(m_DarkLayerSprite.color.r,m_DarkLayerSprite.color.g,m_DarkLayerSprite.color.b,0));
			fadeConfig.addTweenProperty (fadeToTransparent);
			GoTween fadeTween = new GoTween (m_DarkLayerSprite,duration,fadeConfig);
			Go.addTween(fadeTween);
		}
	}
}
