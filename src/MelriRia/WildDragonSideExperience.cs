using UnityEngine;
using System;
using System.Collections.Generic;

namespace MelriRia {
    public class WildDragonSideExperience : ISideExperience {

	    WildDragonSideExperienceOdds myOdds = new WildDragonSideExperienceOdds ();
	    List<string> allowableSymbols = new List<string> {
		    "NORMAL_1",
		    "NORMAL_2",
		    "NORMAL_3",
		    "NORMAL_4",
		    "NORMAL_5",
		    "NORMAL_6",
		    "NORMAL_7",
		    "NORMAL_8",
	    };
	    long currentSpin;
	    State currentState;
	    enum State {
		    Buildup, Completed
	    }
        public WildDragonSideExperience() {
            Reset();
        }

        public ISideExperienceOdds getSideExperinceOddsParser () {
		    return myOdds;
	    }
	
	    public bool canCompleteExperience() {
		    return currentState == State.Completed;
	    }

        public void Reset() {
            currentState = State.Buildup;
		    
	    }

	    public long getReward () {
		    return 0;
	    }

        public void ModifyResultSetBeforeCalculation(ResultSet resultSet, long spinCount, bool stickyWilds) {
            currentSpin = spinCount;
            
		    if (stickyWilds) {
			    return;
		    }

		    switch (currentState) {
		    case State.Buildup:
			    if (UnityEngine.Random.Range(0f, 1f) < myOdds.ExperienceDisplayOdds) {
				    currentState = State.Completed;
				    resultSet.AddSideExperienceResultData(new WildDragonSideExperienceResultData(true));
			    } else {
				    return;
			    }
			    break;
		    case State.Completed:
			    return;
		    }

		    ResultSymbolData[][] allSymbol = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
		    Func<string, bool> isAllowedSymbol = allowableSymbols.Contains;
            int replaceCount = 0;
		    for (int i = 0; i < allSymbol.Length; i++) {
			    for (int j = 0; j < allSymbol[i].Length; j ++) {
				    if (isAllowedSymbol(allSymbol[i][j].itemIdentifier)) {
					    if (UnityEngine.Random.Range(0f, 1f) > myOdds.symbolReplaceOdds) {
						    continue;
					    }
					    string origSymbol = allSymbol[i][j].itemIdentifier;
					    int origSymbolIndex = allSymbol[i][j].symbolIdentifier;
					    allSymbol[i][j].itemIdentifier = "WILD";
					    allSymbol[i][j].symbolIdentifier = (int)OddsData.SYMBOLS.WILD;
                        replaceCount++;
					    allSymbol[i][j].AddSideExperienceData(new WildDragonSideExperienceSymbolData(origSymbol, origSymbolIndex));
				    }
			    }
		    }
            AnalyticsManager.instance.reportEventWithParameters("WILD_DRAGON", new Dictionary<string, string> {
                { "numberOfWilds", replaceCount.ToString()},
                { "phase", currentState.ToString()}
            });
	    }
	
	    public void ModifyResultSetAfterCalculation(ResultSet resultSet, long totalBet, bool stickyWilds) {
		    if (stickyWilds) {
			    return;
		    }
		    switch (currentState) {
		    case State.Buildup:
			    if (UnityEngine.Random.Range(0f, 1f) < myOdds.BuildupDisplayOdds) {
				    ResultSymbolData[][] allSymbol = resultSet.actualSymbolsArray.getResultSymbolsWithinDimensions();
				    List<ResultSymbolData> wildList = new List<ResultSymbolData>();
				    for (int i = 0; i < allSymbol.Length; i++) {
					    for (int j = 0; j < allSymbol[i].Length; j++) {
						    if (allSymbol[i][j].itemIdentifier == "WILD") {
							    wildList.Add(allSymbol[i][j]);
						    }
					    }
				    }
				    if (wildList.Count > 0)
				    {

                        string itemIdentifier = allowableSymbols[UnityEngine.Random.Range(0, allowableSymbols.Count)];
					    ResultSymbolData wild = wildList[UnityEngine.Random.Range(0, wildList.Count)];
					    wild.itemIdentifier = itemIdentifier;
					    wild.symbolIdentifier = (int) Enum.Parse(typeof(OddsData.SYMBOLS), itemIdentifier);
					    wild.AddSideExperienceData(new WildDragonSideExperienceSymbolData(wild.itemIdentifier, wild.symbolIdentifier));
					    resultSet.AddSideExperienceResultData(new WildDragonSideExperienceResultData(false));
				    }
			    }
			    break;
		    }
	    }

        public void addSideExperienceInitialData(ResultSet resultSet) {
        }
    }
}
