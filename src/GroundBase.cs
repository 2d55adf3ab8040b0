using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every ground piece (ground strips, platforms, water, bridges ...). It holds the ground's
/// data, a copy of its TileMapGround (Clone): the path nodes, the width and scale, the points of the top edge,
/// and the meshes generated when the ground was drawn, which Activate puts back on the mesh filters
/// so no ground has to be generated while a level is played.
/// </summary>
public class GroundBase : TileMapPoolBehaviourBase
{
	/// <summary>
	/// A generated mesh kept as plain data: its vertices, uvs, colours and the triangles of each
	/// sub-mesh.
	/// </summary>
	[Serializable]
	public class SavedMesh
	{
		public Vector3[] Vertices = new Vector3[0];
		public Vector2[] UV = new Vector2[0];
		public Color[] Colors = new Color[0];
		public SavedSubMesh[] SubMeshes = new SavedSubMesh[0];
	}

	[Serializable]
	public class SavedSubMesh
	{
		public int[] Triangles = new int[0];
	}

	/// <summary>
	/// The ground's data from the map (see TileMapGround), which Clone gives it; the members below
	/// read and write it.
	/// </summary>
	public TileMapGround Ground = new TileMapGround();

	public Vector3[] PathNodes { get { return Ground.Path; } set { Ground.Path = value; } }
	public int Width { get { return Ground.Width; } set { Ground.Width = value; } }
	public int Scale { get { return Ground.Scale; } set { Ground.Scale = value; } }
	public Vector2[] BasePoints { get { return Ground.BasePoints; } set { Ground.BasePoints = value; } }
	public Vector3[] BaseVertices { get { return Ground.BaseVertices; } set { Ground.BaseVertices = value; } }
	public float YTreshold { get { return Ground.YTreshold; } set { Ground.YTreshold = value; } }
	public float EndHeight { get { return Ground.EndHeight; } set { Ground.EndHeight = value; } }
	public bool ColliderEnabled { get { return Ground.ColliderEnabled; } set { Ground.ColliderEnabled = value; } }
	public SavedMesh[] SavedMeshes { get { return Ground.SavedMeshes; } set { Ground.SavedMeshes = value; } }

	/// <summary>
	/// A ground goes once its end, not its start, is 25 units behind the player.
	/// </summary>
	protected override bool isEligibleToDespawn
	{
		get
		{
			float end = BasePoints.Length > 0 ? BasePoints[BasePoints.Length - 1].x : 0;
			return VisibilityThreshold > cachedTransform.position.x + cachedTransform.position.z + end;
		}
	}

	/// <summary>
	/// Gives the spawned component a copy of the ground's data, before Activate.
	/// </summary>
	public static void Clone(TileMapGround ground, GroundBase groundBase)
	{
		groundBase.Ground = ground.Copy();
	}

	/// <summary>
	/// Makes the spawned ground ready: its saved meshes go on its mesh filters and its collider runs
	/// along the top edge.
	/// </summary>
	public virtual void Activate()
	{
		Mesh[] meshes = CreateMeshesFromBase();
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>(true);
		for (int i = 0; i < filters.Length && i < meshes.Length; i++)
		{
			filters[i].sharedMesh = meshes[i];
		}
		GenerateCollider(BasePoints);
	}

	/// <summary>
	/// Draws the ground from its path nodes (in the editor); here the top edge follows the nodes.
	/// Ground types that build meshes draw them in their own override.
	/// </summary>
	public virtual void DrawCall(bool updatemap)
	{
		var points = new Vector2[PathNodes.Length];
		for (int i = 0; i < PathNodes.Length; i++)
		{
			points[i] = PathNodes[i];
		}
		BasePoints = points;
		GenerateCollider(BasePoints);
	}

	/// <summary>
	/// Distance between two neighbouring points of the ground.
	/// </summary>
	public virtual float PointDistance()
	{
		return Scale;
	}

	/// <summary>
	/// x of the ground's middle, relative to its position.
	/// </summary>
	public virtual float MiddlePoint()
	{
		if (BasePoints.Length == 0)
		{
			return 0;
		}
		return (BasePoints[0].x + BasePoints[BasePoints.Length - 1].x) / 2;
	}

	/// <summary>
	/// World position of the ground's first top point.
	/// </summary>
	public virtual Vector3 StartPoint(TileMapGround ground)
	{
		return BasePoints.Length == 0 ? ground.WorldPosition : ground.WorldPosition + (Vector3)BasePoints[0];
	}

	/// <summary>
	/// World position of the ground's last top point.
	/// </summary>
	public virtual Vector3 EndPoint(TileMapGround ground)
	{
		return BasePoints.Length == 0 ? ground.WorldPosition : ground.WorldPosition + (Vector3)BasePoints[BasePoints.Length - 1];
	}

	/// <summary>
	/// Keeps count path nodes: nodes beyond it are dropped, new ones start at zero.
	/// </summary>
	public void SetNodeCount(int count)
	{
		var nodes = new Vector3[count];
		Array.Copy(PathNodes, nodes, Math.Min(count, PathNodes.Length));
		PathNodes = nodes;
	}

	/// <summary>
	/// Puts the collider along the points (local), or turns it off when the ground has none.
	/// </summary>
	protected virtual void GenerateCollider(Vector2[] basePoints)
	{
		var edge = GetComponent<EdgeCollider2D>();
		if (edge == null)
		{
			return;
		}
		edge.enabled = ColliderEnabled;
		if (ColliderEnabled && basePoints != null && basePoints.Length > 1)
		{
			edge.points = basePoints;
		}
	}

	/// <summary>
	/// Keeps the generated meshes as data; the first one's vertices are the ground's BaseVertices.
	/// </summary>
	public void SaveMeshData(Mesh[] meshes)
	{
		var saved = new SavedMesh[meshes.Length];
		for (int i = 0; i < meshes.Length; i++)
		{
			Mesh mesh = meshes[i];
			var subMeshes = new SavedSubMesh[mesh.subMeshCount];
			for (int j = 0; j < subMeshes.Length; j++)
			{
				subMeshes[j] = new SavedSubMesh { Triangles = mesh.GetTriangles(j) };
			}
			saved[i] = new SavedMesh { Vertices = mesh.vertices, UV = mesh.uv, Colors = mesh.colors, SubMeshes = subMeshes };
		}
		SavedMeshes = saved;
		BaseVertices = saved.Length > 0 ? saved[0].Vertices : new Vector3[0];
	}

	/// <summary>
	/// New meshes built from the saved data, one per saved mesh and at least one per mesh filter
	/// (empty where nothing was saved).
	/// </summary>
	public Mesh[] CreateMeshesFromBase()
	{
		int count = Math.Max(SavedMeshes.Length, GetComponentsInChildren<MeshFilter>(true).Length);
		var meshes = new Mesh[count];
		for (int i = 0; i < count; i++)
		{
			var mesh = new Mesh();
			if (i < SavedMeshes.Length)
			{
				SavedMesh saved = SavedMeshes[i];
				mesh.vertices = saved.Vertices;
				mesh.uv = saved.UV;
				mesh.colors = saved.Colors;
				mesh.subMeshCount = Math.Max(1, saved.SubMeshes.Length);
				for (int j = 0; j < saved.SubMeshes.Length; j++)
				{
					mesh.SetTriangles(saved.SubMeshes[j].Triangles, j);
				}
				mesh.RecalculateBounds();
			}
			meshes[i] = mesh;
		}
		return meshes;
	}
}
