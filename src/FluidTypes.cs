using RalroRo;

/// <summary>
/// Type of the fluid.
/// </summary>
public enum FluidTypes
{
    /// <summary>
    /// Water is 0, the default for an unset FluidTypes field.
    /// </summary>
    Water,
    Mud,
    Tar
}
