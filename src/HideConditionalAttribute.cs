using UnityEngine;

/// <summary>
/// Inspector hint: the field is shown only while the bool field or foldout called Name equals
/// Value.
/// </summary>
public class HideConditionalAttribute : PropertyAttribute
{
    public string Name;
    public bool Value;

    public HideConditionalAttribute()
    {
    }

    public HideConditionalAttribute(string name, bool value)
    {
        Name = name;
        Value = value;
    }
}
