using UnityEngine;

/// <summary>
/// A map ground and the object spawned for it (none until it is spawned).
/// </summary>
public class TileMapGroundObject : TileMapPoolObject
{
	public TileMapGroundObject()
	{
	}

	public TileMapGroundObject(TileMapGround ground, TileMapPoolBehaviourBase ralroro, GameObject go) : base(ground, go)
	{
		RalroRo = ralroro;
	}

	public new TileMapGround Script
	{
		get { return (TileMapGround)base.Script; }
		set { base.Script = value; }
	}
}
