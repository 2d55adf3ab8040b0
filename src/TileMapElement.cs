using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An element placed on the map (enemy, coin, checkpoint, trap ...): where it stands and the
/// settings of its own kind that the spawned object reads when it is reset.
/// </summary>
[Serializable]
public class TileMapElement : TileMapBaseElement
{
	/// <summary>
	/// How far above the ground the element is placed when it follows the ground's position.
	/// </summary>
	public float DistanceFromGound;

	/// <summary>
	/// For an element of type InWater: the water ground it floats on and the index of the water's
	/// surface vertex under it.
	/// </summary>
	public string WaterUUID;
	public int WaterIndex;

	/// <summary>
	/// Settings of the PingPong special movement.
	/// </summary>
	public PingPong PingPong = new PingPong();

	/// <summary>
	/// Settings of the Sweep special movement.
	/// </summary>
	public float SweepRadius;
	public float SweepSpeed;

	/// <summary>
	/// Ropes the element hangs from.
	/// </summary>
	public List<SerializedRope> Ropes;

	/// <summary>
	/// For pickups: pairs of (item ID, count), one pair is chosen when the pickup is collected.
	/// </summary>
	public int[] Pickups = new int[0];
}
