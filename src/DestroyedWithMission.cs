// Counts bears destroyed with the Target weapon.
public class DestroyedWithMission : Mission {
	public GrenadeManager.GrenadeType Target;

	void OnDestroyedWith(GrenadeManager.GrenadeType weapon) {
		if (weapon == Target) {
			Count(1);
		}
	}
}
