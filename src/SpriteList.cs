using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprites set in the inspector, one per value of the enum the field is listed by (the field's
/// EnumList attribute), so an enum value cast to int is the index.
/// </summary>
[Serializable]
public class SpriteList
{
    public List<Sprite> List;

    public Sprite this[int index]
    {
        get { return List[index]; }
    }
}
