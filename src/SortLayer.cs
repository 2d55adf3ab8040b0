/*
 * Sorting layer names listed from Ground through Collectibles, ending with a trailing comma.
 */
using UnityEngine;

public enum SortLayer 
{
	Ground,
	CaveMask,
	Water,
	InWater,
	Player,
	Enemy,
	CloseMiddleTerrain,
	OnGround,
	Boss,
	Enviroment,
	Collectibles,
}
