using System;
using UnityEngine;

/// <summary>
/// An entry of the tile map catalogue (TileMapCollection): the prefab of an element or ground, with
/// its type, the layer and depth it is drawn at and how it sits on the ground. Placed elements and
/// grounds (TileMapBaseElement) carry the same data.
/// </summary>
[Serializable]
public class TileMapObject : RalroRoBundleObject
{
	/// <summary>
	/// z distance between two neighbouring sort layers; a higher sort layer is drawn nearer.
	/// </summary>
	public const float SortLayerDepth = 0.1f;

	public ElemType Type;
	public TileMap.DrawLayer Layer;
	public string Name;
	public float Depth;
	public SortLayer SortLayer;
	public int SortLayerOrder;
	/// <summary>
	/// Range of the random scale the editor gives a placed copy; zero keeps the prefab's scale.
	/// </summary>
	public Vector2 RandomScale;
	public bool FollowGroundRotation;
	public bool FollowGroundPosition;
	public FieldTypes Field;
	/// <summary>
	/// The catalogue group of the object within its field.
	/// </summary>
	public int FieldCategory;

	/// <summary>
	/// z offset of a sort layer: Ground at 0, each later layer SortLayerDepth nearer the camera.
	/// </summary>
	public static float GetElementDepth(SortLayer sortLayer)
	{
		return -(int)sortLayer * SortLayerDepth;
	}
}
