using UnityEngine;

/// <summary>
/// Surface effect of the ground.
/// </summary>
public enum GroundEffectType
{
    /// <summary>
    /// None is 0, so unset ground has no effect.
    /// </summary>
    None,
    Grass,
    Wood,
    Stone,
    Swamp
}
