/*
 * Shows a floating popup over a world position and hides it again after a delay. Show projects the
 * world point through the game camera into the UI camera and resets the alpha tweens. It then
 * takes one of four paths from the message text: a clamped combo graphic, a point award that flies
 * to the corner, or plain text, with the default path also used for any other message. Every show
 * path cancels the pending Cleanup coroutine by name and starts a new one. Cleanup reverses any
 * combo tweens, disables the widgets and restores the label's original scale, colour and text. The
 * showing flag tracks whether a Cleanup is still pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Unit HUD")]
public class HudPopup : MonoBehaviour
{

    public enum PopupType
    {
        Coin,
        Text,
        CoinWorld,
        Special,
        XP,
        BigCoin
    }

    private Transform mTrans;
    private Camera mGameCam;
    public Camera mUICam;
    /// <summary>
    /// Viewport-space point (0..1 on x and y) that Show gets from the game camera before the UI
    /// camera turns it back into a world position.
    /// </summary>
    private Vector3 mPos;
    private Vector3 newPos;
    /// <summary>
    /// True from a show call until Cleanup finishes, so a new show knows to stop the Cleanup
    /// already waiting.
    /// </summary>
    private bool showing;

    private UIWidget[] widgets;
    private TweenAlpha[] alphaTweens;
    private TweenPosition tweenPos;
    private TweenScale tweenScale;
    private TweenRotation tweenRot;
    public UILabel label;
    public PopupType myType;
    /// <summary>
    /// Captured once in Start so Cleanup can undo the doubled size and colour set by the point and
    /// tap-me paths.
    /// </summary>
    private Vector3 origSize;
    private Color origColor;
    public UITexture specialText;
    /// <summary>
    /// Set only by PlayComboTweens and cleared at the start of each Show, so Cleanup runs the
    /// reverse tweens only after a combo popup.
    /// </summary>
    private bool wasComboPopup;

    void Start()
    {
        mTrans = transform;
        mGameCam = GameController.instance.mainGameCamera;
        widgets = gameObject.GetComponentsInChildren<UIWidget>();
        tweenPos = this.GetComponent<TweenPosition>();
        tweenScale = this.GetComponent<TweenScale>();
        tweenRot = this.GetComponent<TweenRotation>();
        alphaTweens = gameObject.GetComponentsInChildren<TweenAlpha>();
        origSize = label.transform.localScale;
        origColor = label.color;
    }

    /// <summary>
    /// Positions and fills the popup, then schedules Cleanup after duration seconds and returns the
    /// final local position for callers that chain position tweens.
    /// </summary>
    public Vector3 Show(Vector3 worldCoordinates, string msg, float duration = 2.5f, bool tapMe = false)
    {
        if (showing)
        {
            // Stopping by name works only because Cleanup is always started with the string
            // overload.
            StopCoroutine("Cleanup");
        }
        wasComboPopup = false;
        showing = true;

        mPos = mGameCam.WorldToViewportPoint(worldCoordinates);
        newPos = mUICam.ViewportToWorldPoint(mPos);
        mTrans.position = newPos;

        Vector3 localPos = mTrans.localPosition;
        // After the UI camera conversion the depth can be any value, so it is flattened in local
        // space to keep the popup on the UI plane.
        localPos.z = 0f;
        mTrans.localPosition = localPos;

        if (alphaTweens != null)
        {
            foreach (TweenAlpha child in alphaTweens)
            {
                child.Reset();
                child.duration = 1.3f;
                child.delay = 0;

                // Per-child timing: the default fade is 1.3 s with no delay. A '+' message waits
                // 0.9 s and fades in 0.3 s. tapMe is checked last, so it overrides both with 2 s
                // and 2 s.
                if (msg.StartsWith("+"))
                {
                    child.delay = 0.9f;
                    child.duration = 0.3f;
                }
                if (tapMe)
                {
                    child.delay = 2.0f;
                    child.duration = 2.0f;
                }

                child.Play(true);
            }
        }

        label.text = string.Empty;
        if (widgets != null)
        {
            foreach (UIWidget widget in widgets)
            {
                widget.enabled = true;
            }
        }
        else
        {
            Debug.LogWarning("HudPopup '" + name + "' has no child widgets");
        }

        // specialText is hidden for every message and turned back on only by the two combo
        // branches.
        if (specialText != null)
        {
            specialText.enabled = false;
        }

        if (msg == "Critical!")
        {
            specialText.enabled = true;
            specialText.mainTexture = (Texture2D)Resources.Load("Combos/Critical", typeof(Texture2D));

            // Combo popups are clamped to local x in [-150, 150]. For example, an x of -240
            // becomes -150 and an x of 90 is unchanged.
            var localPosition = mTrans.localPosition;
            if (localPosition.x < -150)
            {
                localPosition.x = -150;
            }
            else if (localPosition.x > 150)
            {
                localPosition.x = 150;
            }
            mTrans.localPosition = localPosition;

            PlayComboTweens(mTrans.localPosition);
        }
        else if (msg == "Bullseye!")
        {
            var localPosition = mTrans.localPosition;

            if (localPosition.x < -150)
            {
                localPosition.x = -150;
            }
            else if (localPosition.x > 150)
            {
                localPosition.x = 150;
            }

            mTrans.localPosition = localPosition;
            PlayComboTweens(mTrans.localPosition);


            specialText.enabled = true;
            specialText.mainTexture = (Texture2D)Resources.Load("Combos/Bullseye", typeof(Texture2D));
        }
        else if (msg.StartsWith("+"))
        {
            // Scale starts at zero because AwardPoints grows it in. The raw worldCoordinates
            // replace the projected position here.
            mTrans.localScale = Vector3.zero;
            mTrans.localPosition = worldCoordinates;

            label.color = new UnityEngine.Color(0.99f, 0.98f, 0.168f, 1.0f);
            label.text = msg;
            label.transform.localScale = origSize * 2;

            int points = 0;
            // Strips the leading '+' and then the last character, so "+120!" becomes "120!" and
            // then "120". msg needs at least two characters here. If parsing fails, points stays
            // 0.
            string normalizedString = msg.Substring(1);
            normalizedString = normalizedString.Substring(0, normalizedString.Length - 1);
            int.TryParse(normalizedString, out points);

            StartCoroutine(AwardPoints(1.5f, points));
        }
        else
        {
            label.text = msg;
        }

        // StartCoroutine fails on an inactive object, so no Cleanup is scheduled then and the
        // popup stays enabled.
        if (gameObject.active)
            StartCoroutine("Cleanup", duration);
		
        return mTrans.localPosition;
    }

    /// <summary>
    /// Starts the combo animation. The popup rises 100 units from localPos and gets z 10. Its scale
    /// bounces in from zero. It tilts +10 degrees when on the left half (x &lt; 0) and -10 degrees
    /// otherwise.
    /// </summary>
    private void PlayComboTweens(Vector3 localPos)
    {
        wasComboPopup = true;
        tweenPos.from = localPos;
        tweenPos.to = localPos;
        tweenPos.to.y += 100;
        tweenPos.to.z = 10;
        tweenPos.Reset();
        tweenPos.Play(true);

        tweenScale.from = Vector3.zero;
        tweenScale.method = UITweener.Method.BounceIn;
        tweenScale.Play(true);

        if (localPos.x < 0)
        {
            tweenRot.to.z = 10;
        }
        else
        {
            tweenRot.to.z = -10;
        }
        tweenRot.Play(true);
    }

    /// <summary>
    /// Plays the scale and rotation tweens backwards and returns the rotation duration so Cleanup
    /// waits for them. It returns 0 when the last Show was not a combo.
    /// </summary>
    private float PlayComboTweensReverse()
    {
        if (wasComboPopup)
        {
            tweenScale.from = Vector3.zero;
            tweenScale.method = UITweener.Method.BounceIn;
            tweenScale.Play(false);

            tweenRot.Play(false);
            return tweenRot.duration;
        }
        return 0.0f;
    }

    /// <summary>
    /// Replaces whatever position tween Show set with a straight rise of 60 units from the returned
    /// position. z is set to 10.
    /// </summary>
    public Vector3 ShowAndFadeUp(Vector3 worldCoordinates, string msg, float duration = 2.5f)
    {
        Vector3 localPos = Show(worldCoordinates, msg, duration);

        if (tweenPos != null)
        {
            tweenPos.Reset();
            tweenPos.from = localPos;
            tweenPos.to = localPos;
            tweenPos.to.y += 60;
            tweenPos.to.z = 10;
            tweenPos.Play(true);
        }
        return localPos;
    }

    public Vector3 ShowTapMe(Vector3 worldCoordinates, string msg, float duration = 5.0f)
    {
        // Passing true selects the 2 s delay and 2 s fade on the alpha tweens.
        Vector3 localPos = Show(worldCoordinates, msg, duration, true/*TapMe!*/);

        label.transform.localScale = origSize * 2;
        label.color = Color.white;

        if (tweenScale != null)
        {
            // The label shrinks linearly from five times its size, while the label itself is drawn
            // at double its original scale.
            tweenScale.from = Vector3.one * 5f;
            tweenScale.method = UITweener.Method.Linear;
            tweenScale.Play(true);
            SoundManager.instance.PlaySoundFromResourcesDelayed("Sounds/Game/SndGame_mallet_hit1", null, 0.5f, true);
        }

        return localPos;
    }

    /// <summary>
    /// Replays the tweens as they are currently configured, without moving the popup. The method
    /// returns the time that Cleanup waits. That time is the position tween's duration plus its
    /// delay (for example 1.0 + 0.5 = 1.5 s). Without a position tween, the first alpha tween's
    /// duration is used instead.
    /// </summary>
    public float JustPlayTweens(string msg)
    {
        if (showing)
        {
            StopCoroutine("Cleanup");
        }
        showing = true;

        label.text = msg;
        foreach (UIWidget widget in widgets)
        {
            widget.enabled = true;
        }

        float animationTime = 0.0f;

        if (tweenPos != null)
        {
            tweenPos.Reset();
            tweenPos.Play(true);
            animationTime = tweenPos.duration + tweenPos.delay;
        }

        foreach (TweenAlpha child in alphaTweens)
        {
            child.Reset();
            child.Play(true);
            // Only the first alpha tween's duration is taken, because animationTime is non-zero
            // after it.
            if (animationTime == 0.0f)
            {
                animationTime = child.duration;
            }
        }

        if (tweenScale != null)
        {
            tweenScale.Reset();
            tweenScale.from = Vector3.zero;
            tweenScale.method = UITweener.Method.BounceIn;
            tweenScale.Play(true);
        }

        if (gameObject.active)
            StartCoroutine("Cleanup", animationTime);

        return animationTime;
    }

    /// <summary>
    /// Same as JustPlayTweens, but pins both ends of the position tween to the current local x, so
    /// the popup moves only along y and ends at z 10.
    /// </summary>
    public float PlayTweensFixedX(string msg)
    {
        if (showing)
        {
            StopCoroutine("Cleanup");
        }
        showing = true;

        label.text = msg;
        foreach (UIWidget widget in widgets)
        {
            widget.enabled = true;
        }

        float animationTime = 0.0f;

        if (tweenPos != null)
        {
            tweenPos.from = new Vector3(transform.localPosition.x, tweenPos.from.y, tweenPos.from.z);
            tweenPos.to = new Vector3(transform.localPosition.x, tweenPos.to.y, tweenPos.to.z);
            tweenPos.to.z = 10;
            tweenPos.Reset();
            tweenPos.Play(true);
            animationTime = tweenPos.duration + tweenPos.delay;
        }

        foreach (TweenAlpha child in alphaTweens)
        {
            child.Reset();
            child.Play(true);
            if (animationTime == 0.0f)
            {
                animationTime = child.duration;
            }
        }

        if (tweenScale != null)
        {
            tweenScale.Reset();
            tweenScale.from = Vector3.zero;
            tweenScale.method = UITweener.Method.BounceIn;
            tweenScale.Play(true);
        }

        if (gameObject.active)
            StartCoroutine("Cleanup", animationTime);

        return animationTime;
    }

    /// <summary>
    /// The second wait is zero unless the last Show was a combo. After both waits the widgets are
    /// disabled and the label reset, which makes the popup ready for reuse.
    /// </summary>
    private IEnumerator Cleanup(float wait = 2.5f)
    {
        yield return new WaitForSeconds(wait);
        yield return new WaitForSeconds(PlayComboTweensReverse());

        foreach (UIWidget widget in widgets)
        {
            widget.enabled = false;
        }
        showing = false;

        label.transform.localScale = origSize;
        label.color = origColor;
        label.text = string.Empty;
        if (specialText != null)
        {
            specialText.mainTexture = null;
        }
    }
    /// <summary>
    /// Scales up from zero over 0.25 s. Dividing by 0.5 means it reaches only half size (t = 0.5)
    /// by then. It then pulses between 1.0 and 1.2 for 2 s and shrinks over 0.25 s toward half
    /// size.
    /// </summary>
    IEnumerator GrowAndShrink()
    {
        transform.localScale = Vector3.zero;
        float startTime = Time.time;
		
        while (Time.time < startTime + 0.25f)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (Time.time - startTime) / 0.5f);
            yield return new WaitForEndOfFrame();
        }
		
        startTime = Time.time;
        float scale = 1.0f;
        while (Time.time < startTime + 2f)
        {
            scale = 1.0f + 0.2f * Mathf.PingPong(Time.time - startTime, 1f);
            transform.localScale = Vector3.one * scale;
            yield return new WaitForEndOfFrame();
        }
		
        startTime = Time.time;
        while (Time.time < startTime + 0.25f)
        {
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, (Time.time - startTime) / 0.5f);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Times the point award as fractions of duration. With duration 1.5, the bounce-in lasts 0.375
    /// s and the hold lasts 0.99 s. The move then takes 0.495 s, and points are scored at about
    /// 1.485 s.
    /// </summary>
    IEnumerator AwardPoints(float duration, int points)
    {
        tweenScale.from = Vector3.zero;
        tweenScale.to = Vector3.one;
        tweenScale.duration = duration * 0.25f;
        tweenScale.method = UITweener.Method.BounceIn;
        tweenScale.Play(true);

        yield return new WaitForSeconds(duration * 0.66f);

        tweenPos.from = transform.localPosition;
        // The target is the screen's top-left corner relative to a centred origin, offset by (130,
        // -82). On a 1024x768 screen that is (-382, 302).
        Vector3 targetPos = new Vector3(-0.5f * Screen.width, 0.5f * Screen.height, transform.localPosition.z);
        targetPos.x += 130f;
        targetPos.y -= 82f;

        tweenPos.to = targetPos;
        tweenPos.duration = duration * 0.33f;
        tweenPos.Reset();
        tweenPos.Play(true);

        yield return new WaitForSeconds(duration * 0.33f);

        // Points are added only at the end, so deactivating the object before then stops the
        // coroutine and nothing is scored.
        GameController.instance.ScorePoints(points);
    }
}
