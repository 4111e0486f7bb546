// Stand-in for the MegaShapes asset's MegaShape, MegaSpline and MegaKnot: bezier splines of knots with handles.
using System.Collections.Generic;
using UnityEngine;

public class MegaShape : MonoBehaviour
{
	public List<MegaSpline> splines = new List<MegaSpline>();

	public void AutoCurve()
	{
		foreach (MegaSpline s in splines) s.AutoCurve();
	}
}

[System.Serializable]
public class MegaSpline
{
	public List<MegaKnot> knots = new List<MegaKnot>();

	// Smooth handles: each knot's handles lie along the line from its previous to its next knot
	// (a third of the way to the one neighbour at the ends).
	public void AutoCurve()
	{
		int n = knots.Count;
		for (int i = 0; i < n; i++)
		{
			Vector3 prev = knots[Mathf.Max(i - 1, 0)].p;
			Vector3 next = knots[Mathf.Min(i + 1, n - 1)].p;
			Vector3 tangent = (next - prev) / (i == 0 || i == n - 1 ? 3f : 6f);
			knots[i].invec = knots[i].p - tangent;
			knots[i].outvec = knots[i].p + tangent;
		}
	}
}

[System.Serializable]
public class MegaKnot
{
	public Vector3 p;
	public Vector3 invec;
	public Vector3 outvec;
}
