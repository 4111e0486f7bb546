/*
 * Holds a static platform setting, defaulting to GameConstants.PLATFORM_GOOGLE, plus two constant
 * strings.
 */
using System;
using UnityEngine;

public class GamePlatform : MonoBehaviour {
	public static String app_platform = GameConstants.PLATFORM_GOOGLE;
	
	public const String playhaven_app = "";
	public const String playhaven_secret = "";
}
