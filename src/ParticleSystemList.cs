using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Particle systems set in the inspector; where the field is listed by an enum, an enum value cast
/// to int is the index. Entries may be empty.
/// </summary>
[Serializable]
public class ParticleSystemList
{
    public List<ParticleSystem> List;

    public ParticleSystem this[int index]
    {
        get { return List[index]; }
    }

    /// <summary>
    /// 0 while no list is set.
    /// </summary>
    public int Count
    {
        get { return List == null ? 0 : List.Count; }
    }
}
