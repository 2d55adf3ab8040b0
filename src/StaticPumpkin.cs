/*
 * A pumpkin enemy that returns to the pool when it dies and leaves objectDie where it stood, but
 * only while its status is dormant.
 */
using UnityEngine;

public class StaticPumpkin : BaseEnemy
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
        TileMapPool.Despawn(cachedGameObject);
        // The death object needs both a prefab and a dormant status; otherwise the pumpkin just
        // disappears.
        if (objectDie != null && Status == StatusEnum.dormant)
        {
            TileMapPool.InstantiateElement(objectDie, cachedTransform.position);
        }
    }
}
