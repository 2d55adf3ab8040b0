using UnityEngine;
using RalroRo;

/// <summary>
/// Configuration setting for audio targetting 2D or 3D. 
/// </summary>
public enum AudioPan
{
    /// <summary>
    /// Auto is 0, so an unset field falls back to it.
    /// </summary>
    Auto,
    Force2D,
    Force3D,
}
