/*
 * Positions the knots of the first spline of a MegaShape in a row along x and rebuilds the loft
 * mesh from them. buildPoints holds one extra offset per knot. RebuildShape clears those offsets
 * and writes the chosen shape's offsets. RebuildKnotList then turns the offsets into knot
 * positions and rebuilds the loft. Start sizes buildPoints to the knot count, so it must run
 * before any RebuildShape call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomTile : MonoBehaviour
{

    public MegaShape m_mShape;

    public MegaShapeLoft m_loft;

    public float knotSpaceing;

    public Vector2 variation;

    /// <summary>
    /// One entry per knot of spline 0, added to the fixed x step when that knot is placed; entry 0
    /// is never read.
    /// </summary>
    internal List<Vector3> buildPoints = new List<Vector3>();

    private void Start()
    {
        for (int i = 0; i < this.m_mShape.splines[0].knots.Count; i++)
        {
            this.buildPoints.Add(Vector3.zero);
        }
        // Start passes the inspector variation back in, so the first build is a smoothed hilly
        // shape.
        this.RebuildShape(ShapeType.StraightHilly, this.variation, true);
    }

    public void RebuildShape(ShapeType shape)
    {
        this.RebuildShape(shape, Vector2.zero);
    }

    public void RebuildShape(ShapeType shape, Vector2 l_variation)
    {
        this.RebuildShape(shape, l_variation, false);
    }

    public void RebuildShape(ShapeType shape, bool autoSmooth)
    {
        this.RebuildShape(shape, Vector2.zero, autoSmooth);
    }

    /// <summary>
    /// Every shape other than StraightHilly leaves all offsets at zero, giving the same flat line
    /// as Straight.
    /// </summary>
    public void RebuildShape(ShapeType shape, Vector2 l_variation, bool autoSmooth)
    {
        this.variation = l_variation;
        for (int i = 0; i < this.buildPoints.Count; i++)
        {
            this.buildPoints[i] = Vector3.zero;
        }
        switch (shape)
        {
            case ShapeType.Straight:
                break;
            case ShapeType.StraightHilly:
            {
                // Random.Range on floats can return either bound. The writes to indices 1 and 3
                // need at least four knots.
                float y = UnityEngine.Random.Range(this.variation.x, this.variation.y);
                // Example: y = 0.5 gives offset -1.5 here and -0.5 at index 3, so with
                // knotSpaceing 2 the knots land at (0,0,0), (2,-1.5,0), (4,-1.5,0) and (6,-2,0).
                this.buildPoints[1] = new Vector3(0f, -1f - y, 0f);
                this.buildPoints[3] = new Vector3(0f, -1f + y, 0f);
                break;
            }
        }
        this.RebuildKnotList();
        // Smoothing runs after RebuildKnotList has placed the knots, so the loft mesh is built again.
        if (autoSmooth)
        {
            this.m_mShape.AutoCurve();
            this.m_loft.BuildMeshFromLayersNew();
        }
    }

    internal void RebuildKnotList()
    {
        this.m_mShape.splines[0].knots[0].p = Vector3.zero;
        // Putting both handles on the knot itself gives straight segments until AutoCurve
        // recomputes the handles.
        this.m_mShape.splines[0].knots[0].invec = this.m_mShape.splines[0].knots[0].p;
        this.m_mShape.splines[0].knots[0].outvec = this.m_mShape.splines[0].knots[0].p;
        for (int i = 1; i < this.m_mShape.splines[0].knots.Count; i++)
        {
            Debug.Log("knot cout:" + i);
            // Each knot builds on the previous one, so an offset also shifts every later knot.
            this.m_mShape.splines[0].knots[i].p = this.m_mShape.splines[0].knots[i - 1].p + this.buildPoints[i] + new Vector3(this.knotSpaceing, 0f, 0f);
            this.m_mShape.splines[0].knots[i].invec = this.m_mShape.splines[0].knots[i].p;
            this.m_mShape.splines[0].knots[i].outvec = this.m_mShape.splines[0].knots[i].p;
        }
        this.m_loft.BuildMeshFromLayersNew();
    }

    public enum ShapeType
    {
        Straight,
        CurveLeft,
        CurveRight,
        CurveLeftHilly,
        CurveRightHilly,
        StraightHilly
    }
}
