/*
 * Builds and drives the on-screen part of a slot machine in Unity. Create makes the GameObject,
 * and Construct builds a ReelSystem, a LineAnimator, and a spin animator and director pair chosen
 * by machine type, then subscribes to the director's events. Most public methods forward straight
 * to the director, while the private handlers relay director events to this view's own events.
 * When a spin ends, the view asks onNextSpinRequest for another result and chains it, or raises
 * onSpinEnd when there is none. symbolsMinPositions is filled once during construction and is read
 * when stopping a reel to find which strip symbol is entering view.
 */
using System;
using MelriRia;

public class MachineView : UnityEngine.MonoBehaviour
{

    public delegate void OnDisplayResult(ISpinResult spinResult);
    public delegate ISpinResult OnNextSpinRequest();
    public delegate void OnSpinAnimationEnd();
    public delegate void OnStopSpinAvailable();
    public delegate void spinStartCallback(ISpinResult spinResult);
    public delegate void spinEndCallback();
    public delegate void winCallback(IWin win);
    public event OnDisplayResult onDisplayResult;
    public event winCallback onWin;
    public event spinEndCallback onSpinEnd;
    public event spinStartCallback onSpinStart;
    public event OnStopSpinAvailable onStopSpinAvailable;
    public event OnSpinAnimationEnd onSpinAnimationEnd;
    /// <summary>
    /// This is a plain delegate field rather than an event, so callers assign it. animationEnd
    /// invokes it directly, so it must be set before the first spin ends, and it returns null to
    /// end the chain of spins.
    /// </summary>
    public OnNextSpinRequest onNextSpinRequest;
    public Action onPauseSpot;

    /// <summary>
    /// Holds one entry per column: the upper bounds edge of the first symbol in that reel's
    /// symbolList, fixed at construction.
    /// </summary>
    private UnityEngine.Vector3[] symbolsMinPositions;
    private ISpinAnimator spinAnimator;
    private LineAnimator linesAnimator;
    private SpinDirector spinDirecotr;
    private MelriRia.ReelSystem reelsSystem;
    private float lineWinTimeWait;
    private MelriRia.MachineTableDimensions machineTableDimensions;
    private MelriRia.MachineSettings machineSettings;
    public UnityEngine.GameObject ScatterTorchRight;
    public UnityEngine.GameObject ScatterTorchLeft;

    public static MachineView Create(MelriRia.MachineSettings machineSettings)
    {
        UnityEngine.GameObject view = new UnityEngine.GameObject("MachineView");
        MachineView machineView = view.AddComponent<MachineView>();
        machineView.Construct(machineSettings);
        return machineView;
    }

    /// <summary>
    /// The order matters. The ReelSystem must be constructed first because both animators and the
    /// director take it. symbolsMinPositions must be allocated before
    /// setSymbolVisibilityStartingPoint fills it.
    /// </summary>
    private void Construct(MelriRia.MachineSettings machineSettings)
    {
        this.machineSettings = machineSettings;
        UnityEngine.GameObject reelsSystemGO = new UnityEngine.GameObject("ReelSystem");
        this.reelsSystem = reelsSystemGO.AddComponent<MelriRia.ReelSystem>();
        this.reelsSystem.Construct(machineSettings);
        this.reelsSystem.transform.parent = this.transform;
        this.linesAnimator = new LineAnimator(this.reelsSystem, machineSettings);
        // Only these four machine types are handled. The event subscriptions below need
        // spinDirecotr to have been assigned by one of the two branches.
        if (machineSettings.MACHINE_TYPE == MachineType.BLACK_JACK
            || machineSettings.MACHINE_TYPE == MachineType.CLASSIC || machineSettings.MACHINE_TYPE == MachineType.NORMAL)
        {
            this.spinAnimator = new SpinAnimator(this.reelsSystem, machineSettings);
            UnityEngine.GameObject spinDirecotrGO = new UnityEngine.GameObject("SpinDirector");
            this.spinDirecotr = spinDirecotrGO.AddComponent<SpinDirector>();
            this.spinDirecotr.Construct(spinAnimator, linesAnimator, reelsSystem, machineSettings);
            this.spinDirecotr.transform.parent = this.transform;
        }
        else if (machineSettings.MACHINE_TYPE == MachineType.CASCADE)
        {
            this.spinAnimator = new CascadingSpinAnimator(this.reelsSystem, machineSettings);
            UnityEngine.GameObject spinDirecotrGO = new UnityEngine.GameObject("CascadingSpinDirector");
            this.spinDirecotr = spinDirecotrGO.AddComponent<CascadingSpinDirector>();
            this.spinDirecotr.Construct(spinAnimator, linesAnimator, reelsSystem, machineSettings);
            this.spinDirecotr.transform.parent = this.transform;
        }
        // The two animationEnd overloads are picked by each event's delegate signature. The
        // ISpinResult version chains the next spin, and the parameterless one only raises
        // onSpinAnimationEnd.
        this.spinDirecotr.onSpinEnd += animationEnd;
        this.spinDirecotr.onSpinStart += animationStart;
        this.spinDirecotr.displaySpinResultCallBack += onDisplaySpinResult;
        this.spinDirecotr.onWinCallBack += OnWin;
        this.spinDirecotr.onStopSpinCanBePerformedEvent += OnStopSpinAvailableToPerform;
        this.spinDirecotr.spinAnimationEnd += animationEnd;
        this.spinDirecotr.onPauseSpotEnter += onPauseSpotEnter;
        this.machineTableDimensions = machineSettings.GetMachineTableDimensions();
        this.symbolsMinPositions = new UnityEngine.Vector3[machineTableDimensions.numOfColumns];
        setSymbolVisibilityStartingPoint();
    }

    /// <summary>
    /// Creates both torch effects lazily on the first call, then only switches particle emission.
    /// Later calls reuse the existing objects even if the reels have moved.
    /// </summary>
    public void setScatterEffect(bool onOff)
    {
        // When the setting is off, nothing is created and nothing is toggled.
        if (!machineSettings.SpecialEffects.scatterTorches)
            return;
        MelriRia.MachineTableDimensions tableDimensions = machineSettings.GetMachineTableDimensions();
        if (ScatterTorchLeft == null)
        {
            ScatterTorchLeft = UnityEngine.Object.Instantiate((UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/Effect/SparkelsOnScatter"));
            var symbol = reelsSystem.reelsList[0].symbolList[tableDimensions.numOfRows - 1];
            // Places the left torch at the lower-left corner of the last-row symbol in the first
            // column. For example, a symbol at (2, 1) with extents (0.5, 0.5) puts the torch at
            // (1.5, 0.5).
            ScatterTorchLeft.gameObject.transform.position = new UnityEngine.Vector3(symbol.gameObject.transform.position.x - symbol.sprite.GetUntrimmedBounds().extents.x, symbol.gameObject.transform.position.y - symbol.sprite.GetUntrimmedBounds().extents.y, symbol.gameObject.transform.position.z);
            ScatterTorchLeft.transform.parent = this.transform;
        }
        if (ScatterTorchRight == null)
        {
            ScatterTorchRight = UnityEngine.Object.Instantiate((UnityEngine.GameObject)UnityEngine.Resources.Load("Prefabs/Effect/SparkelsOnScatter"));
            var symbol = reelsSystem.reelsList[tableDimensions.numOfColumns - 1].symbolList[tableDimensions.numOfRows - 1];
            // The same as the left torch, but on the last column and shifted right by the
            // half-width, which gives the lower-right corner.
            ScatterTorchRight.gameObject.transform.position = new UnityEngine.Vector3(symbol.gameObject.transform.position.x + symbol.sprite.GetUntrimmedBounds().extents.x, symbol.gameObject.transform.position.y - symbol.sprite.GetUntrimmedBounds().extents.y, symbol.gameObject.transform.position.z);
            ScatterTorchRight.transform.parent = this.transform;
        }
        if (onOff)
        {
            foreach (UnityEngine.ParticleSystem system in ScatterTorchLeft.GetComponentsInChildren<UnityEngine.ParticleSystem>())
            {
                system.enableEmission = true;
            }
            foreach (UnityEngine.ParticleSystem system in ScatterTorchRight.GetComponentsInChildren<UnityEngine.ParticleSystem>())
            {
                system.enableEmission = true;
            }
        }
        else
        {
            foreach (UnityEngine.ParticleSystem system in ScatterTorchLeft.GetComponentsInChildren<UnityEngine.ParticleSystem>())
            {
                system.enableEmission = false;
            }
            foreach (UnityEngine.ParticleSystem system in ScatterTorchRight.GetComponentsInChildren<UnityEngine.ParticleSystem>())
            {
                system.enableEmission = false;
            }
        }
    }

    /// <summary>
    /// For each column, stores the symbol's x and z with y raised by the renderer's half-height.
    /// For example, a center y of 2 with extents.y of 0.6 stores 2.6.
    /// </summary>
    private void setSymbolVisibilityStartingPoint()
    {
        MelriRia.MachineTableDimensions tableDimensions = machineSettings.GetMachineTableDimensions();
        for (int i = 0; i < tableDimensions.numOfColumns; i++)
        {
            Symbol symbol = reelsSystem.reelsList[i].symbolList[0];
            UnityEngine.Bounds bounds = symbol.sprite.GetComponent<UnityEngine.Renderer>().bounds;
            this.symbolsMinPositions[i] = new UnityEngine.Vector3(symbol.transform.position.x, symbol.transform.position.y + bounds.extents.y, symbol.transform.position.z);
        }
    }

    /// <summary>
    /// onPauseSpot is invoked without a null check, so it must be assigned before the director
    /// reaches a pause spot.
    /// </summary>
    private void onPauseSpotEnter()
    {
        this.onPauseSpot();
    }

    /// <summary>
    /// Like onDisplayResult, onSpinStart and onSpinEnd, this event is raised without a null check
    /// and needs at least one subscriber.
    /// </summary>
    private void OnWin(IWin win)
    {
        this.onWin(win);
    }

    private void onDisplaySpinResult(ISpinResult spinResult)
    {
        this.onDisplayResult(spinResult);
    }


    public void setIsAutoSpinOn(bool isAutoSpinOn)
    {
        this.spinDirecotr.setIsAutoSpinOn(isAutoSpinOn);
    }

    public MelriRia.ReelSystem getReelSystem()
    {
        return this.reelsSystem;
    }

    /// <summary>
    /// Follow-up spins use WAIT_FOR_LINE_DISPLAY rather than NORMAL. onSpinEnd fires only once no
    /// further result is returned.
    /// </summary>
    private void animationEnd(ISpinResult spinResult)
    {
        ISpinResult nextSpin = onNextSpinRequest();
        if (nextSpin != null)
        {
            this.show(nextSpin, DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY);
        }
        else
        {
            this.onSpinEnd();
        }
    }

    private void animationStart(ISpinResult spinResult)
    {
        this.onSpinStart(spinResult);
    }

    /// <summary>
    /// This version tolerates having no subscribers.
    /// </summary>
    private void animationEnd()
    {
        if (onSpinAnimationEnd != null)
            onSpinAnimationEnd();
    }

    public bool isPaused()
    {
        return this.spinDirecotr.isPaused();
    }

    private void OnStopSpinAvailableToPerform()
    {
        if (onStopSpinAvailable != null)
            onStopSpinAvailable();
    }

    public void Pause()
    {
        this.spinDirecotr.Pause();
    }

    public void Continue()
    {
        this.spinDirecotr.Continue();
    }

    public void showSymbols(MelriRia.SymbolsArray symbolsToShow)
    {
        this.reelsSystem.showSymbols(symbolsToShow);
    }

    public void show(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour)
    {
        this.spinDirecotr.startSpin(spinResult, displayBehaviour);
    }

    /// <summary>
    /// Stops the reel only while it is moving, passing the strip index of the first symbol that has
    /// entered view.
    /// </summary>
    public void StopReelMovement(int reelIndex)
    {
        if (spinDirecotr.IsCurrentReelMoving(reelIndex))
            spinDirecotr.StopReelMovement(reelIndex, CurrentFirstVisibileSymbolOnReel(reelIndex));
    }

    /// <summary>
    /// Reports whatever the director's canStopAnimationInProgress returns.
    /// </summary>
    public bool IsSpinAnimationInProgress()
    {
        return spinDirecotr.canStopAnimationInProgress();
    }

    public bool IsDisplayingLineResults()
    {
        return this.spinDirecotr.IsDisplayingLines();
    }

    public bool IsDisplayingWinResults()
    {
        return this.spinDirecotr.IsDisplayingWins();
    }

    /// <summary>
    /// The default behaviour used for a spin that is not chained.
    /// </summary>
    public void show(ISpinResult spinResult)
    {
        this.show(spinResult, DirectorDisplayBehaviour.NORMAL);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Walks the reel's stripList in order and returns the first index whose sprite's lower bounds
    /// edge lies below that column's stored upper limit. For example, with a limit y of 3, a sprite
    /// centered at 3.2 with extents.y of 0.5 has its lower edge at 2.7, so that index is returned.
    /// </summary>
    public int CurrentFirstVisibileSymbolOnReel(int reelIndex)
    {
        Reel reel = this.reelsSystem.reelsList[reelIndex];
        for (int i = 0; i < reel.stripList.Count; i++)
        {
            Symbol symbol = reel.stripList[i];
            float visisBleStartY = symbol.sprite.transform.position.y - symbol.sprite.GetComponent<UnityEngine.Renderer>().bounds.extents.y;
            float visibileEndY = this.symbolsMinPositions[reelIndex].y;
            if (visisBleStartY < visibileEndY)
            {
                return i;
            }
        }
        // Returned when the strip is empty or no symbol has crossed the limit yet.
        return -1;
    }
}
