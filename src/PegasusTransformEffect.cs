/*
 * Plays every child particle system of the singleton at once through the static Play call.
 */
using System.Collections.Generic;
using UnityEngine;

public class PegasusTransformEffect : RalroRoSingleton<PegasusTransformEffect> 
{
    List<ParticleSystem> particleSystems;

    protected List<ParticleSystem> ParticleSystems
    {
        get
        {
            // The list is filled on first use and then kept, so particle systems added as children
            // later are not picked up.
            if (particleSystems == null)
            {
                particleSystems = new List<ParticleSystem>();
                var systems = GetComponentsInChildren<ParticleSystem>();
                foreach (var particleSystem in systems)
                {
                    particleSystems.Add(particleSystem);
                }
            }

            return particleSystems;
        }
    }

    public static void Play()
    {
        foreach (var particleSystem in Instance.ParticleSystems)
        {
            particleSystem.Play();
        }
    }
}
