/*
 * Keeps a static reference to the last MapCreator woken; its drawing, sorting and removal methods
 * do nothing.
 */
using UnityEngine;
using RalroRo.Extensions;

public class MapCreator : MonoBehaviour
{
	public static MapCreator instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
	}

	void Update()
	{

	}

	public static void DrawElement(GameObject a, TileMapElement tme)
	{
	}

	public static void SortDrawingOrder()
	{
	}

	public static void RemoveElement(Transform t)
	{
	}
}
