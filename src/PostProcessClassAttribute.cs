using System;

/// <summary>
/// Ties a class that carries build post-process data (manifest entries, project properties) to a
/// settings switch: the post-process applies it when the member MemberName of Type's static
/// InstanceName is on, and with ForceClear removes its entries from the project when it is off.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PostProcessClassAttribute : Attribute
{
    public Type Type;
    public string InstanceName;
    public string MemberName;
    public bool ForceClear;
}
