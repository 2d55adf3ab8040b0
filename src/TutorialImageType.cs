using System;
using UnityEngine;
using RalroRo;

/// <summary>
/// Type of the tutorial image.
/// </summary>
public enum TutorialImageType
{
    /// <summary>
    /// FullScreen Image
    /// </summary>
    FullScreen,

    /// <summary>
    /// Icon type
    /// </summary>
    Icon
}
