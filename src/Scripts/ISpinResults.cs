using System.Collections.Generic;
using MelriRia;


public interface  ISpinResult
{
    SPIN_RESULT_TYPE spinResultType { get; }
    ResultSet resultSet { get; set; }
    int bet { get; set; }
    long winAmount { get; set; }
    long lineWinAmount { get; set; }
    long score { get; set; }
    long flyingSackWinAmount { get; set; }

    List<LineWinData> lineWinsList { get; set; }
    List<LineWinData> specialWins { get; set; }

    string odds_id { get; set; }
    bool hasSpecailSymbols { get; set; }
    bool hasScatter { get; set; }

    BIG_WIN_TYPE bigWinType { get; set; }

    int freeSpins { get; set; }
    bool hasLevelUp { get; set; }
    int levelUpAmount { get; set; }
    BonusResult bonusResult { get; set; }
    bool hasBonus { get; set; }
    bool hasJackpot { get; set; }
    long jackpotWin  { get; set; }

    int lowPayoutThreshold { get; set; }
    int highPayoutThreshold { get; set; }

    long sideExperincesWins { get; set; }
    long sideBetReturn { get; set; }

    bool shouldDisplayFlyingSack { get; set; }
    
    void addLineWin(LineWinData lineWin);
    void addSpecialWin(LineWinData specialWin);
    
}
