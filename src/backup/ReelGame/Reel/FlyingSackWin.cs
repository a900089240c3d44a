public class FlyingSackWin : IWin {
	private long winAmount;

	public FlyingSackWin(long winAmount) {
		this.winAmount = winAmount;
	}

	public WIN_TYPE getWinType() {
		return WIN_TYPE.FLYING_SACK;
	}

	public long getWinAmount() {
		return winAmount;
	}
}
