using UnityEngine;

/// <summary>
/// Reads the Android gamepad: A is joystick button 0. A pad counts as connected once one of its
/// buttons has been pressed.
/// </summary>
public class InputAndroidGamepad : MonoBehaviour {
	public static InputAndroidGamepad instance;
	[HideInInspector]
	public bool joystickConnected;

	void Awake() {
		instance = this;
	}

	void Update() {
		if (getA() || Input.GetKey(KeyCode.JoystickButton1)) joystickConnected = true;
	}

	public bool getA() {
		return Input.GetKey(KeyCode.JoystickButton0);
	}
}
