using System.Collections.Generic;
using System;

/// <summary>
/// Class that holds serialzed data about a TileMap. 
/// It is used a middle man when saving a TileMap to the device and when loading a TileMap from the disk
/// </summary>
[Serializable]
[JsonDelete(Name = "Schemes")]
public class SerializableTileMap
{
	#region References

	/// <summary>
	/// Holds the same three lists as TileMap, so data written from one can be read back into the
	/// other.
	/// </summary>
	public List<TileMapElement> Elements = new List<TileMapElement>();
	public List<TileMapGround> Grounds = new List<TileMapGround>();
	public List<Phase> Phases = new List<Phase>();

	#endregion
}
