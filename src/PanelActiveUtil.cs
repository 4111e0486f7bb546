using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the panel (the nearest UIPanel up from an observed object, else its root) and tells the
/// observers each time the panel turns active or inactive.
/// </summary>
public class PanelActiveUtil : MonoBehaviour
{
	private List<Action<bool>> observers = new List<Action<bool>>();

	public static void AddObserver(GameObject go, Action<bool> observer)
	{
		GameObject panel = PanelOf(go);
		PanelActiveUtil util = panel.GetComponent<PanelActiveUtil>();
		if (util == null) util = panel.AddComponent<PanelActiveUtil>();
		util.observers.Add(observer);
		// An observer added while its panel is already up (from Start) hears of it at once.
		if (panel.activeInHierarchy) observer(true);
	}

	public static void RemoveObserver(GameObject go, Action<bool> observer)
	{
		PanelActiveUtil util = PanelOf(go).GetComponent<PanelActiveUtil>();
		if (util != null) util.observers.Remove(observer);
	}

	private static GameObject PanelOf(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent) {
			if (t.GetComponent<UIPanel>() != null) return t.gameObject;
		}
		return go.transform.root.gameObject;
	}

	void OnEnable() { Tell(true); }

	void OnDisable() { Tell(false); }

	private void Tell(bool isActive)
	{
		foreach (Action<bool> observer in observers.ToArray()) observer(isActive);
	}
}
