using UnityEngine;
using RalroRo;

/// <summary>
/// Type of the field.
/// </summary>
public enum FieldTypes
{
    /// <summary>
    /// Kingdom is 0, and declaration order sets each field type's integer.
    /// </summary>
    Kingdom,
    Forest,
    Village,
    Swamp,
    Wasteland,
    DwarvenMines
}
