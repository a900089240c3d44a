/*
 * Sequences one spin from start to the end of its win display. startSpin resets the per-spin state
 * and, if a line animation is still running, first finishes it; beginSpin then stores the result,
 * raises onSpinStart and hands the result to the spin animator. When the animator reports the end
 * of the spin, onSpinAnimationEnd starts a display coroutine chosen by machine type. That
 * coroutine reports wins through onWinCallBack and stops at PauseSpot checkpoints so that Pause
 * and Continue can hold it. Construct must run first, since it subscribes to both animators and
 * reads the machine settings used everywhere else.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

public class SpinDirector : MonoBehaviour {
	public delegate void spinStartCallback(ISpinResult spinResult);
	public delegate void spinEndCallback(ISpinResult spinResult);
	private const float WIN_NOTIFICATION_DURATION = 0.5f;

	public event spinEndCallback onSpinEnd;
	public event spinEndCallback onSpinStart;
	public delegate void DisplaySpinResultCallBack(ISpinResult spinResult);
	public event DisplaySpinResultCallBack displaySpinResultCallBack;
	/// <summary>
	/// Unlike the events, this is a plain field; PauseSpot invokes it only when a checkpoint is
	/// reached while not paused.
	/// </summary>
	public Action onPauseSpotEnter;
	public delegate void StopSpinCanBePerformed();
	public event StopSpinCanBePerformed onStopSpinCanBePerformedEvent;
	public delegate void OnSpinAnimationEnd();
	public event OnSpinAnimationEnd spinAnimationEnd;
	public delegate void winCallBack(IWin win);
	public event winCallBack onWinCallBack;

	protected List<ISideExperienceDirector> sideExperienceDirectors = new List<ISideExperienceDirector>();
	protected ISpinAnimator spinAnimator;
	protected LineAnimator m_lineAnimator;
	protected ReelSystem reelSystem;

	/// <summary>
	/// Index of the next line win to show; the normal routine advances it once per run, and the
	/// classic routine never does, so it always shows the entry at index 0.
	/// </summary>
	int lineIndexInfo;
	int specialIndexInfo;
	protected ISpinResult spinResult;
	private bool m_isPaused = false;
	/// <summary>
	/// Guards EndSpin so onSpinEnd fires at most once per spin; startSpin clears it.
	/// </summary>
	private bool wasEndSpinCalled = false;
	private DirectorDisplayBehaviour directorDisplayBehaviour;

	private bool isDisplayingLines = false;
	private bool isDisplayingWins = false;
	private bool isFinishedDisplaying = false;

	protected bool isAutoSpinOn = false;

	/// <summary>
	/// Holds the running display coroutine so startSpin can stop it; the normal routine replaces it
	/// each time it restarts itself.
	/// </summary>
	private IEnumerator displayWinRoutine;

	MachineSettings machineSettings;
	/*******************
	** INITIALIZATION **
	********************/

	public void Construct(ISpinAnimator spinAnimator, LineAnimator i_LineAnimator, ReelSystem reelSystem, MachineSettings machineSettings) {

		this.machineSettings = machineSettings;
		m_lineAnimator = i_LineAnimator;
		m_lineAnimator.onLineShown += this.onLineDisplayed;
		this.reelSystem = reelSystem;
		this.spinAnimator = spinAnimator;
		spinAnimator.onAnimationEnd += this.onSpinAnimationEnd;

		// The order of these additions is the order in which the normal display routine asks each
		// side director for a win.
		if (machineSettings.data.sideExperiencesConfiguration.hasPuzzleSideExperience) {
			sideExperienceDirectors.Add( new PuzzleSideExperienceDirector() );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasWildDragonSideExperience) {
			sideExperienceDirectors.Add( new WildDragonSideExperienceDirector() );
		}

		if (machineSettings.data.sideExperiencesConfiguration.hasSymbolSideBarSideExperience) {
			sideExperienceDirectors.Add( new SymbolSideBarSideExperienceDirector() );
		}

	}
	/*******************************
	** ANIMATION PAUSE AND RESUME **
	********************************/

	public bool isPaused () {
		return m_isPaused;
	}

	/*********************
	** ANIMATION ENDING **
	**********************/

	/* When the animation calls it's onAnimationEnd method*/
	public void onSpinAnimationEnd(){
		if (spinAnimationEnd != null) {
			spinAnimationEnd ();
		}
		// No display routine is started here for any other machine type.
		if(machineSettings.MACHINE_TYPE == MachineType.NORMAL || machineSettings.MACHINE_TYPE == MachineType.CASCADE) {
			displaySpinResultCallBack(spinResult);
			displayWinRoutine = displayWinCoroutine();
			StartCoroutine(displayWinRoutine);
		}
		else if(machineSettings.MACHINE_TYPE == MachineType.CLASSIC) {
			displaySpinResultCallBack(spinResult);
			displayWinRoutine = displayWinCoroutineClassic(spinResult);
			StartCoroutine(displayWinRoutine);
		}
    }
		

	/// <summary>
	/// The classic routine may call this early and again at its end; the flag makes the second call
	/// do nothing.
	/// </summary>
	protected void EndSpin() {
		if( !wasEndSpinCalled ){
			wasEndSpinCalled = true;
			onSpinEnd(spinResult);
		}
    }



	public bool IsDisplayingLines() {
		return isDisplayingLines;
	}

	public virtual bool canStopAnimationInProgress() {
		return spinAnimator.IsAnimatingSpin ();
	}

	/// <summary>
	/// Yielding on the returned coroutine suspends the caller for as long as m_isPaused stays true;
	/// when not paused, the caller resumes without looping.
	/// </summary>
	public Coroutine PauseSpot() {
		if (!m_isPaused) {
			onPauseSpotEnter ();
		}

		return StartCoroutine (PauseRoutine ());
	}

	public IEnumerator PauseRoutine() {
		while (m_isPaused) {
			yield return new WaitForFixedUpdate ();
		}
	}

	IEnumerator displayWinCoroutineClassic(ISpinResult spinResult){
		Debug.Log("CLASSIC coroutine ======");
		bool hasBigWin = spinResult.bigWinType != BIG_WIN_TYPE.NONE;
		bool hasLevelUp = spinResult.hasLevelUp;
		bool hasJackpot = spinResult.hasJackpot;
		// With these behaviours EndSpin waits until the whole display has run; otherwise it can
		// fire at once, so the next spin may begin while the display continues.
		bool isAutoSpin = directorDisplayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
		bool shouldPause = directorDisplayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY ||
			directorDisplayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE ||
			directorDisplayBehaviour == DirectorDisplayBehaviour.AUTO_SPIN_DISPLAY;
		
		yield return PauseSpot();
		
		if(!shouldPause && !hasBigWin && !hasLevelUp){
			EndSpin();
		}
		//display line when winning
		if(spinResult.lineWinsList.Count > 0){
			float delayToWin = 0f;
			// Integer division of win by bet picks the coin delay, for example bet 100 and line
			// win 600 give 6 and a delay of 4 seconds, while a win of 250 gives 2 and no delay.
			long multiplayer = spinResult.lineWinAmount / spinResult.bet;
			if(multiplayer < 5 && multiplayer >= 3){
				delayToWin = 2f;
			}
			else if(multiplayer >= 5 && multiplayer <= 8){
				delayToWin = 4f;
			}
			else if(multiplayer > 8){
				delayToWin = 6f;
			}

			float pauseTime = 0.5f;
			m_lineAnimator.BlinkPayTable(delayToWin, this);
			m_lineAnimator.showLineWithSquares(spinResult.lineWinsList[lineIndexInfo]);
			yield return new WaitForSeconds(pauseTime);
			
			m_lineAnimator.clearLine();
			if (machineSettings.SpecialEffects.animateSymbolsOnWin) {
				animateSymbolsInARow(lineIndexInfo);
			}
			
			// Coins are shot only when there is a delay, and the routine waits for them only in
			// auto spin without a big win.
			if(delayToWin > 0)
			{ //wait for finish spin threecoins shooting
				m_lineAnimator.ShootCoinsFromClassicMachine(delayToWin, this, !hasBigWin);
				if(isAutoSpin && !hasBigWin){
					yield return new WaitForSeconds(delayToWin);
				}
			}
			else if(isAutoSpin)
			{ //small delay for next spin
				yield return new WaitForSeconds(1f);
			}
		}
		else {
			// In this branch the list is already empty, so the wait depends only on there being no
			// big win and on the display behaviour.
			bool shouldWaitForShootingCoins = spinResult.lineWinsList.Count == 0 && !hasBigWin;
			if(shouldWaitForShootingCoins && (directorDisplayBehaviour == DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY_DELAY_LOSE || isAutoSpin)){
				yield return new WaitForSeconds(0.5f);
			}
		}

		yield return PauseSpot ();

		//special win
		bool specialWinDisplayed = false;
		LineWinData specialLineWinData=null;
		// Each of these loops shows its win once, waits one second, then on the next pass clears
		// the line and exits; while paused it polls every 0.1 seconds so the win stays on screen.
		while (hasJackpot) {
			if (m_isPaused) {
				yield return new WaitForSeconds(0.1f);
			} else if(specialWinDisplayed) {
				m_lineAnimator.clearLine();
				hasJackpot = false;
			} else {
				specialLineWinData = spinResult.specialWins.Find(a=>a.symbolType ==  OddsData.SYMBOLS.JACKPOT);
				m_lineAnimator.showLineWithSquares(specialLineWinData, false);
				specialWinDisplayed=true;
				yield return new WaitForSeconds(1);
			}
		}
  
		//wait for spin finished
		yield return PauseSpot ();

		bool winLineDisplayed = false;
		while (hasBigWin) {
			// if paused, don't hide the pay table
			if (m_isPaused) {
				yield return new WaitForSeconds(0.1f);
			} else if (winLineDisplayed) {
				m_lineAnimator.clearLine();
				hasBigWin = false;
			} else {
				onWinCallBack( new BigWin(spinResult.winAmount, spinResult.bigWinType ) );
				winLineDisplayed = true;
				yield return new WaitForSeconds(1);
			}
		}

		//wait for spin finished
		yield return PauseSpot ();

		bool multiplierWinDisplayed = false;
		while (hasLevelUp) {
			// if paused, don't hide the pay table
			if (m_isPaused) {
				yield return new WaitForSeconds(0.1f);
			} else if (multiplierWinDisplayed) {
				m_lineAnimator.clearLine();
				hasLevelUp = false;
			} else {
				onWinCallBack( new LevelUp(spinResult.levelUpAmount ));
				multiplierWinDisplayed = true;
				yield return new WaitForSeconds(1);
			}
		}

		//wait for spin finished
		yield return PauseSpot ();
		EndSpin ();
  	}

	/// <summary>
	/// True while some special wins remain unshown or the result has a level up.
	/// </summary>
	protected bool hasSpecialResultToDisplay() {
		bool hasSomethingSpecial = spinResult.hasLevelUp;
		return specialIndexInfo < spinResult.specialWins.Count || hasSomethingSpecial;
	}

	/// <summary>
	/// Each run shows at most one line win for DISPLAY_WIN_TIME and then restarts as a new
	/// coroutine until all lines are shown, before moving on to the other wins.
	/// </summary>
	IEnumerator displayWinCoroutine() {
		yield return PauseSpot();

		if(spinResult.lineWinsList.Count > 0) {

			m_lineAnimator.clearLine();

			if (machineSettings.SpecialEffects.animateSymbolsOnWin) {
				StartCoroutine(runSymbolAnimationsOnWinningLineCoroutine(lineIndexInfo));
			}

			LineWinData currentLineWinData = spinResult.lineWinsList[lineIndexInfo];
			m_lineAnimator.showLineWithSquares(currentLineWinData);
			yield return new WaitForSeconds(LineAnimator.DISPLAY_WIN_TIME);
			lineIndexInfo++;
		}
		else {
			// With no line wins, a short pause is taken only when some other win is about to be
			// shown.
			if (hasSpecialResultToDisplay() ||
				spinResult.hasBonus ||
				spinResult.bigWinType != BIG_WIN_TYPE.NONE ||
				spinResult.jackpotWin > 0) {
				yield return new WaitForSeconds(WIN_NOTIFICATION_DURATION);
			}
		}

		yield return PauseSpot();

		// Example: three line wins with auto spin off give three runs, one per line, and the third
		// run falls through to the steps below; with auto spin on, only the first line is shown.
		if (lineIndexInfo < spinResult.lineWinsList.Count && isAutoSpinOn == false) {
			//check if can do another loop
			displayWinRoutine = displayWinCoroutine();
			StartCoroutine(displayWinRoutine);
			yield break;
		}
		while (specialIndexInfo < spinResult.specialWins.Count) {
			m_lineAnimator.clearLine();
			// The post-increment shows the current special win and moves on to the next in one
			// step.
			m_lineAnimator.showLineWithSquares(spinResult.specialWins[specialIndexInfo++], false);
			yield return new WaitForSeconds(WIN_NOTIFICATION_DURATION);
			yield return PauseSpot();
		}
		if (spinResult.bigWinType != BIG_WIN_TYPE.NONE) {
			onWinCallBack( new BigWin(spinResult.winAmount, spinResult.bigWinType ) );
			yield return new WaitForSeconds(LineAnimator.DISPLAY_WIN_TIME);
			yield return PauseSpot();
		}
		if (spinResult.hasLevelUp) {
			onWinCallBack( new LevelUp(spinResult.levelUpAmount ));
			yield return new WaitForSeconds(WIN_NOTIFICATION_DURATION);
			yield return PauseSpot();
		}

		//sidebetReturn displays after regular pay, and all wins in machine
		if (spinResult.sideBetReturn > 0) {
			onWinCallBack( new SideBetReturn (spinResult.winAmount, spinResult.sideBetReturn));
			yield return new WaitForSeconds(LineAnimator.DISPLAY_WIN_TIME);
			yield return PauseSpot();
		}

		// Each director is asked in turn, and only non-null wins are reported.
		if (sideExperienceDirectors.Count > 0) {
			foreach (ISideExperienceDirector sideExDirector in sideExperienceDirectors) {
				IWin sideExperienceWin = sideExDirector.getExperienceWin(spinResult);
				if (sideExperienceWin != null) {
					onWinCallBack(sideExperienceWin);
					yield return PauseSpot();
				}
			}
		}

		// Resets both indices so a later display starts from the first win.
		lineIndexInfo = 0; specialIndexInfo = 0;
		EndSpin();
		yield return null;
	}

	/// <summary>
	/// Runs each winning symbol's line-drawing animation in turn, passing the symbol's position in
	/// the line; after each animation that exists, it adds a delay that grows along the line, for
	/// example 0.1 seconds after the third symbol.
	/// </summary>
	IEnumerator runSymbolAnimationsOnWinningLineCoroutine(int lineIndex)
	{
		LineWinData lineWinData = spinResult.lineWinsList[lineIndex];
		List<UnityEngine.Vector2> winningSymbols = lineWinData.winningSymbols;

		for (int i = 0; i < winningSymbols.Count; i++) {
			Symbol symbol = reelSystem.getSymbol((int)winningSymbols [i].x, (int)winningSymbols [i].y);

			IEnumerator onLineAnimationCoroutine = symbol.getAnimationForEvent(SymbolAnimationEvents.ON_WINNING_LINE_DRAWING, i);
			if (onLineAnimationCoroutine != null) {
				// If the symbol trigered any animation, wait for its finish.
				yield return StartCoroutine(onLineAnimationCoroutine);
				yield return new WaitForSeconds(0.05f * i);
			}
		}
	}

	/// <summary>
	/// Staggers a shrink-and-restore pulse along the line: symbol i shrinks to 0.8 from i*0.1
	/// seconds over 0.25 seconds, then grows back to 1, so for i = 2 it shrinks from 0.2 to 0.45
	/// seconds and grows from 0.45 to 0.7 seconds.
	/// </summary>
	private void animateSymbolsInARow(int lineWinIndex){
		GoTweenFlow flow = new GoTweenFlow();
		LineWinData lineWinData = spinResult.lineWinsList[lineWinIndex];
		List<UnityEngine.Vector2> winningSymbols = lineWinData.winningSymbols;
		for (int i = 0; i < winningSymbols.Count; i++)
		{
			Symbol symbol = reelSystem.getSymbol((int)winningSymbols[i].x, (int)winningSymbols[i].y);

			flow.insert(i * .1f, tweenSymbolScale(symbol, .8f, .25f));
			flow.insert(i * .1f + .25f, tweenSymbolScale(symbol, 1f, .25f));
		}
		flow.play();
	}

	/// <summary>
	/// Builds a tween to the scale (scaleFactor, scaleFactor, 1) on the symbol sprite's transform,
	/// keeping z at 1; its completion handler does nothing.
	/// </summary>
	private GoTween tweenSymbolScale(Symbol symbol, float scaleFactor, float tweenTime){
		return  new GoTween(symbol.sprite.gameObject.transform, tweenTime, new GoTweenConfig()
			.setEaseType(GoEaseType.ExpoIn)
			.addTweenProperty(new ScaleTweenProperty(new Vector3(scaleFactor,scaleFactor,1),false))
			.setEaseType(GoEaseType.SineIn), (tween)=>{});
	}
		
	/// <summary>
	/// Called through the line animator's onLineShown event; bonus and jackpot amounts come from
	/// the current spin result rather than from the line.
	/// </summary>
	public void onLineDisplayed(LineWinData lineWinData)
	{
		IWin win;

		if (lineWinData.symbolType == OddsData.SYMBOLS.SCATTER) {
			win = new ScatterWin( lineWinData.winAmount );
		} else if (lineWinData.symbolType == OddsData.SYMBOLS.BONUS) {
			BonusResult bResult = spinResult.bonusResult;
			win = new BonusWin( bResult.bonusWin, bResult.bonusScore, bResult.bonusMultiplier );
		} else if( lineWinData.symbolType == OddsData.SYMBOLS.JACKPOT ) {
			win = new JackpotWin( spinResult.jackpotWin );
		} else {
			win = new LineWin( lineWinData.winAmount );
		}
		onWinCallBack (win);
	}

	public void Pause()
	{
		m_isPaused = true;
	}

	public void Continue()
	{
		m_isPaused = false;
	}
	/******************
	** SPIN CONTROLS **
	*******************/

	public virtual void startSpin(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour){
		// Only normal, cascade and classic machines stop the previous display routine here.
		if (machineSettings.MACHINE_TYPE == MachineType.NORMAL || machineSettings.MACHINE_TYPE == MachineType.CASCADE) {
			if( displayWinRoutine != null ){
				StopCoroutine (displayWinRoutine);
			}
		}
		else if (machineSettings.MACHINE_TYPE == MachineType.CLASSIC) {
			if( displayWinRoutine != null ){
				StopCoroutine (displayWinRoutine);
			}
		}


        isDisplayingLines = false;
		isDisplayingWins = false;
        wasEndSpinCalled = false;
        // Resetting the indices here keeps a display stopped midway from leaving the next spin to
        // start at a later line.
        lineIndexInfo = 0;
        specialIndexInfo = 0;
		directorDisplayBehaviour = displayBehaviour;
		// A line still animating is first forced to finish, and the spin begins 0.3 seconds later.
		if (m_lineAnimator.f_isDuringLineAnimation) {
			StartCoroutine (finishAnimatingLineNow (spinResult));
		}
		else {
			beginSpin(spinResult);
		}
	}

	public bool IsDisplayingWins() {

		return isDisplayingWins;
	}

	public virtual bool IsCurrentReelMoving(int reelIndex) {
		return spinAnimator.CanStopReelAnimation (reelIndex);
	}

	public bool IsReelAnimationStarted() {
		return spinAnimator.IsAnimatingSpin ();
	}

	protected void beginSpin(ISpinResult spinResult) {
		
		m_lineAnimator.clearLine();

		// The result is stored before onSpinStart so handlers, and the later end-of-animation
		// display, see the new spin.
		this.spinResult = spinResult;
        onSpinStart(spinResult);
		spinAnimator.animateSpin (spinResult);
		if (onStopSpinCanBePerformedEvent != null) {
			onStopSpinCanBePerformedEvent ();
		}

		// The flying sack win is reported when the spin starts, not during the win display.
		if (machineSettings.ENABLE_FLYING_SACK) {
			if (spinResult.shouldDisplayFlyingSack) {
				onWinCallBack (new FlyingSackWin (spinResult.flyingSackWinAmount));	
			}
		}
	}
		
	public virtual void StopReelMovement(int reelIndex, int currentFirstVisibleSymbolOnReel) {
		spinAnimator.StopReelAnimation(reelIndex, currentFirstVisibleSymbolOnReel);
	}

	protected virtual IEnumerator finishAnimatingLineNow( ISpinResult spinResult ){
		m_lineAnimator.finishLineAminationNow ();
		yield return new WaitForSeconds( 0.3f );
		beginSpin (spinResult);
	}

	public void setIsAutoSpinOn(bool isAutoSpinOn) {
		this.isAutoSpinOn = isAutoSpinOn;
	}

	/// <summary>
	/// Uses the NORMAL display behaviour.
	/// </summary>
	public void startSpin(ISpinResult spinResult){
		startSpin (spinResult, DirectorDisplayBehaviour.NORMAL);
	}
		
	/// <summary>
	/// Clears any line left on screen when the component is disabled.
	/// </summary>
	void OnDisable(){
		m_lineAnimator.clearLine();
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
