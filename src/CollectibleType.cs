/*
 * Enumerates collectible kinds: Chest, Bugaboo and three special collectible values.
 */
using UnityEngine;
using RalroRo;

public enum CollectibleType { Chest, Bugaboo, Special1, Special2, Special3 };
