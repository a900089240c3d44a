/*
 * Holds the outcome of one spin: the result set it came from, payout totals, line and special
 * wins, and flags for bonus, jackpot, level-up and free spins. The constructor sets the type to
 * SINGLE, creates empty win lists and zeroes the totals, and addLineWin and addSpecialWin then
 * append to those lists.
 */
using System.Collections.Generic;
public class SpinResult : ISpinResult
{
    SPIN_RESULT_TYPE m_spinResultType;
    public SPIN_RESULT_TYPE spinResultType
    {
        get { return m_spinResultType; }
        // With a private setter, only this class can change the type, and the constructor sets it
        // to SINGLE.
        private set { m_spinResultType = value; }
    }

    public MelriRia.ResultSet resultSet { get; set; }
    public int bet { get; set; }
    public long winAmount { get; set; }
    public long lineWinAmount { get; set; }
    public long score { get; set; }
    public long flyingSackWinAmount { get; set; }
    public List<LineWinData> lineWinsList { get; set; }
    public List<LineWinData> specialWins { get; set; }
    public string odds_id { get; set; }
    public bool hasSpecailSymbols { get; set; }
    public bool hasScatter { get; set; }
    public BIG_WIN_TYPE bigWinType { get; set; }
    public int freeSpins { get; set; }
    public bool hasLevelUp { get; set; }
    public int levelUpAmount { get; set; }
    public BonusResult bonusResult { get; set; }
    public bool hasBonus { get; set; }
    public bool hasJackpot { get; set; }
    public long jackpotWin { get; set; }
    public bool shouldDisplayFlyingSack { get; set; }
    public int lowPayoutThreshold { get; set; }
    public int highPayoutThreshold { get; set; }
    public long sideExperincesWins { get; set; }
    public long sideBetReturn { get; set; }

    /** Constructor */
    public SpinResult(MelriRia.ResultSet resultSet)
    {
        this.resultSet = resultSet;
        spinResultType = SPIN_RESULT_TYPE.SINGLE;
        // These lists are created here so the add methods can append without a null check, though
        // the public setters can still replace them.
        lineWinsList = new List<LineWinData>();
        specialWins = new List<LineWinData>();
        winAmount = 0;
        lineWinAmount = 0;
        flyingSackWinAmount = 0;
        hasSpecailSymbols = false;
        hasScatter = false;
        bigWinType = BIG_WIN_TYPE.NONE;
        freeSpins = 0;
        hasLevelUp = false;
        levelUpAmount = 0;
        bonusResult = null;
        hasBonus = false;
        hasJackpot = false;
        jackpotWin = 0;
        // bet, odds_id, shouldDisplayFlyingSack, both payout thresholds and sideBetReturn are not
        // set here and keep their type defaults.
        sideExperincesWins = 0;
        score = 0;
    }

    public void addLineWin(LineWinData lineWin)
    {
        lineWinsList.Add(lineWin);
    }

    public void addSpecialWin(LineWinData specialWin)
    {
        specialWins.Add(specialWin);
    }
}
