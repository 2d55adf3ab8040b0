using System.Collections.Generic;
using UnityEngine;

using System;

/// <summary>
/// TileMapBaseElement
/// A class that describes a Tile.
/// It holds 3D information of the Tile spot in the scene.
/// </summary>
[Serializable]
public class TileMapBaseElement : TileMapObject, IClone<TileMapBaseElement>
{
	#region References

	public List<TileMapEvent> TMEvents;
	public bool IsLinked { get; set; }

	/// <summary>
	/// unique id for this element, used for storing this on a serializable format
	/// </summary>
	public string UUID;
	public Vector3 WorldPosition;
	public Quaternion WorldRotation;
	public Vector3 WorldScale;

	/// <summary>
	/// Path in the ResourcesHelper.cs for instantiating the prefab used for this ground
	/// </summary>
	public string PrefabPath;


	public bool ActivatesNextPhase = false;

	public SpawnedBy SpawnedBySomething;

	public int PreloadCount;

	public SpecialMovementEnum SpecialMovement;

	public List<MovementModifier> MovementModifiers;

	public Vector3 RepositionTarget;
	public float RepositionDuration;


	public int CustomInt;
	public float CustomFloat;
	public string CustomString;
	public Vector3 CustomVector3;

	#endregion

	#region Methods
	public TileMapBaseElement Clone()
	{
		return this.Clone<TileMapBaseElement>();
	}

	/// <summary>
	/// Copies every field by value except TMEvents and MovementModifiers, which are cloned; a new
	/// field must be added here or the clone loses it.
	/// </summary>
	public T Clone<T>() where T : TileMapBaseElement, new()
	{
		T sample = new T();

		sample.WorldPosition = WorldPosition;
		sample.WorldRotation = WorldRotation;
		sample.WorldScale = WorldScale;
		sample.TMEvents = TMEvents.CloneSafe();
		sample.UUID = UUID;
		sample.PrefabPath = PrefabPath;
		sample.ActivatesNextPhase = ActivatesNextPhase;
		sample.SpawnedBySomething = SpawnedBySomething;
		sample.PreloadCount = PreloadCount;
		sample.SpecialMovement = SpecialMovement;
		sample.MovementModifiers = MovementModifiers.CloneSafe();
		sample.RepositionTarget = RepositionTarget;
		sample.RepositionDuration = RepositionDuration;
		sample.CustomInt = CustomInt;
		sample.CustomFloat = CustomFloat;
		sample.CustomString = CustomString;
		sample.CustomVector3 = CustomVector3;

		sample.Type = Type;
		sample.Layer = Layer;
		sample.Name = Name;
		sample.Depth = Depth;
		sample.SortLayer = SortLayer;
		sample.SortLayerOrder = SortLayerOrder;
		sample.RandomScale = RandomScale;
		sample.FollowGroundRotation = FollowGroundRotation;
		sample.FollowGroundPosition = FollowGroundPosition;
		sample.Field = Field;
		sample.FieldCategory = FieldCategory;
		sample.GUID = GUID;
		sample.BundleID = BundleID;

		return sample;
	}
	#endregion
}
