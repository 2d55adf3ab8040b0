/*
 * Pooled explosion effect. Precache fills the pool, and Pop spawns one at the given point with z
 * set to -0.2, optionally stops its smoke, and plays an explosion sound attached to it.
 */
using RalroRo.Helpers;
using UnityEngine;

public class Explosion : ParticleSystemTMPBehaviour
{
    public ParticleSystem SmokePS;
    public ParticleSystem ExplosionPS;
    
    public static void Precache(int count)
    {
        TileMapPool.PreloadElement(TileMapPool.GetGameObject("Explosion"), count);
    }
    
    public static GameObject Pop(Vector3 position, bool needSmoke = true, bool ZSort = true)
    {
        var explosion = TileMapPool.InstantiateElement("Explosion", position.SetZ(-0.2f)).Object;
        if (!needSmoke)
        {
            var exp = explosion.GetComponent<Explosion>();
            // Clear removes smoke already emitted, and Stop prevents new smoke.
            exp.SmokePS.Clear();
            exp.SmokePS.Stop();
        }
        AudioManager.Assets_Sounds_SoundSFX_Enviroment_HangingBarrel_SFX_Barrel_Explosion_wav.Play(explosion.transform);

        return explosion;
    }
}
