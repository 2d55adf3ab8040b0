using System;
using UnityEngine;

/// <summary>
/// Settings of an element's PingPong movement: it swings between From and To (relative to where it
/// is spawned) along the axes that are on, at Speed.
/// </summary>
[Serializable]
public class PingPong
{
	public Vector3 From = -Vector3.right * 2;
	public Vector3 To = Vector3.right * 2;
	public float Speed = 1f;
	public bool Horizontal = true;
	public bool Vertical;
}
