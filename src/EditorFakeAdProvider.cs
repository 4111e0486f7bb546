/*
 * Empty ad provider type that adds nothing to the GameOverAdProvider base.
 */
using UnityEngine;

public class EditorFakeAdProvider : GameOverAdProvider {
}
