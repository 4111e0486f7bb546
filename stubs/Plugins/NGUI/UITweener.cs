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

	bool mStarted;
	float mStartTime, mLast, mFactor;
	int mIterations;
	// Direction of play: forward or back.
	bool mForward = true;

	void OnEnable()
	{
		mLast = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float time = Time.realtimeSinceStartup;
		float delta = time - mLast;
		mLast = time;
		if (!mStarted)
		{
			mStarted = true;
			mIterations = 0;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;
		float step = duration > 0f ? delta / duration : 1000f;
		mFactor += mForward ? step : -step;
		bool finished = style == Style.Once && (mFactor > 1f || mFactor < 0f);
		if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mForward = !mForward;
			if (iterationsOfLoop > 0 && ++mIterations >= iterationsOfLoop)
			{
				mFactor = mForward ? 0f : 1f;
				finished = true;
			}
		}
		if (!finished)
		{
			Sample(mFactor);
			return;
		}
		mFactor = Mathf.Clamp01(mFactor);
		Sample(mFactor);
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
		mForward = forward;
		enabled = true;
	}

	// Back to the start of the current direction; the delay applies again.
	public void Reset()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor);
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
