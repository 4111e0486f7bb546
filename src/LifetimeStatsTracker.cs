// The player's totals over all runs, kept in KeychainPrefs.
public class LifetimeStatsTracker {
	public static readonly LifetimeStatsTracker instance = new LifetimeStatsTracker();
	const string COINS_KEY = "lifeCoins", GAMES_KEY = "lifeGames", GOODS_KEY = "lifeGoods";

	/// <summary>
	/// Reads, adds and writes one key, so a negative amount subtracts. Nothing is saved here; the
	/// change reaches disk with the next KeychainPrefs save.
	/// </summary>
	static void Add(string key, int amount) {
		KeychainPrefs.SetInt(key, KeychainPrefs.GetInt(key, 0) + amount);
	}

	public void IncrementEarnedCoins(int amount) {
		Add(COINS_KEY, amount);
	}

	public void IncrementGoodsPurchased() {
		Add(GOODS_KEY, 1);
	}

	public void IncrementGamesPlayed() {
		Add(GAMES_KEY, 1);
	}

	public int GetCoinsEarned() {
		return KeychainPrefs.GetInt(COINS_KEY, 0);
	}

	public int GetGamesPlayed() {
		return KeychainPrefs.GetInt(GAMES_KEY, 0);
	}
}
