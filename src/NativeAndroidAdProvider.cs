/*
 * Empty ad provider type that adds nothing to GameOverAdProvider.
 */
using UnityEngine;

public class NativeAndroidAdProvider : GameOverAdProvider {
}
