// Stand-in for NGUI's UIButton, UIButtonMessage, UIButtonKeys and UICenterOnChild.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonKeys : MonoBehaviour
{
	public void ForceSelected()
	{
		UICamera.selectedObject = gameObject;
	}
}

// Springs the nearest UIPanel above so that the chosen child sits at the panel's rest origin.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenterFinished;
	const float springStrength = 8f;
	GameObject mCenteredObject;
	Transform mPanel;
	Vector3 mTarget;
	float mLast;
	bool mMoving;

	public void CenterOnObject(GameObject go)
	{
		mPanel = transform;
		while (mPanel.GetComponent<UIPanel>() == null && mPanel.parent != null) mPanel = mPanel.parent;
		Vector3 offset = Vector3.zero;
		for (Transform t = go.transform; t != mPanel && t != null; t = t.parent)
		{
			offset = t.localPosition + Vector3.Scale(t.localScale, offset);
		}
		mTarget = -Vector3.Scale(mPanel.localScale, offset);
		mCenteredObject = go;
		mLast = Time.realtimeSinceStartup;
		mMoving = true;
	}

	void Update()
	{
		if (!mMoving) return;
		float delta = Time.realtimeSinceStartup - mLast;
		mLast = Time.realtimeSinceStartup;
		Vector3 p = Vector3.Lerp(mPanel.localPosition, mTarget, 1f - Mathf.Exp(-springStrength * delta));
		if ((p - mTarget).magnitude < 1f)
		{
			p = mTarget;
			mMoving = false;
		}
		mPanel.localPosition = p;
		if (!mMoving && onCenterFinished != null) onCenterFinished(mCenteredObject);
	}
}
