/*
 * Collects vertices tagged with a row number and groups them by row. GenerateTriangles fills
 * vertical drops within each row by inserting intermediate vertices no more than maxVerticalStep
 * apart. GetVertices flattens the grouped rows in dictionary order, and GetTriangles returns an
 * empty array.
 */
using UnityEngine;

public class PlaneCreator
{
    public System.Collections.Generic.List<PlaneVertex> maskvertices = new System.Collections.Generic.List<PlaneVertex>();

    public float maxHorizontalStep = -1;

    public float maxVerticalStep = 1;

    public void Clear()
    {
        maskvertices.Clear();
    }

    public void AddVertex(PlaneVertex planeVertex)
    {
        maskvertices.Add(planeVertex);
    }

    public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PlaneVertex>> GenerateTriangles()
    {
        var dict = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PlaneVertex>>();

        for (int i = 0; i < maskvertices.Count; i++)
        {
            if (!dict.ContainsKey(maskvertices[i].rowcount))
                dict.Add(maskvertices[i].rowcount, new System.Collections.Generic.List<PlaneVertex>());

            dict[maskvertices[i].rowcount].Add(maskvertices[i]);
        }

        foreach (int key in dict.Keys)
        {
            Debug.Log("Before - " + dict[key].Count);

            // Count is read again each pass, so inserted vertices are compared too and a large
            // drop is filled step by step; e.g. y 5 then 2 with step 1 becomes 5, 4, 3, 2. Rises
            // are left alone.
            for (int u = 0; u < dict[key].Count - 1; u++)
            {
                if (dict[key][u].vector.y - dict[key][u + 1].vector.y > maxVerticalStep)
                {
                    // The inserted vertex keeps the upper vertex's x, z and row.
                    dict[key].Insert(u + 1, new PlaneVertex(dict[key][u].vector.AddY(-maxVerticalStep), dict[key][u].rowcount));
                }
            }

            Debug.Log("After - " + dict[key].Count);
        }

        return dict;
    }


    private static System.Func<PlaneVertex, Vector3> bow;

    public Vector3[] GetVertices()
    {
        var dict = GenerateTriangles();

        var vectors = new System.Collections.Generic.List<Vector3>();

        foreach (int key in dict.Keys)
        {
            vectors.AddRange(dict[key].SelectArray<PlaneVertex, Vector3>(t => t.vector));
        }

        return vectors.ToArray();
    }

    private static Vector3 box(PlaneVertex t)
    {
        return t.vector;
    }

    public int[] GetTriangles()
    {
        var dict = GenerateTriangles();

        foreach (int key in dict.Keys)
        {
            if (dict.ContainsKey(key + 1))
            {

            }
        }


        return new int[0];
    }
}

/// <summary>
/// A position plus the row it belongs to; the one-argument constructor leaves row 0.
/// </summary>
public class PlaneVertex
{
    public Vector3 vector;
    public int rowcount;
    public int indicate;

    public PlaneVertex(Vector3 vert)
    {
        vector = vert;
    }

    public PlaneVertex(Vector3 vert, int row)
    {
        vector = vert;
        rowcount = row;
    }
}
