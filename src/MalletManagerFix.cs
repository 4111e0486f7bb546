using UnityEngine;

/// <summary>
/// Swings the mallet at a tapped bear on the truck. The big mallet (Thor's hammer) clears every bear
/// on the truck and uses one charge; the last charge brings back the normal mallet.
/// </summary>
public class MalletManagerFix : MonoBehaviour {
	public static MalletManagerFix instance;
	[HideInInspector]
	public Mallet.MalletType currMalletType = Mallet.MalletType.Normal;

	void Awake() {
		instance = this;
	}

	// Back to the normal mallet; the big one's indicator leaves the HUD.
	public static void Reset() {
		if (instance == null || instance.currMalletType == Mallet.MalletType.Normal) return;
		instance.currMalletType = Mallet.MalletType.Normal;
		PowerupActive.Refresh();
	}

	public void Smash(EnemyCharacter bear) {
		EnemyManager.instance.hasMalletedBear = true;
		if (currMalletType != Mallet.MalletType.Big) {
			bear.ApplyExplosion(new Vector2(-2f, 6f), true);
			bear.Kill(GrenadeManager.GrenadeType.Mallet);
			return;
		}
		SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_thor_on_off", false, 1f, true);
		EnemyManager.instance.KillBearsOnTruck(GrenadeManager.GrenadeType.Mallet);
		if (InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Mallets, -1, InventoryManager.TransactionType.Spent) <= 0) {
			Reset();
		}
	}
}
