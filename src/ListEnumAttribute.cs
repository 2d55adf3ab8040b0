using System;
using UnityEngine;

/// <summary>
/// Inspector hint: the list's entries are labelled with the members of the enum, by index.
/// </summary>
public class ListEnumAttribute : PropertyAttribute
{
    public readonly Type EnumType;

    public ListEnumAttribute(Type enumType)
    {
        EnumType = enumType;
    }
}
