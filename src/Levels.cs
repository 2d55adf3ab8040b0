using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of the game's levels: one section per field, in the order of FieldTypes, each with its
/// levels in order.
/// </summary>
[Serializable]
public class Levels : ScriptableObject
{
	public List<Section> Sections = new List<Section>();

	private static Levels instance;

	public static Levels Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ScriptableObjectHelper.CreateOrLoadInstance<Levels>();
			}
			return instance;
		}
	}
}
