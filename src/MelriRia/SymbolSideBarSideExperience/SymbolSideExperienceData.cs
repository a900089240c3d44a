/*
 * Snapshot of symbol collection progress: the current and next symbol, collected and required
 * counts, the next required count, reward and progress, all set once by the constructor and
 * read-only afterwards.
 */
namespace MelriRia
{
	public class SymbolSideExperienceData
	{
		public string symbolToCollect { get; private set; }

		public string nextSymbolToCollect { get; private set; }

		public long currentReward { get; private set; }

		public float progress { get; private set; }

		public int numberOfSymbolsCollected { get; private set; }

		public int numberOfSymbolsToCollect { get; private set; }

        public int nextNumberOfSymbolsToCollect { get; private set; }

		/// <summary>
		/// The argument order differs from the property order, with the two symbol strings last
		/// after three ints; swapping same-typed arguments still compiles but stores wrong values.
		/// </summary>
		public SymbolSideExperienceData (long currentReward, float progress,
			int numberOfSymbolsCollected, int numberOfSymbolsToCollect, int nextNumberOfSymbolsToCollect, string symbolToCollect, string nextSymbolToCollect) {
			this.currentReward = currentReward;
			this.progress = progress;
			this.numberOfSymbolsCollected = numberOfSymbolsCollected;
			this.numberOfSymbolsToCollect = numberOfSymbolsToCollect;
            this.nextNumberOfSymbolsToCollect = nextNumberOfSymbolsToCollect;
			this.symbolToCollect = symbolToCollect;
			this.nextSymbolToCollect = nextSymbolToCollect;
		}
	}
}
