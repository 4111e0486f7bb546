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

// Slides the nearest UIPanel above, in a quarter second of unscaled time, until the chosen child sits at the
// panel's rest origin, then reports the child.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenterFinished;
	const float slideSeconds = 0.25f;
	GameObject chosen;
	Transform panel;
	Vector3 from, to;
	float slideStart;

	public void CenterOnObject(GameObject go)
	{
		panel = transform;
		while (panel.GetComponent<UIPanel>() == null && panel.parent != null) panel = panel.parent;
		Vector3 offset = Vector3.zero;
		for (Transform t = go.transform; t != panel && t != null; t = t.parent)
		{
			offset = t.localPosition + Vector3.Scale(t.localScale, offset);
		}
		from = panel.localPosition;
		to = -Vector3.Scale(panel.localScale, offset);
		chosen = go;
		slideStart = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (chosen == null) return;
		float f = Mathf.Clamp01((Time.realtimeSinceStartup - slideStart) / slideSeconds);
		panel.localPosition = Vector3.Lerp(from, to, f);
		if (f < 1f) return;
		GameObject centered = chosen;
		chosen = null;
		if (onCenterFinished != null) onCenterFinished(centered);
	}
}
