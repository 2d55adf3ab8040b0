using System;
using UnityEngine;
using RalroRo;

/// <summary>
/// The Classifications of the special movements
/// </summary>
public enum SpecialMovementEnum
{
    /// <summary>
    /// None is 0, so an unset movement is None.
    /// </summary>
    None,
    PingPong,
    Sweep,
    ConstantLine,
    FollowWater,
    Reposition,
    Spline
}


/// <summary>
/// Spline Type
/// </summary>
public enum SplineMovementType
{
    /// <summary>
    /// Time is 0, the default spline type.
    /// </summary>
    Time,
    Speed,
    DynamicSpeed
}
