using System;

/// <summary>
/// When a field is ignored by the json serializer.
/// </summary>
[Flags]
public enum JsonIgnoreWhen
{
    /// <summary>
    /// With [Flags], Serializing | Deserializing is 3 and ignores the field both ways; Never is 0.
    /// </summary>
    Never = 0,
    Serializing = 1,
    Deserializing = 2
}
