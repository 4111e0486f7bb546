/*
 * Empty iOS-named ad provider type with no members of its own.
 */
using UnityEngine;

public class NativeiOSAdProvider : GameOverAdProvider {
}
