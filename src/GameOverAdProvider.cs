/*
 * Abstract MonoBehaviour base for game-over ad providers; it declares no members.
 */
using UnityEngine;

public abstract class GameOverAdProvider : MonoBehaviour {
}
