public class JackpotWin : IWin {
	private long winAmount;

	public JackpotWin(long winAmount) {
		this.winAmount = winAmount;
	}

	public WIN_TYPE getWinType() {
		return WIN_TYPE.JACKPOT;
	}

	public long getWinAmount() {
		return winAmount;
	}
}
