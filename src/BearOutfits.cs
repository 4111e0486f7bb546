/*
 * Lists the outfits and derives each one's texture, hat and image names from its name. Purchases
 * are recorded as keys in KeychainPrefs. A lookup by level tells whether reaching that level
 * brings an outfit the player does not own yet.
 */
using System.Collections.Generic;

// The bears' outfits in unlock order: each unlocks at a player level, or earlier for rubies.
public static class BearOutfits {
	public class OutfitDetails {
		public string name, textureName, headAccessory, imageUrl;
		public int levelUnlocked, rubyPrice;

		public OutfitDetails(string name, int levelUnlocked, int rubyPrice) {
			this.name = name;
			this.levelUnlocked = levelUnlocked;
			this.rubyPrice = rubyPrice;
			// All three asset names follow from name alone: "chef" gives teddy_chef, hat_chef and
			// teddy_chef.png.
			textureName = "teddy_" + name;
			headAccessory = "hat_" + name;
			imageUrl = "teddy_" + name + ".png";
		}
	}

	public static List<OutfitDetails> outfitList = new List<OutfitDetails> {
		new OutfitDetails("cowboy", 3, 5), new OutfitDetails("pirate", 5, 8), new OutfitDetails("chef", 8, 10),
		new OutfitDetails("viking", 11, 12), new OutfitDetails("ninja", 14, 15), new OutfitDetails("knight", 17, 18),
		new OutfitDetails("wizard", 20, 20), new OutfitDetails("pharaoh", 24, 25), new OutfitDetails("astronaut", 28, 30)
	};

	static string Key(OutfitDetails outfit) {
		return "outfit_" + outfit.name;
	}

	public static bool IsOutfitPurchased(OutfitDetails outfit) {
		// Only the key's presence counts, not its stored value, so any int written under it marks
		// the outfit as owned.
		return KeychainPrefs.HasKey(Key(outfit));
	}

	public static void PurchaseOutfit(OutfitDetails outfit) {
		KeychainPrefs.SetInt(Key(outfit), 1);
		// While KeychainPrefs is in batch mode this save is put off until the batch ends.
		KeychainPrefs.Save();
	}

	// True when reaching this level unlocks an outfit not already bought.
	public static bool UnlockedSomethingNew(int level) {
		OutfitDetails outfit = GetUnlockedBearAt(level);
		return outfit != null && !IsOutfitPurchased(outfit);
	}

	public static OutfitDetails GetUnlockedBearAt(int level) {
		foreach (OutfitDetails outfit in outfitList) {
			// No two entries share a level, so the first match is the only one. A level that falls
			// between entries, such as 4, gives null.
			if (outfit.levelUnlocked == level) {
				return outfit;
			}
		}
		return null;
	}
}
