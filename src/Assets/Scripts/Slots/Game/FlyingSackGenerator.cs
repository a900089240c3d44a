using UnityEngine;
public class FlyingSackGenerator
{
	/** Constructor */
	public FlyingSackGenerator() { }

	 /** Generates if there is a win and the amount according to the sack's odds */
	 public int GenerateSackWin(FlyingSackData odds, int numberOfSpinsFromLastSack) {
		int currentWinFromSack = 0;
		if(numberOfSpinsFromLastSack >= odds.minIntervalBetweenSacks) {
			int result = Random.Range(0, odds.probability + 1);
			if(result == 0) {
				currentWinFromSack = Random.Range(odds.minWinAmount, odds.maxWinAmount + 1);				
			}    
		}
		
		return currentWinFromSack; 
	}
	
  }
