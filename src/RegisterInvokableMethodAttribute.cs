using System;

/// <summary>
/// Marks a method that the tile map editor offers as an action an event can invoke on the object.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class RegisterInvokableMethodAttribute : Attribute
{
}
