using UnityEngine;

/// <summary>
/// Inspector hint: the tooltip shown on the field's label.
/// </summary>
public class LabelAttribute : PropertyAttribute
{
    public string Tooltip;
}
