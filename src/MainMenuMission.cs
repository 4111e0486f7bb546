using UnityEngine;

// One mission line of the menus: description, progress and a check mark once finished.
public class MainMenuMission : MonoBehaviour {
	public UILabel descriptionLabel, progressLabel;
	public GameObject checkMark;

	// Opened again (e.g. the game-over screen's missions toggle), it shows the missions' progress as it is now.
	void OnEnable() {
		int i = Menu.instance == null ? -1 : System.Array.IndexOf(new[] { Menu.instance.mission1, Menu.instance.mission2, Menu.instance.mission3 }, this);
		if (i >= 0) Show(MissionManager.Singleton.ActiveMissions[i], true);
	}

	public void Show(Mission mission, bool markFinished) {
		descriptionLabel.text = mission.Description;
		if (progressLabel != null) {
			progressLabel.text = mission.CurAmount + "/" + mission.Amount;
		}
		NGUITools.SetActive(checkMark, markFinished && mission.IsFinished);
	}
}
