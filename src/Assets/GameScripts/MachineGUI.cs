/*
 * Acts as the view layer of the reel machine screen. It wires tk2d buttons and the spin and
 * collect controls to C# events that a controller subscribes to. It also exposes setters that push
 * bet, win, balance, score, level, jackpot and free-spin values into labels and helper components.
 * setMachineSettings must run before setFreeSpins, because it chooses the free-spins container.
 * setButtonsToInSpinState records whether a spin is running, and setCollectState reads that record
 * to keep the collect button disabled mid-spin. Handlers raise their events without null checks,
 * so each event needs a subscriber before its button is pressed.
 */
using System;
using System.Collections;
using UnityEngine;
using MelriRia;
using MelriRia.GUI;

public class MachineGUI : MonoBehaviour {

    //delegates
    public delegate void infoPressed();
    public delegate void spinPressed();
    public delegate void collectPressed();
    public delegate void moreGamesPressed();
    public delegate void openStorePressed();
    public delegate void settingsPressed();
    public delegate void betUpPressed();
    public delegate void betDownPressed();
    public delegate void maxBetPressed();

    public event betUpPressed onBetUpPressed;
    public event betDownPressed onBetDownPressed;
    public event maxBetPressed onMaxBetPressed;
    public event spinPressed onSpinPressed;
    /// <summary>
    /// The collect and info events reuse the spinPressed delegate type, which has the same empty
    /// signature.
    /// </summary>
    public event spinPressed onCollectPressed;
    public event spinPressed onInfoPressed;
    public event moreGamesPressed onMoreGamesPressed;
    public event moreGamesPressed onOpenStorePressed;
    public event settingsPressed onSettingsPressed;

    // scene objects
    public SpinButton spinButton;
    public tk2dUIItem reelsSpinButton;
    public tk2dUIItem moreGamesButton;
    public tk2dUIItem openStoreButton;
    public tk2dUIItem settingsButton;
    public tk2dUIItem menuButton;
    public CollectButton collectButton;
    public tk2dTextMesh winLabel;
    public tk2dTextMesh balanceLabel;
    public GameObject freeSpinsContainer;
    public GameObject SparkelsOnFreeSpinsContainer;
    public tk2dTextMesh freeSpinsAmount;
    public tk2dTextMesh levelLabel;
    public tk2dTextMesh scoreLabel;
    public GameObject jackpotBar;
    public tk2dTextMesh jackpotLabel;
    public tk2dTextMesh betLabel;
    public tk2dTextMesh totalBetLabel;
    public tk2dUIItem betUpButton;
    public tk2dUIItem betDownButton;
    public tk2dUIItem maxBetButton;
    public tk2dUIItem FBButton;
    public GameObject SparkelsOnBetUpObject;
    public tk2dUIProgressBar scoreProgressBar;
    public GameObject backgroundImage;
    public GameObject symbolsCollection;

    /// <summary>
    /// True until the first spin press, which clears it after asking the spin button to update its
    /// text positions once.
    /// </summary>
    private bool noSpin = true;
    /// <summary>
    /// Last value passed to setButtonsToInSpinState; while true, setCollectState leaves the collect
    /// button's enabled state alone.
    /// </summary>
    private bool lastIsInSpinState;
    /// <summary>
    /// Invoked without null checks, so a listener must be attached before the spin button reports
    /// auto spin.
    /// </summary>
    public System.Action onAutoSpin;
    public System.Action onAutoSpinStopped;
    /// <summary>
    /// Set by showAutoSpin and cleared by disableAutoSpin; while true, entering spin state leaves
    /// the spin buttons as they are.
    /// </summary>
    private bool isAutoSpin;

    /// <summary>
    /// Remembered so that leaving spin state re-enables the collect button only when collecting is
    /// available.
    /// </summary>
    private bool hasCollect = false;
    /// <summary>
    /// Last positive win shown; a win sparkle spawns only when a new positive amount differs from
    /// it.
    /// </summary>
    private long lastWinAmount;

    private GUILevelComponent levelGUIComponent;
    private GUIBalanceComponent balanceGUIComponent;
    private MachineSettings machineSettings;

    /// <summary>
    /// Null until setMachineSettings runs.
    /// </summary>
    private IFreeSpinsContainer activeFreeSpinsContainer;

    private ILocalisedText moreGameHintText;

    /// <summary>
    /// Building the helpers in Awake makes them ready before any Start, including that of objects
    /// that call the setters early.
    /// </summary>
    void Awake() {
        levelGUIComponent = new GUILevelComponent(scoreProgressBar, levelLabel, scoreLabel);
        balanceGUIComponent = GUIBalanceComponent.Create(balanceLabel, gameObject);
        // setMoreGamesButtonText relies on a child of the more games button implementing
        // ILocalisedText.
        moreGameHintText = (ILocalisedText)moreGamesButton.GetComponentInChildren(typeof(ILocalisedText));
    }

    protected virtual void Start () {
        initSpinButton();

        // The reels button and the spin button both route to SpinPressed.
        reelsSpinButton.OnClick += SpinPressed;
        moreGamesButton.OnClick += this.MoreGamesPressed;
        openStoreButton.OnClick += OpenStorePressed;
        settingsButton.OnClick += SettingsPressed;
        menuButton.OnDown += MenuPressed;
		FBButton.OnDown += FBPressed;
        betUpButton.OnClick += betUpPress;
        betDownButton.OnClick += betDownPress;
		// The max bet button is optional here and in OnDestroy.
		if (maxBetButton != null){
            maxBetButton.OnClick += maxBetPress;
        }
        collectButton.OnCollectPress += onCollectPress;

        lastWinAmount = 0;

	}

    public void setMachineSettings(MachineSettings machineSettings) {
        this.machineSettings = machineSettings;

        // A machine with a custom container loads its own prefab, placed at the spin button and
        // parented to this GUI; otherwise the scene's container objects are wrapped.
        if (machineSettings.data.hasCustomFreeSpinsContainer) {
            GameObject prefab = ResourceManager.sharedManager.LoadPrefab("FreeSpinsContainer", machineSettings.MACHINE_TAG);
            GameObject prefabInstance = UnityEngine.Object.Instantiate(prefab);
            activeFreeSpinsContainer = (IFreeSpinsContainer)prefabInstance.GetComponent(typeof(IFreeSpinsContainer));
            activeFreeSpinsContainer.setPosition(spinButton.transform.position);
            // Assigning transform.parent keeps the world position, so the placement from
            // setPosition survives the reparent.
            prefabInstance.transform.parent = transform;
        }
        else {
            activeFreeSpinsContainer = new FreeSpinsContainer(freeSpinsContainer, SparkelsOnFreeSpinsContainer, freeSpinsAmount);
        }

    }


    protected virtual void initSpinButton() {
        spinButton.onSpin += SpinPressed;
        spinButton.onAutoSpin += OnAutoSpin;
    }

    void OnAutoSpin() {
        onAutoSpin();
    }
    void stopAutoSpin() {
        this.onAutoSpinStopped();
    }

	virtual public void showAutoSpin() {
        isAutoSpin = true;
		spinButton.ShowAutoSpin ();
	}
	
	virtual public void disableAutoSpin() {
        isAutoSpin = false;
		spinButton.StopAutoSpin ();
	}

	/// <summary>
	/// While spinning, the spin buttons are disabled only without auto spin and when the machine
	/// cascades or stopping is not allowed; for example, a non-cascade machine with enableStopSpin
	/// true keeps them enabled. Bet, store, settings, more games and collect are always disabled.
	/// </summary>
	virtual public void setButtonsToInSpinState(bool isInSpin, MachineType machineType, bool enableStopSpin) {
        
        lastIsInSpinState = isInSpin;
     
        if(isInSpin) {
            if(!isAutoSpin) {
                if(machineType == MachineType.CASCADE || !enableStopSpin) {
                    Tools.disableButton(spinButton.UIButton, "Bt_spin00");
                    Tools.disableButton(reelsSpinButton);
                }
            }
            Tools.disableButton(openStoreButton, "Bt_buy00");
            Tools.disableButton(settingsButton, "Bt_settings-00");
            Tools.disableButton(moreGamesButton, "Bt_more_games-00");
            Tools.disableButton(betDownButton, "Bt_minus-00");
            Tools.disableButton(betUpButton, "Bt_plus-00");
            Tools.disableButton(maxBetButton, "Bt_max_bet-00");
            collectButton.setEnabled(false);

        }
        else {
            // Leaving spin state re-enables the spin buttons however they were disabled.
            Tools.enableButton(spinButton.UIButton, "Bt_spin01");
            Tools.enableButton(reelsSpinButton);
            Tools.enableButton(openStoreButton, "Bt_buy01");
            Tools.enableButton(settingsButton, "Bt_settings-01");
            Tools.enableButton(moreGamesButton, "Bt_more_games-01");
            Tools.enableButton(betDownButton, "Bt_minus-01");
            Tools.enableButton(betUpButton, "Bt_plus-01");
            Tools.enableButton(maxBetButton, "Bt_max_bet-01");
            if (hasCollect) collectButton.setEnabled(true);
        }
	}

    public void DisableSpinButton() {
        Tools.disableButton(spinButton.UIButton, "Bt_spin00");
        Tools.disableButton(reelsSpinButton);
    }

    public void EnableSpinButton() {
        Tools.enableButton(spinButton.UIButton, "Bt_spin01");
        Tools.enableButton(reelsSpinButton);
    }

    /// <summary>
    /// The collect button's look always updates, but its enabled state is deferred during a spin
    /// until setButtonsToInSpinState(false) applies hasCollect.
    /// </summary>
    public void setCollectState(bool canCollect, string collectTimeString) {
        hasCollect = canCollect;
		collectButton.Display(canCollect, collectTimeString);
        if(!lastIsInSpinState) {
            collectButton.setEnabled(canCollect);
        }

    }

    public void setBetDownButtonState(bool enabled) {
        if(enabled) {
            Tools.enableButton(betDownButton, "Bt_minus-01");
        }
        else {
            Tools.disableButton(betDownButton, "Bt_minus-00");
        }
    }

    public void setBetUpButtonState(bool enabled) {
        if(enabled) {
            Tools.enableButton(betUpButton, "Bt_plus-01");
        }
        else {
            Tools.disableButton(betUpButton, "Bt_plus-00");
        }
    }

    public void setMaxBetButtonState(bool enabled) {
        if(enabled) {
            Tools.enableButton(maxBetButton, "Bt_max_bet-01");
        }
        else {
            Tools.disableButton(maxBetButton, "Bt_max_bet-00");
        }
    }

    /// <summary>
    /// Creates the sparkle lazily at the bet-up sprite's position, parented to this GUI, then
    /// reactivates it on every call.
    /// </summary>
    public void showNewMaxBet() {
        if(SparkelsOnBetUpObject == null) {
            GameObject sparkelsOnBetUpPrefab = (GameObject)Resources.Load("Prefabs/Effect/SparkelsOnBetUp");
            SparkelsOnBetUpObject = UnityEngine.Object.Instantiate(sparkelsOnBetUpPrefab);
            SparkelsOnBetUpObject.gameObject.transform.position = betUpButton.GetComponentInChildren<tk2dSprite>().gameObject.transform.position;
            SparkelsOnBetUpObject.transform.parent = transform;
        }

        if (SparkelsOnBetUpObject != null)
            SparkelsOnBetUpObject.gameObject.SetActive(true);

    }

    /// <summary>
    /// Called on bet up and max bet presses; clearing the field lets showNewMaxBet build a fresh
    /// sparkle next time.
    /// </summary>
    public void destroySparklesOnBet() {
        if(SparkelsOnBetUpObject != null) {
            UnityEngine.Object.Destroy(SparkelsOnBetUpObject);
            SparkelsOnBetUpObject = null;
        }
    }

    /// <summary>
    /// Hides the spin button while free spins remain; for example, 3 hides it and 0 shows it again.
    /// </summary>
    public void setFreeSpins(int freeSpins) {
        activeFreeSpinsContainer.setFreeSpins(freeSpins);

        if(freeSpins > 0)
            spinButton.gameObject.SetActive(false);
        else
            spinButton.gameObject.SetActive(true);
    }

    public void setBet(int bet) {
        betLabel.text = Tools.getNumericFormatString(bet);
    }

    public void setTotalBet(int totalBet) {
        totalBetLabel.text = Tools.getNumericFormatString(totalBet);
    }

    /// <summary>
    /// For example, 500 then 500 spawns one sparkle, and 500, 0, 500 also spawns only one, because
    /// 0 leaves lastWinAmount at 500.
    /// </summary>
    public void setWinAmount(long winAmount) {

        if(lastWinAmount != winAmount && winAmount > 0) {
            lastWinAmount = winAmount;
            GameObject sparkelsOnWin = (GameObject)Resources.Load("Prefabs/Effect/SparkelsOnWin");
            GameObject s = UnityEngine.Object.Instantiate(sparkelsOnWin);
            // The sparkle sits at the label's horizontal centre and at its top edge, found by
            // adding the renderer's half height to its y.
            s.transform.position = new Vector3(winLabel.gameObject.transform.position.x, winLabel.gameObject.transform.position.y + winLabel.gameObject.GetComponent<Renderer>().bounds.extents.y, winLabel.gameObject.transform.position.z);
        }

        winLabel.text = Tools.getNumericFormatString(winAmount);
    }

    /// <summary>
    /// Uses a one-second rise animation by default.
    /// </summary>
    public void setBalance(long balance) {
        this.setBalance(balance, 1);
    }

    public void setBalanceImmediate(long balance) {
        this.balanceGUIComponent.setImmediate(balance);
    }

    public void setBalance(long balance, float riseAnimationDuration) {
        this.balanceGUIComponent.setBalance(balance, riseAnimationDuration);
    }

    public void addToDisplayedBalance(long change) {
        this.balanceGUIComponent.addToDisplayedBalance(change);
    }

    public void setScore(long score, int currentLevel) {
        levelGUIComponent.setScore(score, currentLevel);
    }

    public void setLevel(int level) {
        levelGUIComponent.setLevel(level);
    }

    public void setJackpot(long jackpot) {
        jackpotLabel.text = Tools.getNumericFormatString(jackpot);
        // For example, 12,000,000 is drawn at 0.9 scale while exactly 10,000,000 is not; nothing
        // here sets the scale back to 1.
        if (jackpot > 10000000) {
            jackpotLabel.scale = new Vector3(0.9f, 0.9f, 1.0f);
        }
    }

    public Vector3 getSpinButtonPosition() {
        return spinButton.gameObject.transform.position;
    }

    public Vector3 getLevelStarPosition() {
        return levelLabel.transform.position;
    }

    /// <summary>
    /// Slides the bar 170 units down in local space over 0.5 s, then retracts it after duration
    /// seconds.
    /// </summary>
    public void popOutJackpotBar(float duration) {
        GoTweenConfig tweenConfig = new GoTweenConfig();
        // Both moves are relative, so the bar returns to its starting local position only while
        // each pop is matched by one retract.
        tweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0.0f, -170.0f, 0.0f), true, true));
        tweenConfig.setEaseType(GoEaseType.BackInOut);
        GoTween tween = new GoTween(jackpotBar.transform, 0.5f, tweenConfig);
        Go.addTween(tween);
        StartCoroutine(retractJackpotAfterDelay(duration));
    }

    IEnumerator retractJackpotAfterDelay(float delay) {
        yield return new WaitForSeconds(delay);
        retractJackpotBar();
    }

    public void retractJackpotBar() {
        GoTweenConfig tweenConfig = new GoTweenConfig();
        tweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0.0f, 170.0f, 0.0f), true, true));
        tweenConfig.setEaseType(GoEaseType.BackInOut);
        GoTween tween = new GoTween(jackpotBar.transform, 0.5f, tweenConfig);
        Go.addTween(tween);
    }
        
	void infoPress(){
        onInfoPressed();
	}

    /// <summary>
    /// The bet-up sparkle is removed before the controller hears of the press.
    /// </summary>
    void betUpPress() {
        destroySparklesOnBet();
        onBetUpPressed();
    }

    void betDownPress() {
        onBetDownPressed();
    }

    void onCollectPress() {
        onCollectPressed();
    }

    void maxBetPress() {
        destroySparklesOnBet();
        onMaxBetPressed();
    }

    /// <summary>
    /// Virtual so subclasses can change spin handling; the first press also triggers a one-time
    /// text repositioning on the spin button.
    /// </summary>
    public virtual void SpinPressed() {
        if (noSpin) {
            noSpin = false;
            spinButton.updateTextualPositions();
        }

        onSpinPressed();
    }

    void MoreGamesPressed(){
        onMoreGamesPressed();
    }

    void SettingsPressed() {
        onSettingsPressed();
    }

    void OpenStorePressed(){
        onOpenStorePressed();
    }

    /// <summary>
    /// Unhooks handlers through disableEvents, then loads MenuScene, which replaces the current
    /// scene.
    /// </summary>
    void MenuPressed() {
        disableEvents();
        Application.LoadLevel("MenuScene");
    }

    void FBPressed() {

    }

    private void disableEvents() {
        reelsSpinButton.OnDown -= SpinPressed;
        openStoreButton.OnDown -= OpenStorePressed;
        moreGamesButton.OnDown -= MoreGamesPressed;
        menuButton.OnDown -= MenuPressed;
    }

	// Update is called once per frame
	void Update () {

	}

    public void setMoreGamesButtonText(string text) {
        moreGameHintText.SetText(text);
    }

    /// <summary>
    /// Mirrors the subscriptions made in Start, including the optional max bet button.
    /// </summary>
    void OnDestroy() {

        reelsSpinButton.OnClick -= SpinPressed;
        moreGamesButton.OnClick -= MoreGamesPressed;
        openStoreButton.OnClick -= OpenStorePressed;
        settingsButton.OnClick -= SettingsPressed;
        menuButton.OnDown -= MenuPressed;
        FBButton.OnDown -= FBPressed;
        betUpButton.OnClick -= betUpPress;
        betDownButton.OnClick -= betDownPress;
        if (maxBetButton != null)
            maxBetButton.OnClick -= maxBetPress;
        collectButton.OnCollectPress -= onCollectPress;

    }
}
