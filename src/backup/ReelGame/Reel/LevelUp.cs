public class LevelUp : IWin {
	private long winAmount;

	public LevelUp(int levelUpAmount) {
		winAmount = levelUpAmount;
	}

	public WIN_TYPE getWinType() {
		return WIN_TYPE.LEVEL_UP;
	}

	public long getWinAmount() {
		return winAmount;
	}
}
