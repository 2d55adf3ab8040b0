using System;

/// <summary>
/// Build post-process: in the file FileName, replace the text Searched with the value of the member
/// MemberName of Type's static InstanceName.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class PostProcessFileModificationAttribute : Attribute
{
    public string FileName;
    public string Searched;
    public Type Type;
    public string InstanceName;
    public string MemberName;
}
