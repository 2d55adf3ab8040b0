using System;
using UnityEngine;

/// <summary>
/// A ground piece placed on the map (ground strip, platform, water, bridge ...): the nodes of its
/// path, its size, the points of its top edge and its generated meshes, which a copy gives the
/// spawned ground's GroundBase (see GroundBase.Clone).
/// </summary>
[Serializable]
public class TileMapGround : TileMapBaseElement
{
	/// <summary>
	/// The path nodes, relative to WorldPosition; the last one is where the ground ends.
	/// </summary>
	public Vector3[] Path = new Vector3[0];

	/// <summary>
	/// The width in the ground type's own units (node steps, columns or metres).
	/// </summary>
	public int Width = 1;

	public int Scale = 1;

	/// <summary>
	/// The points of the top edge (the collider line), relative to WorldPosition.
	/// </summary>
	public Vector2[] BasePoints = new Vector2[0];

	/// <summary>
	/// The vertices of the ground's first mesh, relative to WorldPosition: a top and a bottom
	/// vertex for each column, so vertex 0 is the top of the first column.
	/// </summary>
	public Vector3[] BaseVertices = new Vector3[0];

	/// <summary>
	/// Slope change below which the ground generators leave a column out; some grounds read it as
	/// their own delay.
	/// </summary>
	public float YTreshold;

	/// <summary>
	/// Height of the far end over the near end (bridges).
	/// </summary>
	public float EndHeight;

	public bool ColliderEnabled = true;

	/// <summary>
	/// The generated meshes, one per mesh filter of the ground.
	/// </summary>
	public GroundBase.SavedMesh[] SavedMeshes = new GroundBase.SavedMesh[0];

	/// <summary>
	/// A copy for a spawned ground. The arrays are shared: a ground's code gives itself new ones
	/// rather than writing into them.
	/// </summary>
	public TileMapGround Copy()
	{
		return (TileMapGround)MemberwiseClone();
	}
}
