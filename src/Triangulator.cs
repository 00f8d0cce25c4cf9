/*
 * Ear-clipping triangulation of a simple polygon given as 2D points, returning index triples into
 * the input array. Triangulate puts the vertex indices in counter-clockwise order using the sign
 * of Area. It then slides a window of three consecutive vertices u, v, w around the polygon. Snip
 * accepts the window as an ear when the corner turns left and no other remaining vertex lies
 * inside the triangle, and v is then removed. A guard returns early if no ear is found within
 * twice the remaining vertex count, and otherwise the collected indices are reversed before they
 * are returned.
 */
using System.Collections.Generic;
using UnityEngine;

public class Triangulator {

    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator(Vector2[] points) {

        m_points = new List<Vector2>(points);
    }

    public int[] Triangulate() {

        List<int> indices = new List<int>();

        int n = m_points.Count;
        // Fewer than three points give an empty array.
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // A positive shoelace area means counter-clockwise order, which is kept. Otherwise the
        // indices are reversed, so Snip's left-turn test holds in both cases.
        if (Area() > 0) {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else {

            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        var nv = n;

        // Each pass without a clipped ear uses one try. After 2 × nv failures the triangles found
        // so far are returned without the final reversal. Every clipped ear resets the budget.
        int count = 2 * nv;
        for (int m = 0, v = nv - 1; nv > 2;) {

            if ((count--) <= 0)
                return indices.ToArray();

            // The previous v becomes u, so the window walks around the remaining vertices and
            // wraps at nv.
            int u = v;
            if (nv <= u)
                u = 0;

            v = u + 1;
            if (nv <= v)
                v = 0;

            int w = v + 1;
            if (nv <= w)
                w = 0;

            if (Snip(u, v, w, nv, V)) {
                int a, b, c, s, t;

                a = V[u];
                b = V[v];
                c = V[w];

                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                m++;

                // Shifts later entries left so v drops out of the active list.
                for (s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t];

                nv--;

                count = 2 * nv;
            }
        }


        // Reversing the whole list also flips each triangle's winding: a, b, c becomes c, b, a.
        indices.Reverse();

        return indices.ToArray();
    }

    private float Area() {

        int n = m_points.Count;

        float area = 0.0f;

        for (int p = n - 1, q = 0; q < n; p = q++) {

            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];

            // Shoelace term: a unit square listed counter-clockwise sums to 2, giving an area of
            // 1.
            area += pval.x * qval.y - qval.x * pval.y;
        }

        return (area * 0.5f);
    }

    private bool Snip(int u, int v, int w, int n, int[] V) {

        int p;

        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];

        // Cross product of AB and AC. A value below Mathf.Epsilon means a clockwise or collinear
        // corner, which is not an ear.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x)))) {

            return false;
        }

        for (p = 0; p < n; p++) {

            // The triangle's own corners are skipped.
            if ((p == u) || (p == v) || (p == w))
                continue;

            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }

        return true;
    }

    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P) {

        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cBAP, aCBP, bACP;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;

        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        cBAP = ax * bpy - ay * bpx;
        aCBP = cx * apy - cy * apx;
        bACP = bx * cpy - by * cpx;

        // P counts as inside when it lies left of or on all three edges, so a point on an edge
        // also rejects the ear.
        return (cBAP >= 0.0f && aCBP >= 0.0f && bACP >= 0.0f);
    }


}
