using System;

/// <summary>
/// Marks a method that the tile map editor offers as an event of the object; the description is the
/// name shown there.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class RegisterEventMethodAttribute : Attribute
{
    public readonly string Description;

    public RegisterEventMethodAttribute()
    {
    }

    public RegisterEventMethodAttribute(string description)
    {
        Description = description;
    }
}
