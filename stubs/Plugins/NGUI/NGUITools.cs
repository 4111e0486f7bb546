// Stand-in for NGUI's NGUITools and UICamera: the helpers and the selection the game calls.
using UnityEngine;

public static class NGUITools
{
	// As NGUI on Unity 4: activating also wakes the children when none of them is active.
	public static void SetActive(GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		if (!state) return;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).gameObject.activeSelf) return;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			SetActive(t.GetChild(i).gameObject, true);
		}
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			SetActive(t.GetChild(i).gameObject, state);
		}
	}
}

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject;
}
