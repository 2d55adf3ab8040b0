/*
 * Enumerations naming armor, helmet and glove kinds; GloveType includes a None value.
 */
using UnityEngine;
using RalroRo;

public enum Armors
{
    Standard,
    Heavy,
    Titan
}

public enum Helmets
{
    StandardHelmet,
    HeavyHelmet,
    TitanHelmet,
    AttackHelmet,
    CrowHelmet,
    FlyingHelmet,
    MagnetHelmet
}

public enum GloveType
{
    Standard,
    Iron,
    None
}
