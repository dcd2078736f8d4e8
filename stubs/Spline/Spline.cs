// Replacement for the spline component the game imported (a third-party Unity package that no
// registry serves). The curve is the polyline through this object's child transforms, in order;
// t in [0, 1] runs along its length, and splineLength is that length.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    private readonly List<Vector3> points = new List<Vector3>();
    private float length;

    // Recomputed on each use, since children may be added (or moved) after the component.
    public float splineLength
    {
        get
        {
            Refresh();
            return length;
        }
    }

    void Awake()
    {
        Refresh();
    }

    public Vector3 GetPositionOnSpline(float t)
    {
        Refresh();
        return PositionAt(t);
    }

    // The t of the curve point nearest to position: coarse sampling, then `iterations`
    // halvings of the search interval around the best sample.
    public float GetClosestPoint(Vector3 position, int iterations)
    {
        Refresh();
        if (points.Count < 2 || length <= 0f)
        {
            return 0f;
        }

        int samples = Mathf.Max(10, points.Count * 4);
        float step = 1f / samples;
        float bestT = 0f;
        float bestDist = float.MaxValue;
        for (int i = 0; i <= samples; ++i)
        {
            float t = i * step;
            float d = Vector3.Distance(PositionAt(t), position);
            if (d < bestDist)
            {
                bestDist = d;
                bestT = t;
            }
        }

        for (int i = 0; i < iterations; ++i)
        {
            step *= 0.5f;
            float left = Mathf.Clamp01(bestT - step);
            float right = Mathf.Clamp01(bestT + step);
            float dLeft = Vector3.Distance(PositionAt(left), position);
            float dRight = Vector3.Distance(PositionAt(right), position);
            if (dLeft < bestDist)
            {
                bestDist = dLeft;
                bestT = left;
            }
            if (dRight < bestDist)
            {
                bestDist = dRight;
                bestT = right;
            }
        }
        return bestT;
    }

    private void Refresh()
    {
        points.Clear();
        length = 0f;
        Transform t = transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            Vector3 p = t.GetChild(i).position;
            if (points.Count > 0)
            {
                length += Vector3.Distance(points[points.Count - 1], p);
            }
            points.Add(p);
        }
    }

    private Vector3 PositionAt(float t)
    {
        if (points.Count == 0)
        {
            return transform.position;
        }
        if (points.Count == 1 || length <= 0f)
        {
            return points[0];
        }

        float target = Mathf.Clamp01(t) * length;
        for (int i = 1; i < points.Count; ++i)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            if (target <= segment || i == points.Count - 1)
            {
                return segment > 0f ? Vector3.Lerp(points[i - 1], points[i], Mathf.Clamp01(target / segment)) : points[i];
            }
            target -= segment;
        }
        return points[points.Count - 1];
    }
}
