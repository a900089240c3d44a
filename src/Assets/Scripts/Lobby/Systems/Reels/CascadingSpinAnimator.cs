/*
 * Animates cascade-type spin results on a ReelSystem with tween flows. When the previous result
 * had no cascade, it loads the new symbols and drops copies of every symbol into place from above.
 * When the previous result had a cascade, that result's winning symbols vanish with a smoke puff
 * and the surviving symbols slide down past them. New symbols from the current result then fall
 * into the top, and the real reels are loaded with it when the flow ends. On both paths the
 * temporary copies are destroyed at completion, the real symbols are shown and onAnimationEnd
 * fires. m_lastSpinResult carries each result into the next call, so results must arrive in spin
 * order, and the collapse and cascade sounds are each throttled.
 */
using MelriRia;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;

public class CascadingSpinAnimator : ISpinAnimator
{
	#region ISpinAnimator implementation

	private string m_machineTag = string.Empty;
	/// <summary>
	/// Delay step in seconds used when scheduling drop tweens inside a flow.
	/// </summary>
	private const float COLLAPSE_CYCLE = 0.2f;
	/// <summary>
	/// Minimum number of seconds between collapse sounds; CASCADE_INTERVAL does the same for
	/// cascade sounds.
	/// </summary>
	private const float COLLAPSE_INTERVAL = 0.1f;
	private const float CASCADE_INTERVAL = 0.1f;
	private ReelSystem m_reelSystem;
	/// <summary>
	/// Result of the previous call; its hasCascade flag decides whether the next call plays a
	/// cascade from it.
	/// </summary>
	private CascadingSpinResult m_lastSpinResult;
	private float m_lastCollapsingPlayTime;
	private float m_lastCascadePlayTime;
	private bool m_isAnimating;
	private MachineSettings m_machineSettings;


    public CascadingSpinAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
	{
		this.m_reelSystem = reelSystem;
		this.m_machineTag = machineSettings.MACHINE_TAG;
		this.m_machineSettings = machineSettings;
	}

	private Action m_onAnimationEnded;
	public Action onAnimationEnd
	{
		get
		{
			return m_onAnimationEnded;
		}
		set
		{
			m_onAnimationEnded = value;
		}
	}

	public void animateSpin(ISpinResult spinResult)
	{
		if (SPIN_RESULT_TYPE.CASCADE == spinResult.spinResultType)
		{
			this.m_isAnimating = true;
			CascadingSpinResult prevSpinResult = (CascadingSpinResult)spinResult;

			// If the previous result cascaded, this result is its continuation: the previous
			// result's wins are removed and spinResult supplies the refill. Otherwise the reels
			// are loaded with spinResult and dropped in from above.
			if (this.m_lastSpinResult != null && this.m_lastSpinResult.hasCascade)
			{
				showCascadeSequence(this.m_lastSpinResult, spinResult);
			}
			else
			{
				this.m_reelSystem.loadSymbols(spinResult.resultSet.actualSymbolsArray);
				this.setNumberOfSymbolsInStrip();
				this.moveSymbols();
			}
			this.m_lastSpinResult = prevSpinResult;
		}
		else
		{
			LogManager.sharedManager.LogError("Cannot use Spin Result to display Cascading Spin");
		}
	}

	private void animationEnd()
	{
		this.m_isAnimating = false;
		// Invoked without a null check, so onAnimationEnd must be assigned before any animation
		// finishes.
		this.onAnimationEnd();
	}

	private void moveSymbols()
	{
		// The real symbols stay hidden while their copies fall, and the completion handler shows
		// them again.
		this.hideSymbolList();

		GoTweenFlow symbolFlow = new GoTweenFlow();
		List<Symbol> animationSymbols = new List<Symbol>();
		
		// find collapsed symbol places
		foreach (Reel reel in this.m_reelSystem.reelsList)
		{
			int numOfSymbolsToFallDown = reel.symbolList.Count;
			for (int i = 0; i < reel.symbolList.Count; ++i)
			{
				Symbol symbol = reel.symbolList[i];
				Symbol newSymbol = m_reelSystem.InstantiateSymbol(m_machineTag);
				List<string> spriteNames = m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex);
				newSymbol.setSymbol(symbol.symbolIndex, spriteNames, m_machineSettings.HEIGHT_CONFIGURATION);
				// Positions and distances here are counted in rows of yDistanceBetweenSymbols.
				// With 3 symbols on a reel, index 0 starts 5 rows above positionToAdd and lands at
				// row 2, index 1 goes from 4 to 1, and index 2 goes from 3 to 0. Each falls 3
				// rows, and their delays of 0.6, 0.4 and 0.2 s make the highest index drop first.
				int distanceFromCollapseFallPlaceInSymbols = (numOfSymbolsToFallDown - i);
				newSymbol.transform.position = (reel.positionToAdd + 
					new Vector3(0.0f, 
					            reel.yDistanceBetweenSymbols * (distanceFromCollapseFallPlaceInSymbols + (numOfSymbolsToFallDown - 1)), 0.0f));
				float fallDistance = (-1.0f) * ( reel.yDistanceBetweenSymbols * numOfSymbolsToFallDown);
				
				symbolFlow.insert(distanceFromCollapseFallPlaceInSymbols * COLLAPSE_CYCLE, UseGoEaseTweenOnSymbol(newSymbol, fallDistance, () =>{ } )); // collapsed symbol hit ground
				animationSymbols.Add(newSymbol);
				
			}
		}
		
		symbolFlow.setOnCompleteHandler((x) => 
		                                {
			foreach (Symbol symbol in animationSymbols)
			{
				m_reelSystem.DestroySymbol(symbol.gameObject);
			}
			this.showSymbolList();
			this.animationEnd();
		});
		
		symbolFlow.play();
		symbolFlow.autoRemoveOnComplete = true;
	}



    private void showCascadeSequence(ISpinResult currSpinResult, ISpinResult nextSpinResult)
	{
		List<Symbol> symbolsToCollapse = new List<Symbol>();
		
		// find collapsed symbol places
		foreach (LineWinData lineWin in currSpinResult.lineWinsList)
		{
			foreach (UnityEngine.Vector2 vec in lineWin.winningSymbols)
			{
				// A symbol shared by several winning lines is added only once, so each cell is
				// removed and replaced only once.
				Symbol winningSymbol = this.m_reelSystem.getSymbol((int)vec.x, (int)vec.y);
				if (symbolsToCollapse.Contains(winningSymbol) == false)
				{
					symbolsToCollapse.Add(winningSymbol);
				}
			}
		}
		
		// play collapse and cascade
		GoTweenFlow symbolFlow = new GoTweenFlow();
		List<Symbol> animationSymbols = new List<Symbol>();
		
		int[] numOfCollapsedWinSymbolsInReels = new int[this.m_reelSystem.reelsList.Count];


        for (int reelIndex = 0; reelIndex < m_reelSystem.reelsList.Count; ++reelIndex)
        {
			Reel reel = this.m_reelSystem.reelsList[reelIndex];
            for (int symbolIndex = 0; symbolIndex < reel.symbolList.Count; ++symbolIndex)
			{
				Symbol symbol = reel.symbolList[symbolIndex];
                if (symbolsToCollapse.Contains(symbol) == false)
				{
					// Counts the collapsing symbols from this index to the end of the reel. This
					// symbol is not collapsing, so only later ones count. For a reel [A, W, B, W]
					// where W wins, A moves 2 rows and B moves 1.
					int numOfCollapsedSymbolsOnSymbolStop = 0;
					for (int i = symbolIndex; i < reel.symbolList.Count; ++i)
					{
						Symbol nextStopSymbol = reel.symbolList[i];
						if (symbolsToCollapse.Contains(nextStopSymbol))
						{
							numOfCollapsedSymbolsOnSymbolStop++;
						}
					}
                
					// Survivors with nothing collapsing after them get no copy and stay visible
					// where they are.
					if (numOfCollapsedSymbolsOnSymbolStop > 0)
					{
						// This is always 1, so every survivor starts moving 0.2 s into the flow.
						int symbolDelayIndex = 1;
						
						Symbol newSymbol = m_reelSystem.InstantiateSymbol(this.m_machineTag);
						List<string> spriteNames = this.m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex);
						newSymbol.setSymbol(symbol.symbolIndex, spriteNames, this.m_machineSettings.HEIGHT_CONFIGURATION);
						newSymbol.transform.position = symbol.transform.position;
						animationSymbols.Add(newSymbol);
						
						float fallDistance = -1.0f * (numOfCollapsedSymbolsOnSymbolStop*reel.yDistanceBetweenSymbols);
						symbolFlow.insert((symbolDelayIndex * COLLAPSE_CYCLE), UseGoEaseTweenOnSymbol(newSymbol, fallDistance, () => { this.playCollapse(); }));
						
						// hide old symbol - will destroy later
						symbol.gameObject.SetActive(false);
					}
				}
				else
				{
					// Each winning symbol plays the throttled collapse sound, leaves a smoke puff
					// and adds one to its reel's refill count.
					this.playCollapse();
					GameObject smokePrefab = ResourceManager.sharedManager.LoadPrefab("smokePuff", this.m_machineTag);
					GameObject smokeEffect = Object.Instantiate(smokePrefab);
					smokeEffect.transform.position = symbol.transform.position;
					numOfCollapsedWinSymbolsInReels[reelIndex]++;
				}
			}
		}
		for (int i = 0; i < m_reelSystem.reelsList.Count; ++i)
		{
			Reel reel = m_reelSystem.reelsList[i];
			int numOfNewSymbolsInReel = numOfCollapsedWinSymbolsInReels[i];
			if (numOfNewSymbolsInReel > 0)
			{
				for (int symbolIndex = 0; symbolIndex < numOfNewSymbolsInReel; symbolIndex++)
				{
					// The first n symbols of the next result's reel fill the gap. With n = 2,
					// symbol 0 starts 2 rows above symbolList[0] and ends on it, while symbol 1
					// starts 1 row above and ends offset by minus one row from it.
					int symbolIdentifier = nextSpinResult.resultSet.actualSymbols[i][symbolIndex].symbolIdentifier;
					
					int symbolDelayIndex = 1;
					Symbol newSymbol = m_reelSystem.InstantiateSymbol(this.m_machineTag);
					List<string> spriteNames = this.m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIdentifier);
					newSymbol.setSymbol(symbolIdentifier, spriteNames, this.m_machineSettings.HEIGHT_CONFIGURATION);
					Vector3 basePosition = reel.symbolList[0].transform.position;
					newSymbol.transform.position = basePosition + new Vector3(0.0f,
					                                                          (reel.yDistanceBetweenSymbols * (numOfNewSymbolsInReel - symbolIndex)),
					                                                          0.0f);
					animationSymbols.Add(newSymbol);
					
					float fallDistance = -1.0f * (numOfNewSymbolsInReel * reel.yDistanceBetweenSymbols);
					symbolFlow.insert((symbolDelayIndex * COLLAPSE_CYCLE), UseGoEaseTweenOnSymbol(newSymbol, fallDistance, () => { this.playCascade(); }));
				}
			}
		}
		
		// remove all collapsed win symbols
		foreach (Symbol collapsedSymbol in symbolsToCollapse)
		{
			collapsedSymbol.gameObject.SetActive(false);
		}
		
		symbolFlow.setOnCompleteHandler((x) => 
		                                {
			// The real reels are switched to the next result before being shown, so the copies are
			// destroyed over the final layout.
			m_reelSystem.loadSymbols(nextSpinResult.resultSet.actualSymbolsArray);
			this.setNumberOfSymbolsInStrip();
			this.showSymbolList();
			foreach (Symbol symbol in animationSymbols)
			{
				m_reelSystem.DestroySymbol(symbol.gameObject);
			}
			animationSymbols.Clear();
			
			this.animationEnd();
		});
		
		symbolFlow.play();
		symbolFlow.autoRemoveOnComplete = true;
	}
	
	private void playCollapse()
	{
		// Time.time is the same for every tween ending in one frame, so several landings at once
		// play a single sound. Another one plays only after more than 0.1 s.
		if ((Time.time - m_lastCollapsingPlayTime) > COLLAPSE_INTERVAL)
		{
			m_lastCollapsingPlayTime = Time.time;
			SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("collapse_sound", m_machineTag));
		}
	}
	
	private void playCascade()
	{
		if ((Time.time - m_lastCascadePlayTime) > CASCADE_INTERVAL)
		{
			m_lastCascadePlayTime = Time.time;
			SoundManager.sharedManager().playEffectAndDestroy(ResourceManager.sharedManager.LoadSound("cascade_hit", m_machineTag));
		}
	}
	
	private void hideSymbolList()
	{
		foreach (Reel reel in m_reelSystem.reelsList)
		{
			foreach (Symbol symbol in reel.symbolList)
			{
				symbol.gameObject.SetActive(false);
			}
		}
	}
	
	private void showSymbolList()
	{
		foreach (Reel reel in m_reelSystem.reelsList)
		{
			foreach (Symbol symbol in reel.symbolList)
			{
				symbol.gameObject.SetActive(true);
			}
		}
	}

	private void setNumberOfSymbolsInStrip()
	{
		for (int i = 0; i < this.m_reelSystem.reelsList.Count; ++i)
		{
			this.m_reelSystem.populateStrip(i, 0);
		}
	}
	
	/// <summary>
	/// Cascading reels cannot be stopped early: this method does nothing, and CanStopReelAnimation
	/// always returns false.
	/// </summary>
	public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
	{

	}
	
	public bool CanStopReelAnimation(int reelIndex)
	{
		return false;
	}

	public bool IsAnimatingSpin()
	{
		return m_isAnimating;
	}
	
	private GoTween UseGoEaseTweenOnSymbol(Symbol symbol, float yOffset, Action onCompletion)
	{
		GoTweenConfig goTweenConfig = new GoTweenConfig();
		goTweenConfig.setEaseType(GoEaseType.QuadInOut);
		
		// Both flags are true, so the offset is relative and local, and each symbol moves by
		// yOffset from wherever it was placed.
		PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new Vector3(0, yOffset, 0), true, true);
		goTweenConfig.addTweenProperty(positionTweenProperty);
		
		goTweenConfig.setEaseType(GoEaseType.Linear);
		
		float ySpeed = 1000.0f; // Smbols/Seg
		// Duration scales with distance at 1000 yOffset units per second: an offset of -300 takes
		// 0.3 s, and an offset of 0 gives a zero-length tween.
		float tweenDuration = (Mathf.Abs(yOffset)/ySpeed);
		
		GoTween goTween = new GoTween(symbol.gameObject.transform, tweenDuration, goTweenConfig);
		
		goTween.setOnCompleteHandler((tween) => { onCompletion(); });
		
		return goTween;
	}
	#endregion
}
