public class LineWin : IWin {
	private long winAmount;

	public LineWin(long winAmount) {
		this.winAmount = winAmount;
	}

	public WIN_TYPE getWinType() {
		return WIN_TYPE.LINE;
	}

	public long getWinAmount() {
		return winAmount;
	}
}
