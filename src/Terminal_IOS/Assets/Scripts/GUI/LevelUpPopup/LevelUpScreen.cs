/*
 * Shows a level-up popup. Construct writes the new level, starts a three-second tween that counts
 * the bonus text up from zero to the bonus amount, and shows or hides a new-max-bet line depending
 * on whether the level unlocks a bet. Start wires both buttons to onClose. A click while the tween
 * runs completes it at once. A later click stops and detaches the particle effect, then closes the
 * screen and runs the stored callback. Construct must run before any click, since onClose reads
 * the tween it creates.
 */
using UnityEngine;

namespace MelriRia
{
[RequireComponent(typeof(Screen))]
public class LevelUpScreen : AbstarctLevelUpScreen
{
	public tk2dUIItem screenButton;
	public tk2dUIItem closeButton;
	public tk2dTextMesh levelText;
	public tk2dTextMesh bonusText;
	public tk2dTextMesh betUnlockedText;
	public GameObject star;
	public GameObject particleEffect;

	private int _displayedLevel;
	private long _displayedBonusAmount;
	private bool _animationComplete = false;
	private GoTween tween;

	public int displayedLevelProp {
		get {
			return this._displayedLevel;
		}
		set {
			this._displayedLevel = value;
		}
	}

	//Added for tween library
	public long displayedBonusAmountProp {
		get {
			return this._displayedBonusAmount;
		}
		set {
			// The tween sets this property by name on each step, so the text follows the counted
			// value.
			this.bonusText.text = Tools.getNumericFormatString(value);
			this._displayedBonusAmount = value;
		}
	}

	void Start() {
		screen = this.GetComponent<Screen>();
		this.screenButton.OnClick += onClose;
		this.closeButton.OnClick += onClose;
	}
	
	void onClose() {
		if (!this._animationComplete) {
			this.tween.complete();
			return;
		}

		if (this.particleEffect != null) {
			this.particleEffect.GetComponent<ParticleSystem>().Stop();
			this.particleEffect.transform.parent = null;
		}

		screen.Close(
			delegate{
				onCloseCallback();
			}
		);
	}

	public override void Construct(int newLevel, long bonusAmount, OnClose onCloseCallback) {
		this.newLevel = newLevel;
		this.bonusAmount = bonusAmount;
		this.onCloseCallback = onCloseCallback;

		this._displayedBonusAmount = 0;
		this._displayedLevel = newLevel - 1;
		
		this.levelText.text = newLevel.ToString();
		
		DisplayWinAnimation();
		
		if (LevelComponent.hasBetUnlock(newLevel)) {
			this.betUnlockedText.GetComponent<Renderer>().enabled = true;
			this.betUnlockedText.text = string.Format("NEW MAX BET \n{0} PER LINE", Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel)));
		} else {
			this.betUnlockedText.GetComponent<Renderer>().enabled = false;
		}
	}

	void DisplayWinAnimation() {
		//Go is the tweening library
		GoTweenConfig tweenDesc = new GoTweenConfig();
		tweenDesc.setEaseType(GoEaseType.ExpoInOut);
		tweenDesc.addTweenProperty(new LongTweenProperty("displayedBonusAmountProp", this.bonusAmount, false));
		
		// This completion delegate is what lets onClose get past its skip branch.
		this.tween = new GoTween(this, 3f, tweenDesc, delegate(AbstractGoTween tween) {
			this._animationComplete = true;
		});
		Go.addTween(this.tween);
	}
}
}
