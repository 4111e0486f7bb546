/*
 * Shows an intact crate model, then hides it and triggers its exploder with a smash sound and a
 * delayed award sound; the static instance points at the crate that ran Awake most recently.
 */
using UnityEngine;

public class PopupCrate : MonoBehaviour {
	public ModelExploder exploder;
	public Renderer nonExplodeRenderer;
	public static PopupCrate instance;
	
	void Awake () {
		instance = this;
		
		nonExplodeRenderer.enabled = false;
	}
	
	void Start() {
		exploder.Reconstruct();
	}

	public void Show() {
		nonExplodeRenderer.enabled = true;
	}
	
	public void Explode() {
		nonExplodeRenderer.enabled = false;
		exploder.Explode();
		
		SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_crate_smash1", this.audio, true, 1f, true, false, 1f);
		SoundManager.instance.PlaySoundFromResourcesDelayed("Sounds/GUI/SndGUI_crate_award", null, 0.5f, false, 1f, false);
	}
}
