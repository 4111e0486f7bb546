// Stand-in for NGUI's UITweener and its tweens (TweenPosition, TweenScale, TweenAlpha, TweenColor, TweenRotation).
// Tweens run in unscaled time, as NGUI's do, so menus animate while the game is paused.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, BounceIn }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	// Loop and PingPong stop after this many wraps or bounces (0 = forever).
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
		if (style != Style.Once && (mFactor > 1f || mFactor < 0f))
		{
			if (style == Style.Loop)
			{
				mFactor -= Mathf.Floor(mFactor);
			}
			else
			{
				mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
				mForward = !mForward;
			}
			if (iterationsOfLoop > 0 && ++mIterations >= iterationsOfLoop)
			{
				mFactor = style == Style.Loop || mForward ? 0f : 1f;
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
		if (method == Method.BounceIn) val = BounceLogic(val);
		OnUpdate(val);
	}

	static float BounceLogic(float val)
	{
		if (val < 0.363636f) return 7.5685f * val * val;
		if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
		if (val < 0.90909f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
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

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.style = Style.Once;
		comp.iterationsOfLoop = 0;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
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
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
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
