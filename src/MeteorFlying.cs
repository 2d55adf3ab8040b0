/*
 * A falling meteor built on the MagicBroom dive. Reset re-enables the renderer, resets particles
 * and starts a looping incoming sound whose pitch drops 0.1 per second. Landing checks a 2.5-unit
 * circle for water and hands off to DestroyMeteor. That method shakes the camera, pops an
 * explosion, and either leaves an ember or moves to the bomb layer. The object is then hidden at
 * once or despawned after the destroy clip. HideFromScreen only stops the sound, so base death
 * handling does not despawn it.
 */
using System;
using System.Collections.Generic;
using RalroRo;
using UnityEngine;

public class MeteorFlying : MagicBroom
{
    private const string ExplosionPath = "Explosion";
    public float FallSpeed = 3f;
    public const float Radius = 2.5f;
    public GameObject EmberPrefab;

    private GameObject ember;

    public List<ParticleSystem> ParticleSystems;
    private AudioSourceComp incomingSound;
    public SkinnedMeshRenderer Renderer;

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);

        Renderer.enabled = true;
        AnimationController.DestroyEntry.Sample();

        for (int i = 0, iMax = ParticleSystems.Count; i < iMax; i++)
        {
            ParticleSystems[i].Clear();
            ParticleSystems[i].Stop();
        }

        incomingSound = AudioManager.Assets_Sounds_SoundSFX_Enemies_Meteor_SFX_Meteor_Flying_LP_wav.Play(cachedTransform);
    }

    public void Update()
    {
        incomingSound.pitch -= UnityEngine.Time.deltaTime * 0.1f;
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();

        for (int i = 0, iMax = ParticleSystems.Count; i < iMax; i++)
        {
            ParticleSystems[i].Play();
        }
    }

    /// <summary>
    /// This buffer is shared by all meteors and filled and read within one call. At most 20
    /// overlaps are seen.
    /// </summary>
    private static Collider2D[] Buffer = new Collider2D[20];
    public override void HitTheGround()
    {
        base.HitTheGround();
        bool waterHit = false;

        int cols = Physics2D.OverlapCircleNonAlloc(cachedTransform.position, Radius, Buffer);

        for (int i = 0; i < cols; i++)
        {
            // Layer 4 is Unity's built-in Water layer. Any overlapping collider on it counts as a
            // water landing.
            waterHit |= Buffer[i].gameObject.layer == 4;
        }

        DestroyMeteor(false, waterHit);
    }

    public void DestroyMeteor(bool hideImmediate, bool waterHit = false, bool needMeteorSmoke = true)
    {
        // Stops the dive, so a meteor destroyed in flight does not later call HitTheGround.
        StopCoroutine(FallEnumerator);
        MainCamera.Shake(1f, 0.2f, 0.5f);
        // The explosion's second flag is the inverse of the water hit.
        Explosion.Pop(cachedTransform.position, !waterHit);
        if (waterHit)
        {
            cachedGameObject.layer = Layers.BOMB_LAYER;
        }
        else
        {
            ember = TileMapPool.InstantiateElement(EmberPrefab, cachedTransform.position.AddX(-3f), Vector3.zero).Object;
            OnGroundTile2D comp = ember.GetComponent<OnGroundTile2D>();
            comp.Draw();
        }

        AnimationController.Destroy();

        // When no smoke is wanted, only the first particle system is stopped, and the others keep
        // playing.
        if (!needMeteorSmoke)
        {
            ParticleSystems[0].Stop();
        }

        if (hideImmediate)
        {
            Renderer.enabled = false;
        }
        else
        {
            // Despawn waits for the length of the "destroy" clip so the animation can finish
            // first.
            InvokeAction(() =>
            {
                TileMapPool.Despawn(cachedGameObject);
            }, GetComponent<Animation>()["destroy"].length);
        }
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        // A killed meteor is handled like a water hit, so no ember is left. It also hides
        // immediately and drops the smoke.
        DestroyMeteor(true, true, false);
    }

    public override void HideFromScreen()
    {
        incomingSound.Stop();
    }
}
