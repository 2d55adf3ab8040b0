using System;
using UnityEngine;

/// <summary>
/// Inspector hint: the int field holds an ID4 category, picked from the members of BaseType.
/// </summary>
public class ID4Attribute : PropertyAttribute
{
    public Type BaseType;
}
