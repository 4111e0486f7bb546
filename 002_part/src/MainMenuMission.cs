using UnityEngine;

// One mission line of the menus: description, progress and a check mark once finished.
public class MainMenuMission : MonoBehaviour {
	public UILabel descriptionLabel, progressLabel;
	public GameObject checkMark;

	public void Show(Mission mission, bool markFinished) {
		descriptionLabel.text = mission.Description;
		if (progressLabel != null) {
			progressLabel.text = mission.CurAmount + "/" + mission.Amount;
		}
		NGUITools.SetActive(checkMark, markFinished && mission.IsFinished);
	}
}
