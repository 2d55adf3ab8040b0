/*
 * Builds a 2D ground edge mesh as a ring of vertical vertex rows. AddVertex and StartNew move
 * currentPoint, and DrawTile writes one row of vertices and UVs: it appends while the ring fills
 * and overwrites the oldest slot once currentSize reaches RealBatchSize. Each row stacks the UV
 * rows of every Datas entry. The triangles that join neighbouring rows live in those entries, and
 * EnableTriangles and DisableTriangles switch them on and off. StartNew hides the strip leading to
 * its row to leave a gap, and Stop writes a last row and uploads the mesh. ClearAll must run
 * before any drawing, because it creates the lists, the ring indices and the per-entry triangle
 * buffers.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using Belbenix.DataStructures;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class GeneratedEdge2D : GroundBase
{
    public float HorizontalStep = 1;
    public float HorizontalUVStep = 0.1f;
    /// <summary>
    /// Laid out row by row, vertexCountInARow entries per row, so ring slot k starts at k *
    /// vertexCountInARow; uvs uses the same layout.
    /// </summary>
    VaryingVector3List vertices;
    VaryingVector2List uvs;
    /// <summary>
    /// Ring slots whose strip to the following row was hidden by a flipped DrawTile; when the ring
    /// wraps and that slot is written again, DrawTile re-enables it and removes it from this list.
    /// </summary>
    List<int> flippedTriangleIndexes = new List<int>();

    public GameObjectPool ColliderPool;
    public GeneratedGroundSubMeshData[] Datas;
    LoopingIndex currentTriangleIndex;
    Mesh mesh;
    [HideInInspector]
    public int RealBatchSize;
    [HideInInspector]
    public Vector3 currentPoint;
    Vector2 currentUV;
    Vector2[] colliderPoints;
    int currentSize;
    /// <summary>
    /// Sum of UVS.Length over all Datas, the number of vertices in one row.
    /// </summary>
    int vertexCountInARow;
    LoopingIndex currentClampedIndex;
    bool trianglesNeedToBefilled;
    public int BatchSize = 100;
    public float ColliderVerticalOffset;
    public Vector3 MeshOffset;
    /// <summary>
    /// Indexed by the UV row within a Datas entry, so no entry may have more UV rows than this
    /// array has entries.
    /// </summary>
    public float[] VertexZ = new float[] { 0, -0.1f, -1, -2 };
    bool drawingHole;
    bool edgeDrawn;
    /// <summary>
    /// Writes one row at currentPoint.x. offset accumulates the heights of the earlier entries, so
    /// each entry's rows sit above the previous entry's rows.
    /// </summary>
    void AddNewVertices()
    {
        int counter = 0;
        float offset = 0;
        // Once the ring is full, this slot's vertices are moved in place and the list does not
        // grow.
        if (currentSize >= RealBatchSize)
        {
            for (int i = 0; i < Datas.Length; i++)
            {
                for (int j = 0; j < Datas[i].UVS.Length; j++)
                {
                    // For example, with heights 1 and 2 and Tiling {0, 1} in both entries, the
                    // four rows land at y, y+1, y+1 and y+3 above currentPoint.y.
                    Vector3Extension.SetLocal(ref vertices.buffer[currentClampedIndex * vertexCountInARow + counter], currentPoint.x, offset + currentPoint.y + Datas[i].Height * Datas[i].Tiling[j]);
                    counter++;
                }
                offset += Datas[i].Height;
            }

        }
        else
        {
            for (int i = 0; i < Datas.Length; i++)
            {
                for (int j = 0; j < Datas[i].UVS.Length; j++)
                {
                    // Appending is the only step that sets z, taken from VertexZ by row position
                    // within the entry.
                    vertices.Add(new Vector3(currentPoint.x, offset + currentPoint.y + Datas[i].Height * Datas[i].Tiling[j], VertexZ[j]));
                }
                offset += Datas[i].Height;
            }
        }
    }

    /// <summary>
    /// Gives each vertex of the row U = currentUV.x and V from its entry's UVS, in the same order
    /// that AddNewVertices uses.
    /// </summary>
    void AddNewUVs()
    {
        int counter = 0;
        if (currentSize >= RealBatchSize)
        {
            for (int i = 0; i < Datas.Length; i++)
            {
                for (int j = 0; j < Datas[i].UVS.Length; j++)
                {
                    uvs.buffer[currentClampedIndex * vertexCountInARow + counter] = new Vector2(currentUV.x, Datas[i].UVS[j]);
                    counter++;
                }
            }
        }
        else
        {
            for (int i = 0; i < Datas.Length; i++)
            {
                for (int j = 0; j < Datas[i].UVS.Length; j++)
                {
                    uvs.Add(new Vector2(currentUV.x, Datas[i].UVS[j]));
                }
            }
        }
    }

    /// <summary>
    /// Draws the first row of a run with flipTriangles set, which hides the strip from the previous
    /// row, so the run starts detached. back makes U step down instead of up.
    /// </summary>
    public void StartNew(Vector3 point, bool back = false)
    {
        Debug.Log("StartNew " + point);
        currentPoint = point;
        DrawTile(true);
        if (back)
        {
            currentUV.x -= HorizontalUVStep;
        }
        else
        {
            currentUV.x += HorizontalUVStep;
        }
    }
    /// <summary>
    /// Writes the final row at point and uploads the mesh right away.
    /// </summary>
    public void Stop(Vector3 point)
    {
        Debug.Log("Stop");
        currentPoint = point;
        DrawTile(false);
        Apply();
    }
    public void AddVertex(Vector2 target)
    {
        // Steps until one more step would pass the target. For example, with HorizontalStep 1,
        // MeshOffset.x 0.5, currentPoint.x 0 and target.x 4, the test is x + 1.5 <= 3.5, so rows
        // are added at x 1, 2 and 3, all at target.y.
        while (currentPoint.x + HorizontalStep + MeshOffset.x <= target.x - MeshOffset.x)
        {
            AddVertex(target.y);
        }
    }
    void IncreaseUV()
    {
        currentUV.x += HorizontalUVStep;
    }
    /// <summary>
    /// Moves one HorizontalStep right, sets the height absolutely to offSetY and draws a connected
    /// row.
    /// </summary>
    public void AddVertex(float offSetY = 0)
    {
        currentPoint.x += HorizontalStep;
        currentPoint.y = offSetY;
        IncreaseUV();
        DrawTile(false);
    }
    /// <summary>
    /// The triangles of slot k join row k to the row after it. The order matters: the row is
    /// written first, then the strips are updated, and only then does the ring index advance.
    /// </summary>
    void DrawTile(bool flipTriangles = false)
    {
        AddNewVertices();
        AddNewUVs();
        if (!mesh)
        {
            InitMesh();
        }
        // While the ring is filling, the strip from the previous row to this one is switched on.
        // At the last slot, this slot's own strip is switched on as well, so the ring's closing
        // strip is in place before overwriting starts.
        if (currentSize > 0 && currentSize < RealBatchSize)
        {
            EnableTriangles(currentClampedIndex.previous);
            if (currentSize == RealBatchSize - 1)
            {
                EnableTriangles(currentClampedIndex);
            }
        }
        // This slot's strip was hidden on an earlier lap, so it is restored before the slot is
        // reused.
        if (flippedTriangleIndexes.Contains(currentClampedIndex))
        {
            EnableTriangles(currentClampedIndex);
            flippedTriangleIndexes.Remove(currentClampedIndex);
        }

        if (flipTriangles)
        {
            // Hides the strip that ends at the row just written, and remembers the slot so it can
            // be restored later.
            DisableTriangles(currentClampedIndex.previous);
            flippedTriangleIndexes.Add(currentClampedIndex.previous);

        }
        currentSize++;
        currentClampedIndex.Next();
    }

    public void Apply()
    {
        FillMesh();
    }

    void InitMesh()
    {
        mesh = new Mesh();
        // One submesh per material on the renderer.
        mesh.subMeshCount = GetComponent<MeshRenderer>().sharedMaterials.Length;

    }
    /// <summary>
    /// Vertices and UVs are uploaded on every call, but triangles only when something enabled or
    /// disabled them since the last upload. Submesh i gets the triangles of Datas[i].
    /// </summary>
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
            for (int i = 0; i < Datas.Length; i++)
            {
                mesh.SetTriangles(Datas[i].triangles, i);
            }
            trianglesNeedToBefilled = false;
        }
        mesh.RecalculateBounds();

        GetComponent<MeshFilter>().sharedMesh = mesh;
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
        // BatchSize is an int and HorizontalStep is a float, so this is float division; 100 / 0.7
        // = 142.86 rounds up to 143 and is then made even, giving 144.
        RealBatchSize = Mathf.CeilToInt(BatchSize / HorizontalStep);
        if (RealBatchSize % 2 == 1)
        {
            RealBatchSize++;
        }
        currentClampedIndex = new LoopingIndex(RealBatchSize);
        int triangleCount = 0;

        // Each entry gets the vertex offset of the entries before it, so its triangle indices
        // point at its own block within a row.
        for (int i = 0; i < Datas.Length; i++)
        {
            Datas[i].Clear(RealBatchSize, triangleCount);
            triangleCount += Datas[i].vertexCount;
        }

        vertexCountInARow = Datas.Sum(v => v.UVS.Length);
        // Sized to every vertex slot in the ring.
        currentTriangleIndex = new LoopingIndex(RealBatchSize * vertexCountInARow);

        colliderPoints = new Vector2[RealBatchSize];
        drawingHole = false;
        edgeDrawn = true;
        flippedTriangleIndexes = new List<int>();

        GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    /// <summary>
    /// Every entry hides its part of the strip for this slot, and the triangles are marked for
    /// upload at the next FillMesh.
    /// </summary>
    void DisableTriangles(LoopingIndex rowIndex)
    {
        for (int i = 0; i < Datas.Length; i++)
        {
            Datas[i].DisableTriangles(rowIndex);
        }
        trianglesNeedToBefilled = true;
    }

    void EnableTriangles(LoopingIndex rowIndex)
    {
        for (int i = 0; i < Datas.Length; i++)
        {
            Datas[i].EnableTriangles(currentTriangleIndex, rowIndex, vertexCountInARow);
        }
        trianglesNeedToBefilled = true;
    }


    /// <summary>
    /// Only the reset and the 100 default-height steps are timed; the upload runs afterwards,
    /// outside the measurement.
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

    /// <summary>
    /// Either way edgeDrawn is cleared and drawingHole is toggled.
    /// </summary>
    public void SwitchHole()
    {
        if (!drawingHole)
        {
            drawingHole = true;
            edgeDrawn = false;
        }
        else
        {
            drawingHole = false;
            edgeDrawn = false;
        }
    }
}
