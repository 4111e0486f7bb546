// Coins earned in the current run (GameController resets it and reports it at game over).
public class RoundStatsTracker {
	public static readonly RoundStatsTracker instance = new RoundStatsTracker();
	public int coinsEarned;

	public void IncrementEarnedCoins(int amount) {
		coinsEarned += amount;
	}
}
