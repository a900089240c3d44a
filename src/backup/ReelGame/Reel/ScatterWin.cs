public class ScatterWin : IWin {
	private long winAmount;

	public ScatterWin(long freeSpins) {
		winAmount = freeSpins;
	}

	public WIN_TYPE getWinType() {
		return WIN_TYPE.SCATTER;
	}

	public long getWinAmount() {
		return winAmount;
	}
}
