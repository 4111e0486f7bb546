// Stand-in for NGUI's NGUITools and UICamera: the helpers and the selection the game calls.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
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
