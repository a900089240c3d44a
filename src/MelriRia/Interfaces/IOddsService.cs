/*
 * Odds source with default loading, polling per player and line count, current and sack odds
 * lookup, and registration of side experience parsers.
 */
using MelriRia;

public enum OddsType
{
	RegularSpinsOdds,
	FreeSpinsOdds,
	OverridingOdds
}
public interface IOddsService
{
	void loadDefaultOdds();
	
	void pollOdds(IPlayer player, int lines);
	
	/// <summary>
	/// spinCounters defaults to null, so callers may leave it out.
	/// </summary>
	OddsTypeData getCurrentOdds(SpinCounters spinCounters=null);

    FlyingSackData getSackOdds();
	
	string getOddsId();

    void addSideExperienceParser(ISideExperienceOdds sideExperienceOddsToAdd);
}
