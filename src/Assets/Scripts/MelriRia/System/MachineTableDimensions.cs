using System.Collections.Generic;

namespace MelriRia
{
	public class MachineTableDimensions
	{
		public int numOfRows;
		public int numOfColumns;
		public List<int> reelLengths;
	}
}
