/*
 * Jumping enemy that returns itself to the pool when it dies or the player dies. It spawns its
 * objectDie prefab where it stood, and one copy of that prefab is preloaded during precaching.
 */
using UnityEngine;

public class FlourSack : MovingJumpingEnemy
{
    public GameObject objectDie;

    public override void Precache()
    {
        base.Precache();
        TileMapPool.PreloadElement(objectDie, 1);
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        Despawn();
    }

    public override void OnPlayerDie()
    {
        base.OnPlayerDie();
        Despawn();
    }

    public void Despawn()
    {
        TileMapPool.Despawn(gameObject);

        TileMapPool.InstantiateElement(objectDie, cachedTransform.position);
    }


    /// <summary>
    /// Empty override, so the base stop-movement logic is not run.
    /// </summary>
    public override void RalroRoForceStopMovement()
    {
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();
        // Each time it leaves view, one unit is consumed toward the flour-pass achievement
        // category.
        Achievements.Consume(AchievementCategoryType.Pass_Enemy_Fluor, 1);
    }
}
