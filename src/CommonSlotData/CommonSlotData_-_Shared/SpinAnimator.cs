/*
 * Animates slot-machine reel spins with GoKit tweens on each reel's transform. animateSpin loads
 * the result symbols and starts one tween chain per reel: a short ease-in drop followed by a long
 * continuous roll. When a reel's roll ends, a stop sequence is built for that reel, chosen by the
 * machine type (NORMAL bounces, CLASSIC shakes). Each reel sets its slot in a shared finished-flag
 * array. When every flag is set, the reels are reset and onAnimationEnd is called.
 * StopReelAnimation lets one running reel be cut short and snapped so its visible symbols line up.
 */
using System;
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

public class SpinAnimator : MonoBehaviour, ISpinAnimator
{
    /// <summary>
    /// Duration in seconds of the ease-in tween that drops each reel by one symbol height before
    /// the continuous roll.
    /// </summary>
    private const float REEL_OFF_DISTANCE_BEFORE_SPIN_DOWN = 0.15f;
    /// <summary>
    /// Used as seconds per symbol height, both for the continuous roll and for realigning a reel
    /// that was stopped early.
    /// </summary>
    private const float NORMAL_DISTANCE_PER_SYMBOL = 0.075f;

    private MelriRia.ReelSystem m_reelSystem;

    /// <summary>
    /// World positions of each reel's first symbol, captured at construction. StopReelAnimation
    /// uses them as the target alignment.
    /// </summary>
    private Vector3[] m_reelsActualTopSymbolPosition;
    /// <summary>
    /// One chain per reel (ease-in, then continuous roll). Entries stay null until the first spin
    /// creates them.
    /// </summary>
    private GoTweenChain[] m_reelContinuousMotionTween;

    private GoTweenChain[] m_reelStopMotionTween;

    /// <summary>
    /// When false, reels that finish their roll get no stop sequence. Their finished flags are then
    /// never set, so the spin never ends.
    /// </summary>
    public bool gotSpinResults = true;
    /// <summary>
    /// Indexed by reel. Cleared at the start of each spin and set as each reel's stop sequence
    /// completes.
    /// </summary>
    private bool[] m_reelFinishedAnimatingFlag;
    private AudioSource m_reel_spin_audio_source;

    private float m_singleSymbolContinuousMotionTime;
    private MachineTableDimensions m_machineTableDimensions;
    private string m_machineTag;
    private bool m_hasRealSound;
    private MachineType m_machineType;
    private MachineSettings m_machineSettings;

    /// <summary>
    /// Reads the column count to size every per-reel array. It expects reelSystem to already hold
    /// reels with at least one symbol each, because the top positions are sampled here.
    /// </summary>
    public SpinAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
    {
        m_machineTag = machineSettings.MACHINE_TAG;
        m_machineTableDimensions = machineSettings.GetMachineTableDimensions();
        m_hasRealSound = machineSettings.HAS_REAL_SPIN_SOUND;
        m_machineType = machineSettings.MACHINE_TYPE;
        m_machineSettings = machineSettings;

        int totalColumns = m_machineTableDimensions.numOfColumns;
        m_reelsActualTopSymbolPosition = new Vector3[totalColumns];
        m_reelContinuousMotionTween = new GoTweenChain[totalColumns];
        m_reelStopMotionTween = new GoTweenChain[totalColumns];
        m_reelFinishedAnimatingFlag = new bool[totalColumns];

        m_reelSystem = reelSystem;
        updateActualTopSymbolPosition();
        resetFalgsForStopSpin();
        f_isAnimatingSpin = false;
    }

    public bool f_isAnimatingSpin { get; private set; }
    public Action onAnimationEnd { get; set; }

    /// <summary>
    /// Symbols are loaded before the strips are populated and the tweens built, so the reels roll
    /// toward the result symbols.
    /// </summary>
    public void animateSpin(ISpinResult spinResult)
    {
        m_reelSystem.loadSymbols(spinResult.resultSet.visualSymbolsArray);

        f_isAnimatingSpin = true;

        startSpinAnimation();
    }

    /// <summary>
    /// The flag check comes first, so before any spin has started the tween array, which still
    /// holds nulls, is never read.
    /// </summary>
    public bool CanStopReelAnimation(int reelIndex)
    {
        if (f_isAnimatingSpin)
        {
            return currentReelCanBeStopped(reelIndex);
        }

        return false;
    }

    public bool IsAnimatingSpin()
    {
        return f_isAnimatingSpin;
    }


    private void updateActualTopSymbolPosition()
    {
        for (int i = 0; i < m_reelsActualTopSymbolPosition.Length; i++)
        {
            m_reelsActualTopSymbolPosition[i] = m_reelSystem.reelsList[i].symbolList[0].gameObject.transform.position;
        }
    }


    private void resetFalgsForStopSpin()
    {
        for (var i = 0; i < m_reelFinishedAnimatingFlag.Length; i++)
        {
            m_reelFinishedAnimatingFlag[i] = false;
        }
    }

    /// <summary>
    /// Clears the flag before calling the callback, so the callback sees the animator as idle.
    /// onAnimationEnd is invoked directly, so it has to be assigned before any spin completes.
    /// </summary>
    private void animationEnd()
    {
        f_isAnimatingSpin = false;
        m_reelSystem.ResetReelsPosition();

        onAnimationEnd ();
    }

    /// <summary>
    /// Returns true as soon as no false flag is found. With zero columns it returns true at once.
    /// </summary>
    private bool allReelsHaveFinishedAnimation()
    {
        bool flag = true;

        for (int i = 0; i < m_reelFinishedAnimatingFlag.Length; i++)
        {
            if (m_reelFinishedAnimatingFlag[i] == false)
            {
                flag = false;
                break;
            }
        }

        return flag;
    }

    private void Start()
    {
    }

    /// <summary>
    /// Strips must be populated before the tweens are built, because setContinuousMotionForReel
    /// reads the populated symbol count.
    /// </summary>
    private void startSpinAnimation()
    {
        m_reelSystem.populateAllStrips();

        resetFalgsForStopSpin();

        startRollingMotion();
    }


    /// <summary>
    /// The looped spin sound is kept in m_reel_spin_audio_source so onReelFinishAnimation can stop
    /// it later.
    /// </summary>
    private void startRollingMotion()
    {
        if (m_hasRealSound)
        {
            m_reel_spin_audio_source =
                SoundManager.sharedManager().PlayEffectLooped(
                    ResourceManager.sharedManager.LoadSound("reel_spin_sound", m_machineTag));
        }

        setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement();
        // Each reel gets a fresh chain that replaces the previous spin's chain, and all chains
        // start together in the same frame.
        for (int i = 0; i < m_reelContinuousMotionTween.Length; i++)
        {
            m_reelContinuousMotionTween[i] = new GoTweenChain();
            m_reelContinuousMotionTween[i].append(setEaseInTweenForReel(i)
            );
            m_reelContinuousMotionTween[i].append(setContinuousMotionForReel(i)
            );

            m_reelContinuousMotionTween[i].play();
        }
    }

    /// <summary>
    /// Fixes the per-symbol roll time at 0.075 s for every spin.
    /// </summary>
    private void setTimeTakenForASingleSymbolLengthToBeCoveredInContinuousMovement()
    {
        m_singleSymbolContinuousMotionTime = NORMAL_DISTANCE_PER_SYMBOL;
    }

    /// <summary>
    /// Drops the reel by one symbol height over 0.15 s with SineIn easing, so the roll speeds up
    /// instead of jumping straight to full speed.
    /// </summary>
    private GoTween setEaseInTweenForReel(int reelIndex)
    {
        PositionTweenProperty easeInMotionTweenProperty = new PositionTweenProperty(
            new Vector3(0.0f, -m_reelSystem.symbolHeight, 0.0f), true, true);

        GoTweenConfig easeInMotionTweenConfig = new GoTweenConfig();
        easeInMotionTweenConfig.addTweenProperty(easeInMotionTweenProperty);
        easeInMotionTweenConfig.setEaseType(GoEaseType.SineIn);

        GoTween reelDelayReducingTween =
            new GoTween(m_reelSystem.reelsList[reelIndex].transform,
                REEL_OFF_DISTANCE_BEFORE_SPIN_DOWN, easeInMotionTweenConfig);

        return reelDelayReducingTween;
    }

    /// <summary>
    /// Rolls through all populated symbols except numOfRows + 1, leaving the stop sequence to cover
    /// the last rows. For example, 30 populated symbols and 3 rows give 26 symbols of travel,
    /// taking 26 × 0.075 = 1.95 s. The completion callback captures reelIndex, so each reel starts
    /// its own stop independently.
    /// </summary>
    private GoTween setContinuousMotionForReel(int reelIndex)
    {
        int symbolsToTravelTilTopmost = m_reelSystem.getPopulatedSymbolsForReel(reelIndex) - (m_machineTableDimensions.numOfRows + 1);
        float movementAmount = (m_reelSystem.symbolHeight)*symbolsToTravelTilTopmost;
        PositionTweenProperty continuousMotionTweenProperty = new PositionTweenProperty(
            new Vector3(0.0f, -movementAmount, 0.0f),
            true, true);

        GoTweenConfig continuousMotionTweenConfig = new GoTweenConfig();
        continuousMotionTweenConfig.addTweenProperty(continuousMotionTweenProperty);
        continuousMotionTweenConfig.id = reelIndex;

        float timeTakenForReelContinuousMotion = symbolsToTravelTilTopmost*m_singleSymbolContinuousMotionTime;

        GoTween reelContinuousMotionTween =
            new GoTween(m_reelSystem.reelsList[reelIndex].transform,
                timeTakenForReelContinuousMotion, continuousMotionTweenConfig,
                (AbstractGoTween c) => onReelContinuousAnimationEnd(reelIndex));

        return reelContinuousMotionTween;
    }

    private void onReelContinuousAnimationEnd(int reelIndex)
    {
        startFinalReelMovement(reelIndex);
    }

    /// <summary>
    /// Machine types other than NORMAL and CLASSIC get no stop sequence, so their reels never flag
    /// as finished.
    /// </summary>
    private void startFinalReelMovement(int reelIndex)
    {
        if (this.gotSpinResults)
        {
            if (m_machineType == MachineType.NORMAL)
            {
                stopNormalSpinAnimation(reelIndex);
            }
            else if (m_machineType == MachineType.CLASSIC)
            {
                stopClassicalSpinAnimation(reelIndex);
            }
        }
    }


    /// <summary>
    /// Builds a chain that first travels the remaining numOfRows symbol heights at roll speed and
    /// plays the stop sound. It then overshoots by half a symbol (0.1 s, SineOut) and comes back up
    /// by half a symbol (0.22 s). With 3 rows this is 0.225 + 0.1 + 0.22 = 0.545 s in total.
    /// </summary>
    private void stopNormalSpinAnimation(int reelIndex)
    {
        MachineTableDimensions tableDimensions = m_machineTableDimensions;

        m_reelStopMotionTween[reelIndex] = new GoTweenChain();

        PositionTweenProperty spinDown1TweenProperty = new PositionTweenProperty(
            new Vector3(0.0f, -m_reelSystem.symbolHeight*tableDimensions.numOfRows, 0.0f), true, true);

        GoTweenConfig spinDown1TweenConfig = new GoTweenConfig();
        spinDown1TweenConfig.addTweenProperty(spinDown1TweenProperty);
        spinDown1TweenConfig.id = reelIndex;


        PositionTweenProperty bounceDownTweenProperty =
            new PositionTweenProperty(new Vector3(0.0f, -m_reelSystem.symbolHeight / 2.0f, 0.0f), true, true);

        GoTweenConfig bounceDownTweenConfig = new GoTweenConfig();
        bounceDownTweenConfig.addTweenProperty(bounceDownTweenProperty);
        bounceDownTweenConfig.setEaseType(GoEaseType.SineOut);
        bounceDownTweenConfig.id = reelIndex;


        PositionTweenProperty bounceUpTweenProperty =
            new PositionTweenProperty(new Vector3(0.0f, m_reelSystem.symbolHeight / 2.0f, 0.0f), true, true);

        GoTweenConfig bounceUpTweenConfig = new GoTweenConfig();
        bounceUpTweenConfig.addTweenProperty(bounceUpTweenProperty);
        bounceUpTweenConfig.id = reelIndex;

        // The stop sound plays when the reel reaches its final row, before the bounce.
        GoTween spinDown1Tween =
            new GoTween(m_reelSystem.reelsList[reelIndex].transform, 
                m_singleSymbolContinuousMotionTime*tableDimensions.numOfRows,
                spinDown1TweenConfig, (AbstractGoTween c) =>
                {
                    playReelStopSound();
                });

        GoTween bounceDownTween =
            new GoTween(m_reelSystem.reelsList[reelIndex].transform, 
                        0.1f,
                        bounceDownTweenConfig
            );

        // Reports the finish using the tween's id, which was set to reelIndex in its config.
        GoTween bounceUpTween =
            new GoTween(m_reelSystem.reelsList[reelIndex].transform, 
            0.22f,
                        bounceUpTweenConfig, 
                        (AbstractGoTween c) =>
                        {
                            onReelFinishAnimation(c.id);
                        });



        m_reelStopMotionTween[reelIndex]
                .append(spinDown1Tween);

        m_reelStopMotionTween[reelIndex]
                .append(bounceDownTween);

        m_reelStopMotionTween[reelIndex]
            .append(bounceUpTween);


        // A zero relative move acts only as a timer. It is used to reset the strip once the stop
        // chain is over.
        PositionTweenProperty resettingTweenProperty = new PositionTweenProperty(
    		new Vector3(0.0f, 0.0f, 0.0f), true, true);
			
        GoTweenConfig resettingTweenConfig = new GoTweenConfig();
        resettingTweenConfig.addTweenProperty(resettingTweenProperty);
        resettingTweenConfig.id = reelIndex;

        // Reads the chain's duration, so it must be built after all three tweens are appended.
        // Otherwise the timer would be shorter than the bounce.
        GoTween resettingTween = 
            new GoTween(m_reelSystem.reelsList[reelIndex].transform, 
                        m_reelStopMotionTween[reelIndex].duration,
                        resettingTweenConfig,
                        (AbstractGoTween c) => {
                            m_reelSystem.reelsList[c.id].resetStrip();
                        });

        m_reelStopMotionTween[reelIndex].play();

        Go.addTween(resettingTween);
    }

    /// <summary>
    /// Builds a chain that first travels numOfRows symbol heights at roll speed and then shakes
    /// vertically for 0.2 s. Two separate timers run alongside it: one plays the stop sound at the
    /// end of the travel, the other marks the reel finished and resets its strip. With 3 rows the
    /// travel takes 0.225 s and the finish timer 0.425 s, matching the chain's length.
    /// </summary>
    private void stopClassicalSpinAnimation(int reelIndex)
    {
        float classicSlowDownExtraTimeSeconds = 0.2f;
        MachineTableDimensions tableDimensions = m_machineTableDimensions;

        m_reelStopMotionTween[reelIndex] = new GoTweenChain();

        float totalSlowdownTime = m_singleSymbolContinuousMotionTime*tableDimensions.numOfRows +
                                  classicSlowDownExtraTimeSeconds;

        PositionTweenProperty resettingTweenProperty = new PositionTweenProperty(
            new Vector3(0.0f, 0.0f, 0.0f), true, true);

        GoTweenConfig resettingTweenConfig = new GoTweenConfig();
        resettingTweenConfig.addTweenProperty(resettingTweenProperty);
        resettingTweenConfig.id = reelIndex;

        // The finish is reported from this timer rather than from the chain, so the flag is set
        // when the shake time is up.
        GoTween resettingTween =
            new GoTween(m_reelSystem.reelsList[reelIndex].transform, 
                        totalSlowdownTime,
                        resettingTweenConfig,
                (AbstractGoTween c) =>
                {
                    onReelFinishAnimation(c.id);
                    m_reelSystem.reelsList[c.id].resetStrip();
                });


        // Has the same length as the travel tween, so the stop sound lines up with the reel
        // reaching its last row. It reuses resettingTweenConfig, including its zero move and id.
        GoTween classicMachineSoundHoldTween
            = new GoTween(m_reelSystem.reelsList[reelIndex].transform, 
            m_singleSymbolContinuousMotionTime*tableDimensions.numOfRows, 
            resettingTweenConfig, 
            (AbstractGoTween c) =>
            {
                playReelStopSound();
            });

        PositionTweenProperty cancelOutContinuousMotionTweenProperty = new PositionTweenProperty(
            new Vector3(0.0f, -m_reelSystem.symbolHeight*tableDimensions.numOfRows, 0.0f), true, true);

        GoTweenConfig cancelOutContinuousMotionTweenConfig = new GoTweenConfig();
        cancelOutContinuousMotionTweenConfig.addTweenProperty(
	        cancelOutContinuousMotionTweenProperty);
        cancelOutContinuousMotionTweenConfig.id = reelIndex;

        GoTween cancelOutContinuousMotionTween =
            new GoTween(
                m_reelSystem.reelsList[reelIndex].transform, 
                m_singleSymbolContinuousMotionTime*tableDimensions.numOfRows,
                cancelOutContinuousMotionTweenConfig,
                (AbstractGoTween c) =>
                {
                }
            );

        // The shake has no id or completion callback. Its end is covered by resettingTween
        // finishing at the same time.
        GoTweenConfig resettingShakeTweenConfig = new GoTweenConfig();
        resettingShakeTweenConfig.setEaseType(GoEaseType.Linear);
        ShakeTweenProperty shakeTweenProperty =
            new ShakeTweenProperty(new Vector3(0.0f, 5.0f, 0.0f), GoShakeType.Position);
        resettingShakeTweenConfig.addTweenProperty(shakeTweenProperty);

        GoTween gotoResetTweenWithShake =
            new GoTween(m_reelSystem.reelsList[reelIndex].transform, 
                        classicSlowDownExtraTimeSeconds,
                resettingShakeTweenConfig);

        m_reelStopMotionTween[reelIndex]
            .append(cancelOutContinuousMotionTween);

        m_reelStopMotionTween[reelIndex]
            .append(gotoResetTweenWithShake);

        m_reelStopMotionTween[reelIndex].play();

        Go.addTween(resettingTween);
        Go.addTween(classicMachineSoundHoldTween);
    }


    /// <summary>
    /// The looped spin sound is stopped when the reel at index Count - 2 finishes, not when the
    /// last reel does.
    /// </summary>
    private void onReelFinishAnimation(int reelIndex)
    {
        if (reelIndex == m_reelSystem.reelsList.Count - 2 && m_hasRealSound)
        {
            SoundManager.sharedManager().StopEffectLooped(m_reel_spin_audio_source);
        }

        m_reelFinishedAnimatingFlag[reelIndex] = true;

        // For CLASSIC machines, every tween still targeting a reel transform is killed before the
        // reels are reset.
        if (allReelsHaveFinishedAnimation())
        {
            if (m_machineType == MachineType.CLASSIC)
            {
                foreach (Reel reel in m_reelSystem.reelsList)
                {
                    Go.killAllTweensWithTarget(reel.gameObject.transform);
                }
            }
            animationEnd();
        }
    }

    private void resetAllStrips()
    {
        foreach (Reel reel in m_reelSystem.reelsList)
        {
            reel.resetStrip();
        }
    }

    /// <summary>
    /// Only a reel whose continuous chain is in the Running state can be stopped early. Its roll is
    /// paused, and the rows now on screen are copied into the strip slots just below the padding.
    /// The reel then slides so those copies align with the recorded top position. Unlike
    /// CanStopReelAnimation, it does not check f_isAnimatingSpin.
    /// </summary>
    public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        if (currentReelCanBeStopped(reelIndex))
        {
            stopCurrentReel(reelIndex);
            Symbol[] currentSymbolsVisibleOnReel = captureCurrentSymbolsVisibleOnReel(reelIndex,
                currentFirstVisibleSymbolOnReel);

            insertVisibleSymbolsInProperPosition(reelIndex, currentSymbolsVisibleOnReel);
            moveSymbolsToProperPosition(reelIndex, currentFirstVisibleSymbolOnReel);
        }
        else return; //ignore click if reel is on postspin mode
    }

    /// <summary>
    /// Slides the reel down by the vertical gap between the first visible symbol and the recorded
    /// top position, at roll speed. For example, a gap of 2.5 symbol heights takes 2.5 × 0.075 =
    /// 0.1875 s. After that, the paused continuous chain is completed and destroyed.
    /// </summary>
    private void moveSymbolsToProperPosition(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        Vector3 topSpritePosition =
            m_reelSystem.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel].transform.position;
        float distanceToCover = Math.Abs(topSpritePosition.y - m_reelsActualTopSymbolPosition[reelIndex].y);

        Vector3 changeInTopSymbolPosition = new Vector3(0.0f, -distanceToCover, 0.0f);

        PositionTweenProperty realignTweenProperty = new PositionTweenProperty(
            changeInTopSymbolPosition, true, true);

        GoTweenConfig realignTweenConfig = new GoTweenConfig();
        realignTweenConfig.addTweenProperty(realignTweenProperty);
        realignTweenConfig.id = reelIndex;

        float timeForProperFillUp = (distanceToCover/m_reelSystem.symbolHeight)*NORMAL_DISTANCE_PER_SYMBOL;

        GoTween realignSprites =
            new GoTween(m_reelSystem.reelsList[reelIndex].transform, 
                        timeForProperFillUp,
                        realignTweenConfig,
                (AbstractGoTween c) =>
                {
                    moveReelToEndOfContinuousMovement(reelIndex);
                });

        Go.addTween(realignSprites);
    }

    private void stopCurrentReel(int reelIndex)
    {
        m_reelContinuousMotionTween[reelIndex].pause();
    }

    /// <summary>
    /// Reads numOfRows consecutive strip entries starting at currentFirstVisibleSymbolOnReel. That
    /// index plus numOfRows must stay within stripList.
    /// </summary>
    private Symbol[] captureCurrentSymbolsVisibleOnReel(int reelIndex, int currentFirstVisibleSymbolOnReel)
    {
        Symbol[] symbolsVisibleOnReel = new Symbol[m_machineTableDimensions.numOfRows];
        for (int i = 0; i < m_machineTableDimensions.numOfRows; i++)
        {
            symbolsVisibleOnReel[i] = m_reelSystem.reelsList[reelIndex].stripList[currentFirstVisibleSymbolOnReel + i];
        }
        return symbolsVisibleOnReel;
    }

    private void moveReelToEndOfContinuousMovement(int reelIndex)
    {
        m_reelContinuousMotionTween[reelIndex].complete();
        m_reelContinuousMotionTween[reelIndex].destroy();
    }

    /// <summary>
    /// Writes into strip slots numOfRows + 1 + i, so the strip must have at least 2 × numOfRows + 1
    /// entries. Each target symbol takes the captured symbol's index, the sprite names looked up
    /// for that index, and the height configuration.
    /// </summary>
    private void insertVisibleSymbolsInProperPosition(int reelIndex, Symbol[] currentVisibleSymbols)
    {
        for (int i = 0; i < currentVisibleSymbols.Length; i++)
        {
            Symbol paddingSymbol = m_reelSystem.reelsList[reelIndex].stripList[m_machineTableDimensions.numOfRows + i + 1];


            Symbol newSymbol = currentVisibleSymbols[i];

            int symbolIndex = newSymbol.symbolIndex;
            List<string> symbolSpriteNames =
                m_machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex);
            paddingSymbol.setSymbol(symbolIndex, symbolSpriteNames, m_machineSettings.HEIGHT_CONFIGURATION);
        }
    }

    /// <summary>
    /// Paused, completed and destroyed chains all report false, so a reel that is already stopping
    /// ignores further stop requests.
    /// </summary>
    private bool currentReelCanBeStopped(int reelIndex)
    {
        return m_reelContinuousMotionTween[reelIndex].state == GoTweenState.Running;
    }

    private void playReelStopSound()
    {
        SoundManager.sharedManager().playEffect(ResourceManager.sharedManager.LoadSound("reelstopsound1", m_machineTag));
    }
}
