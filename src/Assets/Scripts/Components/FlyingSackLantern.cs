/*
 * Drives one tappable lantern from spawn to removal. Awake gives it a random size and hooks its
 * button; the owner then calls setPath and startMovement, and if the rise finishes the lantern
 * reports onOutOfScreen and destroys its GameObject. A press is only passed on through onPressed,
 * and the owner then picks startEndAnimation (coins fly to the balance) or startFadeAnimation (the
 * lantern dims away). Both of those kill the rise tween first, so its self-destroy never runs.
 * OnDestroy clears tweens and callbacks.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia
{
	public class FlyingSackLantern : MonoBehaviour
	{
		public ParticleSystem exitParticle;
		public ParticleSystem fire;
		public GameObject lantern;
		public tk2dUIItem button;

		public System.Action<FlyingSackLantern> onOutOfScreen;
		public System.Action<FlyingSackLantern> onPressed;

		public GameObject scoreObject;
		private ITextComponent scoreText;

		private Vector3 startPos;
		private Vector3 endPos;

		private SpriteRenderer sprite;

		/// <summary>
		/// The setter always resets RGB to white, so only alpha survives. The Go tweens in
		/// startFadeAnimation animate this property by its name "opacity".
		/// </summary>
		public float opacity
		{
			get { return sprite.color.a; }
			set { sprite.color = new Color(1f, 1f, 1f, value); }
		}

		public void Awake()
		{
			sprite = lantern.GetComponent<SpriteRenderer>();
			scoreText = (ITextComponent)scoreObject.GetComponent(typeof(ITextComponent));
			scoreObject.SetActive(false);
			
			button.OnClick += OnPressed;

			// The scale is between 0.5 and 1.25. The particle start sizes are multiplied by the
			// same factor, so at 0.5 the smoke and flame are half size and stay in proportion to
			// the sprite.
			float scale = Random.Range(0.5f,1.25f);
			lantern.transform.localScale = new Vector3(scale,scale,1f);
			exitParticle.startSize *= scale;
			fire.startSize *= scale;
		}

		private void OnPressed()
		{
			onPressed(this);
		}

		public void setPath(Vector3 startPosition, Vector3 endPosition)
		{
			// The lantern's current z is kept, so the two points only supply x and y and the depth
			// order of the sprites is unchanged.
			startPos = new Vector3(startPosition.x, startPosition.y, lantern.transform.localPosition.z);
			endPos = new Vector3(endPosition.x, endPosition.y, lantern.transform.localPosition.z);
			lantern.transform.localPosition = startPos;
		}

		public void startMovement(float duration)
		{
			var easePosition = new GoTweenConfig().setEaseType(GoEaseType.SineIn);
			// The tween reads the current position when it starts, so it rises from startPos only
			// if setPath ran first.
			var positionTween = new PositionTweenProperty(endPos, relativeToExistingValue: false, shouldLookupCurrentValueWhenStarts: true);
			easePosition.addTweenProperty(positionTween);
			// Completion means the lantern reached endPos unpressed. It reports, then removes the
			// whole GameObject, which triggers OnDestroy.
			var tween = new GoTween(lantern.transform, duration, easePosition, (t) =>
			{
				onOutOfScreen(this);
				Object.DestroyImmediate(gameObject);
			});
			Go.addTween(tween);
		}

		public void startEndAnimation(float duration, Vector3 balanceDestination, GameObject coinPrefab, long score)
		{
			fire.Stop();
			Go.killAllTweensWithTarget(lantern.transform);
			// For a duration of 1 the shrink lasts 0.5 + 0.05–0.1, so 0.55–0.6 s. BackOut
			// overshoots slightly before reaching zero.
			var tween = lantern.transform.scaleTo(duration/2f + duration * Random.Range(0.05f, 0.1f), 0f);
			tween.easeType = GoEaseType.BackOut;
			// After the shrink, 7 coins are fired 0.1 s apart, each flying 0.5 s to the balance
			// point at the lantern's z. onOutOfScreen is raised right away, without waiting for
			// the coins. The coroutine runs on this component, so destroying it stops any coins
			// not yet spawned.
			tween.setOnCompleteHandler((t)=>{ StartCoroutine(shootingRoutine(lantern.transform.position,new Vector3(balanceDestination.x,balanceDestination.y,lantern.transform.position.z),0.5f,0.1f,7,coinPrefab)); onOutOfScreen(this); });

			scoreText.text = string.Format("+{0}",Tools.getNumericFormatString(score));
			scoreObject.transform.position = lantern.transform.position;
			scoreObject.SetActive(true);

			// The score label rises 75 units over the full duration.
			scoreObject.transform.localPositionTo(duration,scoreObject.transform.localPosition + new Vector3(0f,75f,0f));
			exitParticle.Play();
		}

		public void startFadeAnimation(long score)
		{
			fire.Stop();
			Go.killAllTweensWithTarget(lantern.transform);
			scoreText.text = string.Format("{0}",Tools.getNumericFormatString(score));
			scoreObject.transform.position = new Vector3(lantern.transform.position.x,lantern.transform.position.y,scoreObject.transform.position.z);
			scoreObject.SetActive(true);

			//fade lantern
			var easeFadeIn = new GoTweenConfig().floatProp("opacity",0.4f);
			// The chain runs: dim to 0.4 over 0.5 s, hold 1 s, then fade to 0 over 2 s, for 3.5 s
			// in all. The lantern is not destroyed by this chain.
			var dimTween = new GoTween(this, 0.5f, easeFadeIn, (t)=>{ });

			var chain = new GoTweenChain ();
			chain.append (dimTween);

			chain.appendDelay (1.0f);

			var easeFadeOut = new GoTweenConfig().floatProp("opacity",0f);
			var fadeOutTween = new GoTween(this, 2.0f, easeFadeOut, (t)=>{ return; }); // fade out

			chain.append(fadeOutTween);
			// When the fade-out begins, the score label shrinks to zero over the same 2 s.
			fadeOutTween.setOnBeginHandler ((tween) => { Go.addTween(scoreObject.transform.scaleTo(2f,new Vector3(0f,0f,1f))); });


			chain.play ();
		}

		private IEnumerator shootingRoutine(Vector3 from, Vector3 to, float durationPerCoin, float delayPerCoin, int numberOfCoins, GameObject coinPrefab)
		{
			for (int i=0; i < numberOfCoins; ++i)
			{
				var coin = GameObject.Instantiate(coinPrefab);
				
				// The coin is offset by -0.001 on z to separate it in depth from the lantern.
				coin.transform.position = from + new Vector3(0, 0, -0.001f);
				
				var tween = coin.transform.positionTo(durationPerCoin, to);
				tween.setOnCompleteHandler((a)=> {
					SoundManager.sharedManager().playEffect("Sounds/coin_hit_balance_tune");
					// The handler receives the tween, and its target is this coin's transform, so
					// each handler destroys exactly its own coin.
					var transform = (Transform) ((GoTween) a).target;
					var obj = transform.gameObject;
					GameObject.DestroyImmediate(obj);
				});
				Go.addTween(tween);
				yield return new WaitForSeconds(delayPerCoin);
			}
		}

		private void OnDestroy()
		{
			// Kills the tweens on the root transform and on this component, which are the opacity
			// tweens, so none run after destruction.
			Go.killAllTweensWithTarget(transform);
			Go.killAllTweensWithTarget(this);

			onOutOfScreen = null;
			onPressed = null;
		}
	}
}
