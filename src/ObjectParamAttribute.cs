using System;

/// <summary>
/// Build post-process: the value written for a string resource entry; Value is the text itself or,
/// with Location, the name of the member of that settings object that holds it.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ObjectParamAttribute : Attribute
{
    public string Location;
    public string Value;
}
