/*
 * Generates a scrolling 2D ground strip from vertical rows of four vertices, kept in a ring of
 * RealBatchSize slots that is appended to while it fills and overwritten afterwards. AddVertex
 * advances currentPoint, and DrawTile writes a row of vertices, UVs and collider points and then
 * switches on the triangle strip that joins the row to its neighbour. The top band of each strip
 * goes to submesh 0 and the two lower bands to submesh 1. Apply uploads the mesh and feeds the
 * trailing points to an EdgeCollider2D. ClearAll must run before drawing, and it also resets a
 * child GeneratedEdge2D, which DrawEdge drives when an edge is due.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using Belbenix.DataStructures;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GeneratedGround2D : GroundBase
{
    public float HorizontalStep = 1;
    public float HorizontalUVStep = 0.1f;
    public float Unlit_TransparentLine = 0.05f;
    public float TileLine = 0.5f;
    public float Height = 10;
    /// <summary>
    /// Height multiplied by Scale, refreshed by ClearAll; all vertex depths below the surface use
    /// it.
    /// </summary>
    public float ScaledHeight = 10;
    VaryingVector3List vertices;
    VaryingVector2List uvs;
    List<int> flippedTriangleIndexes = new List<int>();

    public GameObjectPool ColliderPool;
    /// <summary>
    /// Six indices per ring slot (two triangles) for submesh 0, indexed by slot * 6.
    /// </summary>
    int[] transparentTriangles;
    /// <summary>
    /// Twelve indices per ring slot (four triangles) for submesh 1, indexed by slot * 12.
    /// </summary>
    int[] unlitTriangles;
    LoopingIndex transparentIndex;
    LoopingIndex unlitIndex;
    LoopingIndex currentTriangleIndex;
    Mesh mesh;
    [HideInInspector]
    public int RealBatchSize;
    [HideInInspector]
    public Vector3 currentPoint;
    Vector2 currentUV;
    /// <summary>
    /// The last RealBatchSize surface points, oldest first; entries not yet written stay at the
    /// zero vector.
    /// </summary>
    Vector2[] colliderPoints;
    int currentSize;
    LoopingIndex currentClampedIndex;
    bool trianglesNeedToBefilled;
    public int BatchSize = 100;
    public float ColliderVerticalOffset;
    public Vector3 MeshOffset;
    /// <summary>
    /// When set, V is shifted into one half of the texture, and DrawTile alternates between the
    /// halves.
    /// </summary>
    public bool UVHorizontallySplitted = false;
    public float[] VertexZ = new float[] { 0, -0.1f, -1, -2 };
    bool drawingHole;
    bool edgeDrawn;
    /// <summary>
    /// Runs on every row, including the extra rows added in split mode.
    /// </summary>
    void AddNewVertices()
    {
        // Shifts the collider window left by one so that the newest point goes at the end.
        for (int i = 0; i < colliderPoints.Length - 1; i++)
        {
            colliderPoints[i] = colliderPoints[i + 1];
        }
        Vector2Extension.SetXYLocal(ref colliderPoints[colliderPoints.Length - 1], currentPoint.x, currentPoint.y + ColliderVerticalOffset);

        if (currentSize >= RealBatchSize)
        {
            SetVertices();
        }
        else
        {
            // Four vertices from the surface downward. With ScaledHeight 10 and the default lines,
            // they sit at y, y-0.5, y-5 and y-10.
            vertices.Add(new Vector3(currentPoint.x, currentPoint.y, VertexZ[0]));
            vertices.Add(new Vector3(currentPoint.x, -Unlit_TransparentLine * ScaledHeight + currentPoint.y, VertexZ[1]));
            vertices.Add(new Vector3(currentPoint.x, -TileLine * ScaledHeight + currentPoint.y, VertexZ[2]));
            vertices.Add(new Vector3(currentPoint.x, -ScaledHeight + currentPoint.y, VertexZ[3]));
        }
    }

    void SetVertices()
    {
        // Overwrites the ring slot in place without changing z, which was set when the slot was
        // first appended.
        Vector3Extension.SetLocal(ref vertices.buffer[currentClampedIndex * 4], currentPoint.x, currentPoint.y);
        Vector3Extension.SetLocal(ref vertices.buffer[currentClampedIndex * 4 + 1], currentPoint.x, -Unlit_TransparentLine * ScaledHeight + currentPoint.y);
        Vector3Extension.SetLocal(ref vertices.buffer[currentClampedIndex * 4 + 2], currentPoint.x, -TileLine * ScaledHeight + currentPoint.y);
        Vector3Extension.SetLocal(ref vertices.buffer[currentClampedIndex * 4 + 3], currentPoint.x, -ScaledHeight + currentPoint.y);
    }

    void AddNewUVs()
    {
        if (currentSize >= RealBatchSize)
        {
            SetUVs();
        }
        else
        {
            if (UVHorizontallySplitted)
            {
                // The offset 1 - currentUV.y is 0 or 0.5. With 0 the V values are 0.495, 0.45,
                // 0.005 and 0; with 0.5 they are 0.995, 0.95, 0.505 and 0.5.
                uvs.Add(new Vector2(currentUV.x, 0.495f + (1 - currentUV.y)));
                uvs.Add(new Vector2(currentUV.x, 0.5f * (1 - Unlit_TransparentLine / TileLine) + (1 - currentUV.y)));
                uvs.Add(new Vector2(currentUV.x, 0.005f + (1 - currentUV.y)));

                uvs.Add(new Vector2(currentUV.x, 0 + (1 - currentUV.y)));
            }
            else
            {
                // With the default lines, the second V is 1 - 0.05 / 0.5 = 0.9.
                uvs.Add(new Vector2(currentUV.x, 0.99f));
                uvs.Add(new Vector2(currentUV.x, 1 - Unlit_TransparentLine / TileLine));
                uvs.Add(new Vector2(currentUV.x, 0.01f));
                uvs.Add(new Vector2(currentUV.x, 0));
            }
        }
    }

    /// <summary>
    /// Rewrites both U and V, because the slot may be reused while the split mode's current texture
    /// half differs from the one it was written with.
    /// </summary>
    void SetUVs()
    {
        uvs.buffer[currentClampedIndex * 4].x = currentUV.x;
        uvs.buffer[currentClampedIndex * 4 + 1].x = currentUV.x;
        uvs.buffer[currentClampedIndex * 4 + 2].x = currentUV.x;
        uvs.buffer[currentClampedIndex * 4 + 3].x = currentUV.x;
        if (UVHorizontallySplitted)
        {
            uvs.buffer[currentClampedIndex * 4].y = 0.495f + (1 - currentUV.y);
            uvs.buffer[currentClampedIndex * 4 + 1].y = 0.5f * (1 - Unlit_TransparentLine / TileLine) + (1 - currentUV.y);
            uvs.buffer[currentClampedIndex * 4 + 2].y = 0.005f + (1 - currentUV.y);

            uvs.buffer[currentClampedIndex * 4 + 3].y = 0 + (1 - currentUV.y);
        }
        else
        {
            uvs.buffer[currentClampedIndex * 4].y = 0.99f;
            uvs.buffer[currentClampedIndex * 4 + 1].y = 1 - Unlit_TransparentLine / TileLine;
            uvs.buffer[currentClampedIndex * 4 + 2].y = 0.01f;
            uvs.buffer[currentClampedIndex * 4 + 3].y = 0;
        }
    }

    /// <summary>
    /// Only moves the pen; no row is written until the next AddVertex.
    /// </summary>
    public void StartNew(Vector3 point)
    {
        currentPoint = point;
    }
    /// <summary>
    /// Writes one more row at currentPoint and hides the strip leading to it. Apply is not called
    /// here.
    /// </summary>
    public void Stop()
    {
        DrawTile(true);
    }
    public void AddVertex(Vector2 target)
    {
        // The step size is HorizontalStep * Scale. With Scale 1, HorizontalStep 1, MeshOffset.x
        // 0.5, currentPoint.x 0 and target.x 4, the test is x + 1.5 <= 3.5, so rows are added at x
        // 1, 2 and 3.
        while (currentPoint.x + HorizontalStep + MeshOffset.x <= target.x - MeshOffset.x)
        {
            AddVertex(target.y);
        }
    }
    void IncreaseUV()
    {
        currentUV.x += HorizontalUVStep;
    }
    public void AddVertex(float offSetY = 0)
    {
        currentPoint.x += HorizontalStep * Scale;

        currentPoint.y = offSetY;
        IncreaseUV();
        // When an edge is due, the child edge gets a vertex. The row that follows outside a hole
        // is drawn with a hidden incoming strip, so it does not bridge back over the gap. While
        // drawingHole is set, the point still advances, but no row is drawn.
        if (!edgeDrawn)
        {
            DrawEdge(drawingHole);
            edgeDrawn = true;
            if (!drawingHole)
            {
                DrawTile(true);
            }
        }
        else if (!drawingHole)
        {
            DrawTile(false);

        }
    }
    /// <summary>
    /// The finish argument is not read. The child edge is found again on each call, and nothing
    /// happens if there is none.
    /// </summary>
    void DrawEdge(bool finish = true)
    {
        if (GetComponentInChildren<GeneratedEdge2D>())
        {
            GetComponentInChildren<GeneratedEdge2D>().AddVertex();
            GetComponentInChildren<GeneratedEdge2D>().Apply();
        }
    }
    /// <summary>
    /// The order matters: the row is written before its strips are changed and before the ring
    /// index moves, since EnableTriangles and DisableTriangles address slots relative to
    /// currentClampedIndex.
    /// </summary>
    void DrawTile(bool flipTriangles = false)
    {
        AddNewVertices();
        AddNewUVs();
        if (!mesh)
        {
            InitMesh();
        }
        // While filling, the strip from the previous row to this one is enabled. At the last slot,
        // this slot's own strip is enabled too, ahead of the ring's first overwrite.
        if (currentSize > 0 && currentSize < RealBatchSize)
        {
            EnableTriangles(currentClampedIndex.previous);
            if (currentSize == RealBatchSize - 1)
            {
                EnableTriangles(currentClampedIndex);
            }
        }
        // Restores a strip that was hidden the last time this slot was used.
        if (flippedTriangleIndexes.Contains(currentClampedIndex))
        {
            EnableTriangles(currentClampedIndex);
            flippedTriangleIndexes.Remove(currentClampedIndex);
        }

        if (flipTriangles)
        {
            DisableTriangles(currentClampedIndex.previous);
            flippedTriangleIndexes.Add(currentClampedIndex.previous);

        }
        // In split mode every third row is followed by an extra row that restarts the UV at 0 in
        // the other texture half; that extra row uses a ring slot, so RealBatchSize, the ring and
        // its triangles are grown while the ring is still filling.
        if (UVHorizontallySplitted)
        {
            if (currentSize % 3 == 0)
            {
                // The extra row takes the next slot at the same x. Because AddNewVertices runs
                // again, it also pushes a second copy of the point into the collider window.
                currentClampedIndex.Next();

                AddNewVertices();

                currentUV.x = 0;
                currentUV.y = (currentUV.y == 0.5f ? 1 : 0.5f);
                AddNewUVs();

                // Still filling, so the extra row must not use up a slot meant for a normal row:
                // the ring and all index spaces grow by one row. Array.Resize keeps the existing
                // indices, while colliderPoints keeps its length.
                if (currentSize < RealBatchSize)
                {
                    RealBatchSize++;
                    currentClampedIndex.Capacity = RealBatchSize;
                    Array.Resize(ref transparentTriangles, RealBatchSize * 6);
                    Array.Resize(ref unlitTriangles, RealBatchSize * 12);
                    transparentIndex.Capacity = 6 * RealBatchSize;
                    unlitIndex.Capacity = 12 * RealBatchSize;
                    currentTriangleIndex.Capacity = 4 * RealBatchSize;
                }
                // Counts the extra row, so in the next call the check for every third row sees the
                // advanced total.
                currentSize++;
            }
        }
        currentSize++;
        currentClampedIndex.Next();

    }

    /// <summary>
    /// Mesh upload first, then the collider; the collider points are already up to date from the
    /// last row drawn.
    /// </summary>
    public void Apply()
    {
        FillMesh();
        UpdateCollider();
    }

    void InitMesh()
    {
        mesh = new Mesh();
        // Submesh 0 takes transparentTriangles and submesh 1 takes unlitTriangles.
        mesh.subMeshCount = 2;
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

        if (trianglesNeedToBefilled)
        {
            mesh.SetTriangles(transparentTriangles, 0);
            mesh.SetTriangles(unlitTriangles, 1);
            trianglesNeedToBefilled = false;
        }
        mesh.RecalculateBounds();

        GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    /// <summary>
    /// Needs an EdgeCollider2D on this object whenever ColliderEnabled is set.
    /// </summary>
    void UpdateCollider()
    {
        if (ColliderEnabled)
        {
            GetComponent<EdgeCollider2D>().points = colliderPoints;
        }
    }
    public void ClearAll()
    {
        transform.localPosition = MeshOffset;

        vertices = new VaryingVector3List();
        uvs = new VaryingVector2List();

        InitMesh();
        trianglesNeedToBefilled = true;
        currentPoint = Vector3.zero;
        currentUV = Vector2.one;
        currentSize = 0;
        // Float division rounded up and then made even; for example, BatchSize 100 with
        // HorizontalStep 0.3 gives 334.
        RealBatchSize = Mathf.CeilToInt(BatchSize / HorizontalStep);
        if (RealBatchSize % 2 == 1)
        {
            RealBatchSize++;
        }
        currentClampedIndex = new LoopingIndex(RealBatchSize);
        transparentTriangles = new int[RealBatchSize * 6];
        unlitTriangles = new int[RealBatchSize * 12];
        transparentIndex = new LoopingIndex(6 * RealBatchSize);
        unlitIndex = new LoopingIndex(12 * RealBatchSize);
        currentTriangleIndex = new LoopingIndex(4 * RealBatchSize);

        colliderPoints = new Vector2[RealBatchSize];
        drawingHole = false;
        edgeDrawn = true;
        flippedTriangleIndexes = new List<int>();
        // Keeps the child edge in step with a fresh ground.
        if (GetComponentInChildren<GeneratedEdge2D>())
        {
            GetComponentInChildren<GeneratedEdge2D>().ClearAll();
        }
        GetComponent<MeshFilter>().sharedMesh = mesh;
        // Set last, so rows drawn after the reset use the current Scale.
        ScaledHeight = Height * Scale;

    }

    /// <summary>
    /// Setting all indices to vertex 0 turns the slot's triangles into zero-area ones, which hides
    /// the strip while the index arrays keep their fixed size.
    /// </summary>
    void DisableTriangles(LoopingIndex rowIndex)
    {
        transparentIndex.Set(rowIndex * 6);
        unlitIndex.Set(rowIndex * 12);

        transparentTriangles[transparentIndex + 0] = 0;
        transparentTriangles[transparentIndex + 1] = 0;
        transparentTriangles[transparentIndex + 2] = 0;

        transparentTriangles[transparentIndex + 3] = 0;
        transparentTriangles[transparentIndex + 4] = 0;
        transparentTriangles[transparentIndex + 5] = 0;

        unlitTriangles[unlitIndex + 0] = 0;
        unlitTriangles[unlitIndex + 1] = 0;
        unlitTriangles[unlitIndex + 2] = 0;

        unlitTriangles[unlitIndex + 3] = 0;
        unlitTriangles[unlitIndex + 4] = 0;
        unlitTriangles[unlitIndex + 5] = 0;

        unlitTriangles[unlitIndex + 6] = 0;
        unlitTriangles[unlitIndex + 7] = 0;
        unlitTriangles[unlitIndex + 8] = 0;

        unlitTriangles[unlitIndex + 9] = 0;
        unlitTriangles[unlitIndex + 10] = 0;
        unlitTriangles[unlitIndex + 11] = 0;
        trianglesNeedToBefilled = true;
    }

    /// <summary>
    /// The slot's four vertices are at 4 * rowIndex, and the next row's are 4 further on. Submesh 0
    /// gets the quad between vertices 0 and 1 of both rows, and submesh 1 gets the quads between
    /// vertices 1 and 2 and between 2 and 3.
    /// </summary>
    void EnableTriangles(LoopingIndex rowIndex)
    {
        transparentIndex.Set(rowIndex * 6);
        unlitIndex.Set(rowIndex * 12);
        currentTriangleIndex.Set(4 * rowIndex);

        transparentTriangles[transparentIndex] = currentTriangleIndex + 4;
        transparentTriangles[transparentIndex + 1] = currentTriangleIndex + 5;
        transparentTriangles[transparentIndex + 2] = currentTriangleIndex + 1;

        transparentTriangles[transparentIndex + 3] = currentTriangleIndex + 4;
        transparentTriangles[transparentIndex + 4] = currentTriangleIndex + 1;
        transparentTriangles[transparentIndex + 5] = currentTriangleIndex + 0;

        unlitTriangles[unlitIndex] = currentTriangleIndex + 5;
        unlitTriangles[unlitIndex + 1] = currentTriangleIndex + 6;
        unlitTriangles[unlitIndex + 2] = currentTriangleIndex + 2;

        unlitTriangles[unlitIndex + 3] = currentTriangleIndex + 5;
        unlitTriangles[unlitIndex + 4] = currentTriangleIndex + 2;
        unlitTriangles[unlitIndex + 5] = currentTriangleIndex + 1;

        unlitTriangles[unlitIndex + 6] = currentTriangleIndex + 6;
        unlitTriangles[unlitIndex + 7] = currentTriangleIndex + 7;
        unlitTriangles[unlitIndex + 8] = currentTriangleIndex + 3;

        unlitTriangles[unlitIndex + 9] = currentTriangleIndex + 6;
        unlitTriangles[unlitIndex + 10] = currentTriangleIndex + 3;
        unlitTriangles[unlitIndex + 11] = currentTriangleIndex + 2;
        trianglesNeedToBefilled = true;

    }

    /// <summary>
    /// Times the reset plus 100 rows at height 0, then uploads outside the timed block.
    /// </summary>
    public void Test()
    {
        DebugHelper.TimeMethodLog(() =>
        {
            ClearAll();
            for (int i = 0; i < 100; i++)
            {
                AddVertex();
            }
        });
        Apply();
    }

    public void SwitchHole()
    {
    }
}
