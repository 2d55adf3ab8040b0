/*
 * Shared base for map activators. It holds a set of UUID strings to ignore, plus static camera and
 * player-position shortcuts.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MapActivatorBase
{
	#region Variables

	public HashSet<string> IgnoredObjectsUUID;

	#endregion

	#region Accessors

	public static Transform mainCamera { get { return Camera.main.transform; } }
	/// <summary>
	/// Returns Vector3.zero on every access.
	/// </summary>
	public static Vector3 playerPosition { get { return Vector3.zero; } }

	#endregion
}
