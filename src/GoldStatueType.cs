using UnityEngine;

/// <summary>
/// Type of the gold statue.
/// </summary>
internal enum GoldStatueType
{
    /// <summary>
    /// Pig is 0, and declaration order sets each statue's integer.
    /// </summary>
    Pig,
    Flying,
    Rock,
    Rock2,
    Knight,
    Puppet
}
