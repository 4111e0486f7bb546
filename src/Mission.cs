using UnityEngine;

// One mission: a component on the MissionManager that counts the messages broadcast to it.
public class Mission : MonoBehaviour {
	public enum Goal { None, Travel, Collect, Play }

	public Goal goal;
	public int Amount;
	public int CurAmount;
	public bool perGame;	// progress is lost at the end of a game
	public string text;		// {0} is the amount
	[HideInInspector]
	public bool newlyFinished;	// finished, not yet shown on the game-over screen

	public string Description {
		get { return string.Format(text, Amount); }
	}

	public bool IsFinished {
		get { return CurAmount >= Amount; }
	}

	protected void Count(int amount) {
		// A replaced mission is disabled until it is destroyed.
		if (!enabled || IsFinished) {
			return;
		}
		CurAmount = Mathf.Min(CurAmount + amount, Amount);
		if (IsFinished) {
			newlyFinished = true;
			MissionManager.Singleton.MissionFinished(this);
		}
	}

	protected void OnGameStart() {
		if (goal == Goal.Play) {
			Count(1);
		}
	}

	protected void OnTravelled(int dist) {
		if (goal == Goal.Travel) {
			Count(dist);
		}
	}

	protected void OnCollected(int coins) {
		if (goal == Goal.Collect) {
			Count(coins);
		}
	}
}
