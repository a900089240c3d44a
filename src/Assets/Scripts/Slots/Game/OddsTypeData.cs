/*
 * Groups one odds setup: its type, OddsData list, spin duration, flying-sack odds and spin
 * counter, starting at defaults such as -1 duration.
 */
using System.Collections.Generic;
public class OddsTypeData {
	public OddsType Type;
	public List<OddsData> Odds;
	public int MaxSpinsDuration;
	public FlyingSackData FlyingSackOdds;
	public int CurrentSpinCount;

	public OddsTypeData() {
		Type = OddsType.RegularSpinsOdds;
		Odds 						= new List<OddsData>();
		MaxSpinsDuration 			= -1;
		FlyingSackOdds 				= new FlyingSackData();
		CurrentSpinCount 			= 0;
	}
}
