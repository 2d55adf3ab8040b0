using System;

/// <summary>
/// Marks a class whose Clone methods the editor's code generator writes from its fields.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class GenerateCloneMethodAttribute : Attribute
{
}
