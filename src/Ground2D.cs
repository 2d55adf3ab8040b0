using UnityEngine;

/// <summary>
/// The plain ground strip: its top edge runs through the path nodes, its body reaches Height below
/// them, and its collider lies along the top edge.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer), typeof(EdgeCollider2D))]
public class Ground2D : GroundBase
{
	public float Height = 10;

	/// <summary>
	/// u advanced per unit of x along the strip.
	/// </summary>
	public float UVScale = 0.1f;

	/// <summary>
	/// Builds the strip's mesh from the path nodes (two vertices per node: the top and the one Height
	/// below, two triangles per step), keeps it, and lays the collider along the top.
	/// </summary>
	public override void DrawCall(bool updatemap)
	{
		int count = PathNodes.Length;
		var vertices = new Vector3[count * 2];
		var uv = new Vector2[count * 2];
		var points = new Vector2[count];
		for (int i = 0; i < count; i++)
		{
			Vector3 node = PathNodes[i];
			vertices[2 * i] = node;
			vertices[2 * i + 1] = new Vector3(node.x, node.y - Height * Scale, node.z);
			uv[2 * i] = new Vector2((node.x - PathNodes[0].x) * UVScale, 1);
			uv[2 * i + 1] = new Vector2((node.x - PathNodes[0].x) * UVScale, 0);
			points[i] = node;
		}
		var triangles = new int[count > 1 ? (count - 1) * 6 : 0];
		for (int i = 0; i + 1 < count; i++)
		{
			int t = i * 6;
			int v = i * 2;
			triangles[t] = v;
			triangles[t + 1] = v + 2;
			triangles[t + 2] = v + 1;
			triangles[t + 3] = v + 2;
			triangles[t + 4] = v + 3;
			triangles[t + 5] = v + 1;
		}
		var mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().sharedMesh = mesh;
		SaveMeshData(new Mesh[] { mesh });

		BasePoints = points;
		GenerateCollider(BasePoints);

		if (updatemap)
		{
			Transform parent = cachedTransform.parent;
			TileMap map = parent != null ? parent.GetComponent<TileMap>() : null;
			if (map != null)
			{
				map.Recalculate();
			}
		}
	}
}
