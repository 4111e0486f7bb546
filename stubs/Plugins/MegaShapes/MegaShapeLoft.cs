// Stand-in for the MegaShapes asset's MegaShapeLoft: lofts a flat strip along a MegaShape's first spline.
using System.Collections.Generic;
using UnityEngine;

public class MegaShapeLoft : MonoBehaviour
{
	public float width = 1f;
	const int stepsPerSegment = 4;

	// Samples each bezier segment of this object's shape and builds a strip, width across z, into this object's mesh.
	public void BuildMeshFromLayersNew()
	{
		List<MegaKnot> knots = GetComponent<MegaShape>().splines[0].knots;
		List<Vector3> verts = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> tris = new List<int>();
		Vector3 side = new Vector3(0f, 0f, width * 0.5f);
		float v = 0f;
		Vector3 last = knots[0].p;
		for (int k = 0; k < knots.Count - 1; k++)
		{
			for (int s = k == 0 ? 0 : 1; s <= stepsPerSegment; s++)
			{
				float t = (float)s / stepsPerSegment, u = 1f - t;
				Vector3 pt = u * u * u * knots[k].p + 3f * u * u * t * knots[k].outvec + 3f * u * t * t * knots[k + 1].invec + t * t * t * knots[k + 1].p;
				v += (pt - last).magnitude;
				last = pt;
				if (verts.Count > 0) tris.AddRange(new int[] { verts.Count - 2, verts.Count - 1, verts.Count, verts.Count - 1, verts.Count + 1, verts.Count });
				verts.Add(pt - side);
				verts.Add(pt + side);
				uvs.Add(new Vector2(0f, v));
				uvs.Add(new Vector2(1f, v));
			}
		}
		MeshFilter filter = GetComponent<MeshFilter>();
		if (filter == null) filter = gameObject.AddComponent<MeshFilter>();
		Mesh mesh = filter.sharedMesh;
		if (mesh == null)
		{
			mesh = new Mesh();
			filter.sharedMesh = mesh;
		}
		mesh.Clear();
		mesh.vertices = verts.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = tris.ToArray();
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
}
