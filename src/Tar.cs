/*
 * Tar ground tile that kills an unprotected player on a collision and spawns a splash at the
 * contact point, both throttled to once per SplashRepeatTime. Splashes are deduplicated by the
 * colliding object's parent name until the tile becomes visible again, which clears the lookup;
 * colliders without a parent always splash. A fire loop plays while visible.
 */
using UnityEngine;

public class Tar : OnGroundTile2D
{
    public const float SplashRepeatTime = 0.5f;

    public GameObject SplashEffect;

    private float LastSplashTime;

    private readonly System.Collections.Generic.HashSet<string> Lookup = new System.Collections.Generic.HashSet<string>();

    public override void Precache()
    {
        base.Precache();

        // Preloads the splash so the pool has it before the first splash.
        TileMapPool.PreloadElement(SplashEffect);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        // E.g. after a splash at 3.0 s, collisions up to and including 3.5 s are ignored entirely,
        // kill check included.
        if (LastSplashTime + SplashRepeatTime < Time.time)
        {
            bool protectedplayer = IsPlayerProtected();

            if (!protectedplayer)
                KillThePlayer();

            if (SplashEffect)
            {
                if (col.transform.parent != null && !Lookup.Contains(col.transform.parent.name))
                {
                    Lookup.Add(col.transform.parent.name);

                    TileMapPool.InstantiateElement(SplashEffect, col.contacts[0].point, Vector3.zero);
                }
                else if (col.transform.parent == null)
                {
                    TileMapPool.InstantiateElement(SplashEffect, col.contacts[0].point, Vector3.zero);
                }
            }

            // The timestamp moves even when a duplicate parent suppressed the splash.
            LastSplashTime = Time.time;
        }
    }

    public override void PlayerDieAction()
    {
        Player.Die(new CauseOfDeath(RalroRoSingleton<Player>.Instance.cachedTransform.position.AddY(2f), PlayerDeathType, null) { PingObject = cachedGameObject });
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();

        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Fire_SFX_Fire_LP_01_wav.Play(cachedTransform);
        Lookup.Clear();
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();

        AudioManager.Assets_Sounds_SoundSFX_Enviroment_Fire_SFX_Fire_LP_01_wav.Stop(cachedTransform);
    }
}
