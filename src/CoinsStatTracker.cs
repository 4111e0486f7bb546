// Coins credited per game for analytics: each new game reports the previous one's total.
public class CoinsStatTracker {
	public static readonly CoinsStatTracker instance = new CoinsStatTracker();
	int coins;
	bool tracking;

	public void StartTracking() {
		if (tracking) {
			StatsTracking.logEvent("Coins Per Game", "coins", StatsTracking.ToRange(coins, StatsTracking.totalCoinsBuckets));
		}
		tracking = true;
		coins = 0;
	}

	public void AddCoins(int amount) {
		coins += amount;
		StatsTracking.coinCount += amount;
	}
}
