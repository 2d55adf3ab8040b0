using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colours set in the inspector, one per value of the enum the field is listed by, so an enum
/// value cast to int is the index.
/// </summary>
[Serializable]
public class ColorList
{
    public List<Color> List;

    public Color this[int index]
    {
        get { return List[index]; }
    }
}
