// Stand-in for NGUI's UITweener and its tweens (TweenPosition, TweenScale, TweenAlpha, TweenColor, TweenRotation).
// Tweens run in unscaled time, as NGUI's do, so menus animate while the game is paused.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, BounceIn }
	public enum Style { Once, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	// PingPong stops after this many bounces (0 = forever).
	public int iterationsOfLoop;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	// How far the tween stands between its from-value (0) and its to-value (1).
	float progress;
	// When the delay is over: set on the first frame, and again on the first after a Reset.
	float? movesAt;
	float lastFrame;
	int bounces;
	bool forward = true;

	void OnEnable()
	{
		lastFrame = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup, elapsed = now - lastFrame;
		lastFrame = now;
		if (movesAt == null)
		{
			movesAt = now + delay;
			bounces = 0;
		}
		if (now < movesAt) return;
		progress += (forward ? 1f : -1f) * (duration > 0f ? elapsed / duration : 2f);
		bool past = progress > 1f || progress < 0f, done = past && style == Style.Once;
		if (past && style == Style.PingPong)
		{
			// Turns at the end it went past, carrying the overshoot back.
			progress = progress > 1f ? 2f - progress : -progress;
			forward = !forward;
			bounces++;
			done = iterationsOfLoop > 0 && bounces >= iterationsOfLoop;
			if (done) progress = forward ? 0f : 1f;
		}
		if (done) progress = Mathf.Clamp01(progress);
		Sample(progress);
		if (!done) return;
		enabled = false;
		if (onFinished != null) onFinished(this);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Sample(float factor)
	{
		float val = Mathf.Clamp01(factor);
		// BounceIn: reaches the end a sixth of the way in, then bounces back from it thrice, lower each time.
		if (method == Method.BounceIn) val = 1f - Mathf.Abs((float)System.Math.Cos(val * 3f * Mathf.PI)) * (1f - val) * (1f - val);
		OnUpdate(val);
	}

	protected abstract void OnUpdate(float factor);

	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	// Puts the tween where its current direction starts, and waits out the delay again on the next play.
	public void Reset()
	{
		movesAt = null;
		progress = forward ? 0f : 1f;
		Sample(progress);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	protected override void OnUpdate(float factor)
	{
		cachedTransform.localScale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = go.GetComponent<TweenScale>();
		if (comp == null) comp = go.AddComponent<TweenScale>();
		comp.from = go.transform.localScale;
		comp.to = scale;
		comp.duration = duration;
		comp.Play(true);
		comp.Reset();
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}
}

// Tweens the alpha of the first widget on this object or below it.
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void OnUpdate(float factor)
	{
		UIWidget w = GetComponentInChildren<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void OnUpdate(float factor)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, factor);
	}
}
