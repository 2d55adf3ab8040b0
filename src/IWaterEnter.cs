using System;
using UnityEngine;
using RalroRo;

/// <summary>
/// Flags for different types of equipment
/// </summary>
public enum WarningFlags
{
    /// <summary>
    /// None Equipped
    /// </summary>
    None,
    /// <summary>
    /// Red Gauntlets Equipped
    /// </summary>
    RedGlove,
    /// <summary>
    /// Iron Gauntlets Equipped
    /// </summary>
    IronGlove,
    /// <summary>
    /// Shield Equipped
    /// </summary>
    Shield,
    /// <summary>
    /// Has a potion type effect
    /// </summary>
    Posion,
    /// <summary>
    /// Has a Fire effect
    /// </summary>
    Fire,
    /// <summary>
    /// Coming in contact with friendly NPC
    /// </summary>
    Friendly,
    /// <summary>
    /// Trampoline equipped
    /// </summary>
    Trampoline,
    /// <summary>
    /// explosion from magic blast
    /// </summary>
    Explosion
}

/// <summary>
/// Called when an object enters the water.
/// </summary>
public interface IWaterEnter
{
    /// <summary>
    /// Default parameter values are taken from the type the call is made through, so calls through
    /// this interface get yOffset 0 and floating true.
    /// </summary>
    void OnWaterEnter(Collider2D col, WaterBase water, int splashPosition, float yOffset = 0, bool floating = true);
}
