using UnityEngine;
using RalroRo;

/// <summary>
/// Enum for the Player's states
/// </summary>
public enum StatusEnum
{
    /// <summary>
    /// Normal is 0 and is the default state.
    /// </summary>
    Normal, GoldNugget, MagicBlast, AntiCoinMagnet, dormant = Normal
}
