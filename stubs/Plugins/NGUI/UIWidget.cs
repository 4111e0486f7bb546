// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UITexture), UIPanel and UIInput.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// NGUI's base: snap position and scale to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), s.z);
	}
}

public class UILabel : UIWidget
{
	// Printed width of one character in line heights; the font size is the transform's scale, as in NGUI.
	const float charWidth = 0.5f;
	static readonly List<UILabel> shown = new List<UILabel>();

	public string text = "";

	static UILabel()
	{
		Host.AddScreenReporter(ScreenText);
	}

	void OnEnable() { shown.Add(this); }

	void OnDisable() { shown.Remove(this); }

	// Size of the printed text in line heights (multiply by localScale for pixels).
	public Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(text)) return Vector2.zero;
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * charWidth, lines.Length);
		}
	}

	static IEnumerable<string> ScreenText()
	{
		shown.RemoveAll(l => l == null);
		List<Transform> roots = new List<Transform>();
		List<KeyValuePair<string, string>> rows = new List<KeyValuePair<string, string>>();
		foreach (UILabel l in shown)
		{
			if (l.enabled && l.gameObject.activeInHierarchy && !string.IsNullOrEmpty(l.text))
			{
				rows.Add(new KeyValuePair<string, string>(HierarchyKey(l.transform, roots), l.name + ": " + l.text));
			}
		}
		rows.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
		foreach (KeyValuePair<string, string> r in rows) yield return r.Value;
	}

	// Root (in order first seen) and sibling indices down to the label, so labels sort in hierarchy order.
	static string HierarchyKey(Transform t, List<Transform> roots)
	{
		string key = "";
		for (; t.parent != null; t = t.parent)
		{
			int i = 0;
			while (t.parent.GetChild(i) != t) i++;
			key = i.ToString("D4") + "/" + key;
		}
		if (!roots.Contains(t)) roots.Add(t);
		return roots.IndexOf(t).ToString("D4") + "/" + key;
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	// Scales the widget to the texture's size in pixels.
	public override void MakePixelPerfect()
	{
		if (mainTexture != null)
		{
			transform.localScale = new Vector3(mainTexture.width, mainTexture.height, 1f);
		}
		base.MakePixelPerfect();
	}
}

public class UIPanel : MonoBehaviour
{
	// NGUI rebuilds the panel's draw calls; nothing is drawn here.
	public void Refresh()
	{
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null) label.text = mText;
		}
	}

	// Typed characters, as UICamera delivers them to the selected input (send NAME OnInput TEXT).
	void OnInput(string input) { text += input; }
}
