using UnityEngine;

/// <summary>
/// The screen offering to connect to Facebook (SocialManager.fbConnectScreen); its buttons call
/// SocialManager.
/// </summary>
public class FBConnectScreen : MonoBehaviour {
}
