using System;
using UnityEngine;

/// <summary>
/// One spline path an element moves along (SplineMovementController): the path nodes, relative to
/// the element until it is spawned, how the movement is timed and what it changes on the way.
/// </summary>
[Serializable]
public class MovementModifier : IClone<MovementModifier>
{
	public Vector3[] Path = new Vector3[0];

	/// <summary>
	/// How Value is read: the duration (Time), the speed along x (Speed), or unused (DynamicSpeed,
	/// which follows the object's own x).
	/// </summary>
	public SplineMovementType Type;
	public float Value = 1;

	public DirectionEnum Direction = DirectionEnum.XY;

	/// <summary>
	/// Waits until the object reaches the path's first x before it starts.
	/// </summary>
	public bool WaitForPosition;

	/// <summary>
	/// Puts the object on the path's first node when it is spawned.
	/// </summary>
	public bool RepositionOnLoad;

	public bool SetRotation;

	public bool SetScale;
	public Vector3 StartScale = Vector3.one;
	public Vector3 EndScale = Vector3.one;

	public bool DisableCollider;

	public MovementModifier Clone()
	{
		return Clone<MovementModifier>();
	}

	/// <summary>
	/// Copies every field; the path is a copy of its own, so moving it leaves this one as it is.
	/// </summary>
	public T Clone<T>() where T : MovementModifier, new()
	{
		var clone = new T();
		clone.Path = Path == null ? null : (Vector3[])Path.Clone();
		clone.Type = Type;
		clone.Value = Value;
		clone.Direction = Direction;
		clone.WaitForPosition = WaitForPosition;
		clone.RepositionOnLoad = RepositionOnLoad;
		clone.SetRotation = SetRotation;
		clone.SetScale = SetScale;
		clone.StartScale = StartScale;
		clone.EndScale = EndScale;
		clone.DisableCollider = DisableCollider;
		return clone;
	}
}
