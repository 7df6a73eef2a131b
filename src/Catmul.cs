using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Catmull-Rom path through the children of a path parent, in sibling order. Each span between two
/// children is cut into one piece per pointDistance of its length (at least one), times
/// resolution, so resolution 1 spaces the points about pointDistance apart. Points are returned
/// without the world offset; callers add GameManager.WorldOffset. A closed path also runs from the
/// last child back to the first; an open one ends on the last child. No children gives an empty
/// list.
/// </summary>
public static class Catmul
{
    public static List<Vector3> GetPathPoints(Transform pathParent, float pointDistance, int resolution, bool closed = false)
    {
        List<Vector3> points = new List<Vector3>();
        if (pathParent == null || pathParent.childCount == 0)
            return points;

        List<Vector3> nodes = new List<Vector3>();
        for (int i = 0; i < pathParent.childCount; i++)
        {
            nodes.Add(pathParent.GetChild(i).position - GameManager.WorldOffset);
        }

        int spans = closed ? nodes.Count : nodes.Count - 1;
        for (int i = 0; i < spans; i++)
        {
            Vector3 p0 = Node(nodes, i - 1, closed);
            Vector3 p1 = Node(nodes, i, closed);
            Vector3 p2 = Node(nodes, i + 1, closed);
            Vector3 p3 = Node(nodes, i + 2, closed);

            int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(p1, p2) / pointDistance)) * Mathf.Max(1, resolution);
            for (int s = 0; s < steps; s++)
            {
                points.Add(Point(p0, p1, p2, p3, (float)s / steps));
            }
        }

        if (!closed)
            points.Add(nodes[nodes.Count - 1]);

        return points;
    }

    /// <summary>
    /// Open paths repeat their end points as the outer control points.
    /// </summary>
    static Vector3 Node(List<Vector3> nodes, int index, bool closed)
    {
        if (closed)
            return nodes[(index + nodes.Count) % nodes.Count];
        return nodes[Mathf.Clamp(index, 0, nodes.Count - 1)];
    }

    /// <summary>
    /// Uniform Catmull-Rom between p1 (t = 0) and p2 (t = 1).
    /// </summary>
    static Vector3 Point(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }
}
