public class BonusWin : IWin {
	private long winAmount;
	private int bonusScore;

	public BonusWin(long winAmount, int bonusScore, int bonusMultiplier) {
		this.winAmount = winAmount;
		this.bonusScore = bonusScore;
	}

	public WIN_TYPE getWinType() {
		return WIN_TYPE.BONUS;
	}

	public long getWinAmount() {
		return winAmount;
	}

	public int getBonusScore() {
		return bonusScore;
	}
}
