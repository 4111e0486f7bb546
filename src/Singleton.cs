using UnityEngine;

/// <summary>
/// One live instance of T; a later copy destroys itself in SingletonFailure.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T instance;

	public static T GetInstance {
		get { return instance; }
	}

	/// <summary>
	/// Call from Awake: true (and this object destroyed) when another instance already lives.
	/// </summary>
	protected bool SingletonFailure()
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return true;
		}
		instance = (T)this;
		return false;
	}
}
