using System;
using UnityEngine;

/// <summary>
/// The spawners that bring hidden map elements in (SpawnedBy): one prefab per SpawnedBy value, in
/// the enum's order (None has none). The prefab carries a Spawning component.
/// </summary>
[Serializable]
public class SpawnedBySettings : ScriptableObject
{
	public GameObject[] SpawnedByObjects = new GameObject[0];

	private static SpawnedBySettings instance;

	public static SpawnedBySettings Instance
	{
		get
		{
			if (instance == null)
			{
				Init();
			}
			return instance;
		}
	}

	/// <summary>
	/// Loads the settings (again), so a map starts with them in memory.
	/// </summary>
	public static void Init()
	{
		instance = ScriptableObjectHelper.CreateOrLoadInstance<SpawnedBySettings>();
	}
}
