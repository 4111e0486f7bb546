/// <summary>
/// A mission that counts one for each OnRepaired message it receives.
/// </summary>
public class RepairedMission : Mission {
	void OnRepaired() {
		Count(1);
	}
}
