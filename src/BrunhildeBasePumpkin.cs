/*
 * Shared behaviour for thrown pumpkins. They launch with horizontal speed, stop on their first
 * collision and join the enemy layer, and a three-second timer started on reset despawns them. A
 * despawn at or ahead of a point just behind the player leaves a splat and shakes the camera.
 * Player death or freeing stops the timer.
 */
using RalroRo;
using UnityEngine;

public class BrunhildeBasePumpkin : BaseEnemy
{
    /// <summary>
    /// How far behind the player a despawn still produces the splat and shake.
    /// </summary>
    public const float PlayerCheck = 12;

    public GameObject PumpkinBlood;

    public TweenRunner<ActionTween> DespawnRunner;

    void OnCollisionEnter2D(Collision2D col)
    {
        cachedRigidbody2D.velocity = Vector2.zero;
        // Moves the pumpkin to the enemies' layer after impact; reset restores the cached layer.
        cachedGameObject.layer = Layers.ENEMY_LAYER;
        AudioManager.Assets_Sounds_SoundSFX_Impact_Plants_SFX_Impact_Plants_NoDestruct_01_wav.Play();
    }

    public override void OnPlayerDie()
    {
        base.OnPlayerDie();
        OnFree();
        Despawn();
    }

    public override void OnFree()
    {
        base.OnFree();
        if (DespawnRunner != null)
        {
            DespawnRunner.Stop();
        }
        AnimationController.Destroy();
    }

    public void Setup(int i, bool randomDrag)
    {
        // Integer Range excludes its maximum, so speed is 30–34 plus the index times 5–9; for
        // example, index 2 gives 40 to 52.
        cachedRigidbody2D.velocity = new Vector2(Random.Range(30, 35) + i*Random.Range(5, 10), 0);
        if (randomDrag)
        {
            cachedRigidbody2D.gravityScale = Random.Range(0.5f, 1);
        }
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        enabled = true;
        cachedGameObject.layer = cachedLayer;
        // Arms the despawn timer again on each reuse from the pool.
        ActionTween.Start(this, ref DespawnRunner, 3, Despawn);
    }

    public void Despawn()
    {
		TileMapPool.Despawn(cachedGameObject);
        // For example, with the player at x 100, pumpkins to the right of 88 splat.
        if (cachedTransform.position.x > Player.Instance.cachedTransform.position.x - PlayerCheck)
        {
            TileMapPool.InstantiateElement(PumpkinBlood, transform.position, null);
            MainCamera.Shake(1, 0.2f, 0.5f, 0.1f);
        }
    }

    public override void OnDie(bool dropCoin = true, bool killedByPlayer = false, bool playPlayerAttackAnim = true)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        Despawn();
    }
}
