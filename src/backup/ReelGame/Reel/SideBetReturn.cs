public class SideBetReturn : IWin {
	private long winAmount;

	public SideBetReturn(long winAmount, long sideBetReturn) {
		this.winAmount = sideBetReturn;
	}

	public WIN_TYPE getWinType() {
		return WIN_TYPE.LINE;
	}

	public long getWinAmount() {
		return winAmount;
	}
}
