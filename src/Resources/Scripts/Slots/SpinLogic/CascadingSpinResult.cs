/*
 * Holds the outcome of one step of a cascading spin: the symbol grid, the wins found on it, and
 * the flags the caller uses to decide what happens next. One constructor wraps a fresh ResultSet.
 * The other copies every field of a result computed elsewhere, forces the type to CASCADE and
 * clears the two cascade flags. CascadingSpinService builds instances through the copy
 * constructor. It then overwrites winAmount, bigWinType, hasCascade, isLastInSequence, score and
 * the level-up fields before returning the result.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;

public class CascadingSpinResult : ISpinResult
{
    /// <summary>
    /// Set only in the constructors, and both of them set it to SPIN_RESULT_TYPE.CASCADE, so every
    /// instance reports that type.
    /// </summary>
    private SPIN_RESULT_TYPE _spinResultType;
    public SPIN_RESULT_TYPE spinResultType
    {
        get { return _spinResultType; }
        private set { _spinResultType = value; }
    }

    private MelriRia.ResultSet _resultSet;
    public MelriRia.ResultSet resultSet
    {
        get { return _resultSet; }
        set { _resultSet = value; }
    }

    /// <summary>
    /// On a step that continues the cascade this is that step's own win. On the step that ends the
    /// sequence, the service replaces it with the total credited across all steps.
    /// </summary>
    private long _winAmount;
    public long winAmount
    {
        get { return _winAmount; }
        set { _winAmount = value; }
    }

    private long _score;
    public long score
    {
        get { return _score; }
        set { _score = value; }
    }
    private int _bet;
    public int bet
    {
        get { return _bet; }
        set { _bet = value; }
    }

    private long _lineWinAmount;
    public long lineWinAmount
    {
        get { return _lineWinAmount; }
        set { _lineWinAmount = value; }
    }

    private long _flyingSackWinAmount;
    public long flyingSackWinAmount
    {
        get { return _flyingSackWinAmount; }
        set { _flyingSackWinAmount = value; }
    }

    private List<LineWinData> _lineWinsList;
    public List<LineWinData> lineWinsList
    {
        get { return _lineWinsList; }
        set { _lineWinsList = value; }
    }

    private List<LineWinData> _specialWins;
    public List<LineWinData> specialWins
    {
        get { return _specialWins; }
        set { _specialWins = value; }
    }

    private string _odds_id;
    public string odds_id
    {
        get { return _odds_id; }
        set { _odds_id = value; }
    }

    private bool _hasSpecailSymbols;
    public bool hasSpecailSymbols
    {
        get { return _hasSpecailSymbols; }
        set { _hasSpecailSymbols = value; }
    }

    private bool _hasScatter;
    public bool hasScatter
    {
        get { return _hasScatter; }
        set { _hasScatter = value; }
    }

    private BIG_WIN_TYPE _bigWinType;
    public BIG_WIN_TYPE bigWinType
    {
        get { return _bigWinType; }
        set { _bigWinType = value; }
    }

    private int _freeSpins;
    public int freeSpins
    {
        get { return _freeSpins; }
        set { _freeSpins = value; }
    }

    private bool _hasLevelUp;
    public bool hasLevelUp
    {
        get { return _hasLevelUp; }
        set { _hasLevelUp = value; }
    }


    private int _levelUpAmount;
    public int levelUpAmount
    {
        get { return _levelUpAmount; }
        set { _levelUpAmount = value; }
    }


    private BonusResult _bonusResult;
    public BonusResult bonusResult
    {
        get { return _bonusResult; }
        set { _bonusResult = value; }
    }

    private bool _hasBonus;
    public bool hasBonus
    {
        get { return _hasBonus; }
        set { _hasBonus = value; }
    }

    /// <summary>
    /// True when the step produced line wins, which means another collapse-and-refill step follows.
    /// The service sets it, because the copy constructor always clears it.
    /// </summary>
    private bool _hasCascade;
    public bool hasCascade
    {
        get { return _hasCascade; }
        set { _hasCascade = value; }
    }

    /// <summary>
    /// The service sets this after it updates the free-spin and cascade state. It is true only when
    /// neither a pending cascade nor remaining free spins would trigger another spin.
    /// </summary>
    private bool _isLastInSequence;
    public bool isLastInSequence
    {
        get { return _isLastInSequence; }
        set { _isLastInSequence = value; }
    }

    private bool _hasJackpot;
    public bool hasJackpot
    {
        get { return _hasJackpot; }
        set { _hasJackpot = value; }
    }

    private long _jackpotWin;
    public long jackpotWin
    {
        get { return _jackpotWin; }
        set { _jackpotWin = value; }
    }

    private bool _shouldDisplayFlyingSack;
    public bool shouldDisplayFlyingSack
    {
        get { return _shouldDisplayFlyingSack; }
        set { _shouldDisplayFlyingSack = value; }
    }

    private int _lowPayoutThreshold;
    public int lowPayoutThreshold
    {
        get { return _lowPayoutThreshold; }
        set { _lowPayoutThreshold = value; }
    }

    private int _highPayoutThreshold;
    public int highPayoutThreshold
    {
        get { return _highPayoutThreshold; }
        set { _highPayoutThreshold = value; }
    }

    private long _sideExperincesWins;
    public long sideExperincesWins
    {
        get { return _sideExperincesWins; }
        set { _sideExperincesWins = value; }
    }

    public long sideBetReturn { get; set; }

    /// <summary>
    /// Leaves lineWinsList and specialWins unset, so those lists must be assigned before addLineWin
    /// or addSpecialWin is used. All other fields keep their default values.
    /// </summary>
    public CascadingSpinResult(ResultSet resultSet)
    {
        this.spinResultType = SPIN_RESULT_TYPE.CASCADE;
        this.resultSet = resultSet;
    }


    /// <summary>
    /// Copies field by field from another result. hasCascade and isLastInSequence are reset to
    /// false instead of copied, so the owner must set both after it inspects the wins.
    /// </summary>
    public CascadingSpinResult(ISpinResult spinResult)
    {

        this.spinResultType = SPIN_RESULT_TYPE.CASCADE;
        this.resultSet = spinResult.resultSet;
        this.winAmount = spinResult.winAmount;
        this.lineWinAmount = spinResult.lineWinAmount;
        this.flyingSackWinAmount = spinResult.flyingSackWinAmount;
        this.lineWinsList = spinResult.lineWinsList;
        this.specialWins = spinResult.specialWins;
        this.hasSpecailSymbols = spinResult.hasSpecailSymbols;
        this.hasScatter = spinResult.hasScatter;
        this.bigWinType = spinResult.bigWinType;
        this.freeSpins = spinResult.freeSpins;
        this.hasLevelUp = spinResult.hasLevelUp;
        this.bonusResult = spinResult.bonusResult;
        this.hasBonus = spinResult.hasBonus;
        this.hasJackpot = spinResult.hasJackpot;
        this.jackpotWin = spinResult.jackpotWin;
        this.shouldDisplayFlyingSack = spinResult.shouldDisplayFlyingSack;
        this.hasCascade = false;
        this.isLastInSequence = false;
        this.lowPayoutThreshold = spinResult.lowPayoutThreshold;
        this.highPayoutThreshold = spinResult.highPayoutThreshold;
        this.score = spinResult.score;
        this.bet = spinResult.bet;
        this.levelUpAmount = spinResult.levelUpAmount;
        this.odds_id = spinResult.odds_id;
        this.sideExperincesWins = spinResult.sideExperincesWins;
        this.sideBetReturn = spinResult.sideBetReturn;
    }

    /// <summary>
    /// Appends to the current lineWinsList. The service later passes that same list to
    /// collapseResultSet as the set of positions to clear.
    /// </summary>
    public void addLineWin(LineWinData lineWin)
    {
        this.lineWinsList.Add(lineWin);
    }
    public void addSpecialWin(LineWinData specialWin)
    {
        this.specialWins.Add(specialWin);
    }
}
