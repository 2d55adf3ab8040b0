/*
 * Abstract MonoBehaviour that only holds layer-number constants; as consts, their values are
 * compiled into any code that reads them.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public abstract class BaseTileMap : MonoBehaviour
{
	public const int TRANSPARENTFX_LAYER = 0;
	public const int LAYER_ROPE2D = 0;
	public const int LAYER_DEATHTRIGGER = 0;
	public const int LAYER_GROUND = 0;
	public const int LAYER_PLATFORM = 0;
	public const int LAYER_WATER = 0;
	public const int LAYER_BOSS = 0;
	public const int LAYER_MIDDLE = 0;
}
