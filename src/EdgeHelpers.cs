using System.Collections.Generic;

public static class EdgeHelpers {

    public struct Edge {
        public int v1;
        public int v2;
        public int triangleIndex;

        public Edge(int aV1, int aV2, int aIndex) {
            v1 = aV1;
            v2 = aV2;
            triangleIndex = aIndex;
        }
    }

    /// <summary>
    /// Splits a triangle index list into three directed edges per triangle; the length must be a
    /// multiple of 3.
    /// </summary>
    public static List<Edge> GetEdges(int[] aIndices) {
        List<Edge> result = new List<Edge>();
        // triangleIndex stores the first index offset of the triangle, not the triangle count.
        for (int i = 0; i < aIndices.Length; i += 3) {
            int v1 = aIndices[i];
            int v2 = aIndices[i + 1];
            int v3 = aIndices[i + 2];
            result.Add(new Edge(v1, v2, i));
            result.Add(new Edge(v2, v3, i));
            result.Add(new Edge(v3, v1, i));
        }
        return result;
    }

    /// <summary>
    /// Removes every edge that appears again in the opposite direction, leaving the outline of the
    /// mesh.
    /// </summary>
    public static List<Edge> FindBoundary(this List<Edge> aEdges) {
        List<Edge> result = new List<Edge>(aEdges);
        for (int i = result.Count - 1; i > 0; i--) {
            for (int n = i - 1; n >= 0; n--) {
                if (result[i].v1 == result[n].v2) {
                    if (result[i].v2 == result[n].v1) {
                        // shared edge so remove both
                        result.RemoveAt(i);
                        result.RemoveAt(n);
                        i--;
                        break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    ///  Since my quads are a special case and I know that the outline is a continuous line and properly oriented,
    /// I can simply go through each edges, find the edge that starts with the previous edges end vertex and use this
    /// edge as next edge until all are sorted. no safety checks, if it fails it will throw an exception. It can fail if
    /// the mesh doesnt consist solely of quads, if there is an hole in the mesh or if not all face normals have the same
    /// orientation.
    /// </summary>
    /// <param name="aEdges"></param>
    /// <returns></returns>
    public static List<Edge> SortEdges(this List<Edge> aEdges) {
        List<Edge> result = new List<Edge>(aEdges);
        // Greedy chaining: each step moves the edge that starts where the previous one ends into
        // the next slot.
        for (int i = 0; i < result.Count - 2; i++) {
            Edge E = result[i];
            for (int n = i + 1; n < result.Count; n++) {
                Edge a = result[n];
                if (E.v2 == a.v1) {
                    if (n == i + 1)
                        break;
                    result[n] = result[i + 1];
                    result[i + 1] = a;
                    break;
                }
            }
        }
        return result;
    }
}
