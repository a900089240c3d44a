	using UnityEngine;
    /** class that represent a spins counters. meaning counters that contains both num of spins and num of free spins*/
	public class SpinCounters
	{
		/** Constructor */
		public SpinCounters() { }
	
// game variables
		int numOfSpins;
        public int NumOfSpins { get { return numOfSpins; } set { numOfSpins = value; } }

		int numOfSpinsBetweenFlyingSack;
        public int NumOfSpinsBetweenFlyingSack { get { return numOfSpinsBetweenFlyingSack; } set { numOfSpinsBetweenFlyingSack = value; } }

		int currentFreeSpins;
        public int CurrentFreeSpins { get { return currentFreeSpins; } set { currentFreeSpins = value; } }
	}
