using System;
using UnityEngine;
using RalroRo;

/// <summary>
/// When a level should we should this cutscene?
/// </summary>
[Serializable]
public enum CutSceneDependencyLevelShowType
{
    /// <summary>
    /// Before the level is played (or after the cancel)
    /// </summary>
    BeforeLevel,
    /// <summary>
    /// After the level was successfully finished.
    /// </summary>
    AfterLevel
}
