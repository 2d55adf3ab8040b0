using System;
using UnityEngine;

/// <summary>
/// Inspector hint: the array or list is drawn with one entry per member of the enum, each labelled
/// with the member's name.
/// </summary>
public class EnumListAttribute : PropertyAttribute
{
    public readonly Type EnumType;

    public EnumListAttribute(Type enumType)
    {
        EnumType = enumType;
    }
}
