/*
 * Builds a separate edge mesh from rows of three vertices that it reads from the parent
 * GeneratedGround2D's currentPoint, TileLine and Height. Rows are appended without a ring, and
 * each pair of rows forms a quad strip of four triangles, with no strip between one pair and the
 * next. New starts a pair with U at 0 stepping up or at 1 stepping down, so the texture can be
 * mirrored. Apply uploads everything, and ClearAll, which AddVertex and New call when there is no
 * mesh yet, empties the lists.
 */
using UnityEngine;
using Belbenix.DataStructures;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class GeneratedGround2DEdge : GroundBase
{
    VaryingVector3List vertices;
    VaryingVector2List uvs;
    VaryingIntList transparentTriangles;
    Mesh mesh;
    public float ColliderVerticalOffset;
    public float HorizontalUVStep;
    float currentUV;
    public Vector3 MeshOffset;
    int currentTriangleIndex;
    int currentSize;
    public float[] VertexZ = new float[] { 0, -0.1f, -1 };
    int currentClampedIndex;
    GeneratedGround2D m_parentGround;
    /// <summary>
    /// Looked up from the parents on first use and cached, and looked up again if the cached object
    /// is gone.
    /// </summary>
    GeneratedGround2D parentGround
    {
        get
        {
            if (!m_parentGround)
            {
                m_parentGround = GetComponentInParent<GeneratedGround2D>();
            }
            return m_parentGround;
        }
    }
    void AddNewVertices()
    {
        // Depths use the parent's Height, with rows at the surface, TileLine of the height down,
        // and the full height down.
        vertices.Add(new Vector3(parentGround.currentPoint.x, parentGround.currentPoint.y, VertexZ[0]));
        vertices.Add(new Vector3(parentGround.currentPoint.x, -parentGround.TileLine * parentGround.Height + parentGround.currentPoint.y, VertexZ[1]));
        vertices.Add(new Vector3(parentGround.currentPoint.x, -parentGround.Height + parentGround.currentPoint.y, VertexZ[2]));
    }

    void AddNewUVs()
    {
        uvs.Add(new Vector2(currentUV, 0.99f));
        uvs.Add(new Vector2(currentUV, 0.01f));
        uvs.Add(new Vector2(currentUV, 0));
    }

    void SetUVs()
    {
        uvs.buffer[currentClampedIndex * 4].x = currentUV;
        uvs.buffer[currentClampedIndex * 4 + 1].x = currentUV;
        uvs.buffer[currentClampedIndex * 4 + 2].x = currentUV;
        uvs.buffer[currentClampedIndex * 4 + 3].x = currentUV;
    }

    /// <summary>
    /// Triangles are added only on odd rows, joining row currentTriangleIndex with the row three
    /// vertices on. Tracing it: row 0 adds nothing, row 1 joins rows 0 and 1, the base then moves
    /// to 3 and then 6, and row 3 joins rows 2 and 3.
    /// </summary>
    public void AddVertex()
    {
        if (!mesh)
        {
            ClearAll();
        }
        AddNewVertices();
        AddNewUVs();
        currentUV += HorizontalUVStep;

        if (currentSize % 2 == 1) // we are edding a second vertex
        {
            transparentTriangles.Add(currentTriangleIndex + 3);
            transparentTriangles.Add(currentTriangleIndex + 1);
            transparentTriangles.Add(currentTriangleIndex + 0);
            transparentTriangles.Add(currentTriangleIndex + 3);
            transparentTriangles.Add(currentTriangleIndex + 4);
            transparentTriangles.Add(currentTriangleIndex + 1);
            transparentTriangles.Add(currentTriangleIndex + 4);
            transparentTriangles.Add(currentTriangleIndex + 2);
            transparentTriangles.Add(currentTriangleIndex + 1);
            transparentTriangles.Add(currentTriangleIndex + 4);
            transparentTriangles.Add(currentTriangleIndex + 5);
            transparentTriangles.Add(currentTriangleIndex + 2);
        }
        // The first row does not advance the base, so the base always points at the row before the
        // next odd row.
        if (currentSize > 0)
        {
            currentTriangleIndex += 3;
        }

        currentSize++;
    }

    /// <summary>
    /// Moves the parent's currentPoint two steps and adds two rows, which is enough for one quad
    /// strip, then resets U.
    /// </summary>
    public void Test()
    {
        for (int i = 0; i < 2; i++)
        {
            parentGround.currentPoint.x += parentGround.HorizontalStep;
            AddVertex();
        }
        Apply();
        currentUV = 0;
    }
    /// <summary>
    /// Sets both the start and the direction of U: 0 then 1, or 1 then 0. This overwrites the
    /// public HorizontalUVStep.
    /// </summary>
    public void New(bool flipped = false)
    {
        if (!mesh)
        {
            ClearAll();
        }
        currentUV = flipped ? 1 : 0;
        HorizontalUVStep = flipped ? -1 : 1;
        AddVertex();
    }

    public void Apply()
    {
        FillMesh();
    }

    void InitMesh()
    {
        mesh = new Mesh();
        mesh.subMeshCount = 1;
    }
    void FillMesh()
    {
        vertices.AsArrayOfLength(vertices.size, (result) =>
        {
            mesh.vertices = result;
        });
        uvs.AsArrayOfLength(uvs.size, (result) =>
        {
            mesh.uv = result;
        });

        // The triangle list is uploaded in full on every call.
        transparentTriangles.AsArrayOfLength(transparentTriangles.size, (result) =>
        {
            mesh.SetTriangles(result, 0);
        });

        mesh.RecalculateBounds();

        GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    public void DrawGizmos()
    {
        foreach (var v in vertices)
        {
            Gizmos.DrawSphere(v, 0.2f);
        }
    }
    /// <summary>
    /// The mesh is detached from the MeshFilter until the next Apply assigns it again.
    /// </summary>
    public void ClearAll()
    {
        transform.localPosition = MeshOffset;

        vertices = new VaryingVector3List();

        uvs = new VaryingVector2List();
        transparentTriangles = new VaryingIntList();
        InitMesh();
        currentUV = 0;
        currentTriangleIndex = 0;
        currentSize = 0;

        GetComponent<MeshFilter>().sharedMesh = null;

    }
}
