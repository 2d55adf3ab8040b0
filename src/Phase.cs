using UnityEngine;
using System;

/// <summary>
/// A serializable phase class that holds a start point, an end point and a group index
/// It uses this data to activate levels that fit between the characters view, in or out of the scene
/// </summary>
[Serializable]
public class Phase
{
	#region References

	public Vector3 StartPoint;
	public Vector3 EndPoint;

	public int GroupIndex;
	public int NextPhaseIndex;
	public bool Repeatable;		
	public bool MergeGround;

	#endregion
	
#region Accessors

	/// <summary>
	/// Vector from start to end point, for example start (10,0,0) and end (60,0,0) give (50,0,0).
	/// </summary>
	public Vector3 Distance
	{
		get { return EndPoint - StartPoint; }
	}
#endregion
}
