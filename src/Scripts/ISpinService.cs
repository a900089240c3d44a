/*
 * Spin service: it needs an odds service and a player. spin(bet, lines) returns a result, and it
 * exposes follow-up and free-spin queries, a line score factor and side-experience seeding of
 * result sets.
 */
using MelriRia;

public interface ISpinService
{
    void setOddsService(IOddsService oddsService);
    void setPlayer(IPlayer player);
    ResultSet getResultSet(int columns, int rows);
    ISpinResult spin(int bet, int lines);
    bool hasFollowUpSpin();
    bool isFollowUpSpinScatter();
    int getCurrentFreeSpins();
    int lineNumberScoreFactor { get; set; }

    void addInitialSideExperienceData(ResultSet results);

}
