using UnityEngine;

/// <summary>
/// Who's spawning a character.
/// </summary>
public enum SpawnedBy
{
    /// <summary>
    /// None is 0, the default for an unset spawner.
    /// </summary>
    None,
    Gandalf,
    Dragon,
    GandalfFast,
    Fireball
}
