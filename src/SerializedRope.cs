using System;
using UnityEngine;

/// <summary>
/// A rope an element hangs from: where the rope is fixed (Root) and where it holds the element
/// (Anchor), both relative to the element.
/// </summary>
[Serializable]
public class SerializedRope
{
	public Vector3 Root;
	public Vector3 Anchor;
}
