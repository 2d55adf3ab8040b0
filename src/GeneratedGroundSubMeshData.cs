using System;

/// <summary>
/// One layer of a GeneratedEdge2D strip: each row holds one vertex per UVS entry, at Height times
/// its Tiling above the layer's base, and the layer keeps the triangles that join each row to the
/// next (one quad between neighbouring vertices of the layer). The triangle array covers a ring of
/// rows; a row's quads are disabled by pointing them all at vertex 0.
/// </summary>
[Serializable]
public class GeneratedGroundSubMeshData
{
	/// <summary>
	/// v of each vertex of a row, from the bottom of the layer up.
	/// </summary>
	public float[] UVS = new float[0];

	/// <summary>
	/// Where each vertex of a row sits, as a share of Height.
	/// </summary>
	public float[] Tiling = new float[0];

	public float Height = 1;

	[NonSerialized]
	public int[] triangles = new int[0];

	/// <summary>
	/// Index of the layer's first vertex within a row.
	/// </summary>
	[NonSerialized]
	public int vertexCount;

	[NonSerialized]
	private int firstVertexInRow;

	private int QuadsInRow
	{
		get { return UVS.Length > 1 ? UVS.Length - 1 : 0; }
	}

	/// <summary>
	/// Starts a new ring of rows: no triangle yet, and the layer's vertices of each row begin at
	/// firstVertex. vertexCount becomes the number of vertices the layer adds to a row.
	/// </summary>
	public void Clear(int rowCount, int firstVertex)
	{
		firstVertexInRow = firstVertex;
		vertexCount = UVS.Length;
		triangles = new int[rowCount * QuadsInRow * 6];
	}

	/// <summary>
	/// Turns off the quads between a row and the next one.
	/// </summary>
	public void DisableTriangles(LoopingIndex rowIndex)
	{
		int start = rowIndex * QuadsInRow * 6;
		for (int i = 0; i < QuadsInRow * 6; i++)
		{
			triangles[start + i] = 0;
		}
	}

	/// <summary>
	/// Joins a row to the next one: rows are vertexCountInARow vertices long and wrap around the ring
	/// that vertexIndex loops over.
	/// </summary>
	public void EnableTriangles(LoopingIndex vertexIndex, LoopingIndex rowIndex, int vertexCountInARow)
	{
		int start = rowIndex * QuadsInRow * 6;
		for (int q = 0; q < QuadsInRow; q++)
		{
			vertexIndex.Set(rowIndex * vertexCountInARow + firstVertexInRow + q);
			int t = start + q * 6;
			triangles[t] = vertexIndex + vertexCountInARow;
			triangles[t + 1] = vertexIndex + vertexCountInARow + 1;
			triangles[t + 2] = vertexIndex + 1;
			triangles[t + 3] = vertexIndex + vertexCountInARow;
			triangles[t + 4] = vertexIndex + 1;
			triangles[t + 5] = vertexIndex;
		}
	}
}
