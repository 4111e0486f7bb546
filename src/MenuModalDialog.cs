/*
 * Keeps a modal dialog hidden until Show, which records the time scale and selected UI object,
 * optionally pauses, then activates it; Dismiss restores both.
 */
using UnityEngine;

public abstract class MenuModalDialog : MonoBehaviour {

    float originalTimeScale;
    bool showing;

    protected GameObject focusHistory;

    protected virtual void Awake() {
        gameObject.SetActive(false);
    }

    // Use this for initialization
    protected virtual void OnEnable() {
        // Show sets showing before activating, so only activations that bypass Show are undone
        // here.
        if (!showing) {
            gameObject.SetActive(false);
        }
    }

    public virtual void Show(bool pause = true) {
        showing = true;
        // Read before pausing, so Dismiss restores the earlier speed rather than the paused one.
        originalTimeScale = Time.timeScale;
        if (pause) {
            GameController.PauseTimeScale();
        }
        gameObject.SetActive(true);

        focusHistory = UICamera.selectedObject;
    }

    public virtual void Dismiss() {
        if (IsShowing()) {
            gameObject.SetActive(false);
            showing = false;
            Time.timeScale = originalTimeScale;

            if (focusHistory != null) UICamera.selectedObject = focusHistory;
        }
    }

    public bool IsShowing() {
        return showing;
    }

}
