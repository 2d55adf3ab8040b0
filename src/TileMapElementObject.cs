using UnityEngine;

/// <summary>
/// A map element and the object spawned for it (none until it is spawned).
/// </summary>
public class TileMapElementObject : TileMapPoolObject
{
	public TileMapElementObject()
	{
	}

	public TileMapElementObject(TileMapElement element, GameObject go) : base(element, go)
	{
	}

	public new TileMapElement Script
	{
		get { return (TileMapElement)base.Script; }
		set { base.Script = value; }
	}
}
