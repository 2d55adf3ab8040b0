/*
 * A flying enemy that swaps itself for a pooled death object when killed. When it kills the
 * player, it carries them away: the player's head is fixed to PlayerHeadPosition, its collider is
 * switched off, the idle animation runs at PlayerDragAnimSpeed and it flies along
 * PlayerDragDirection. The idle speed read at reset is restored when the raven is freed.
 */
using UnityEngine;

public class Raven : FlyingEnemy
{
    #region Public Variables

    public GameObject DieObject;
    public Transform PlayerHeadPosition;
    public float PlayerDragAnimSpeed;

    #endregion Public Variables

    #region Private Variables

    float baseAnimSpeed;

    #endregion Private Variables

    #region Public Properties

    public Vector2 PlayerDragDirection;

    #endregion Public Properties

    #region Public Functions

    public override void Precache()
    {
        base.Precache();
        TileMapPool.PreloadElement(DieObject, 1);
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        // The death object is placed at the position read right after the despawn call.
        TileMapPool.Despawn(cachedGameObject);
        TileMapPool.InstantiateElement(DieObject, cachedTransform.position);
    }

    public override void OnPlayerDie()
    {
        AnimationController.IdleEntry.SetSpeed(PlayerDragAnimSpeed);
        Player.DieWithStuckHead(new CauseOfDeath() { PingObject = cachedGameObject }, PlayerHeadPosition);
        // The collider stays off while the raven drags the player; RalroRoReset switches it back
        // on.
        GetComponent<Collider2D>().enabled = false;
        MovementController.SetSpeed(PlayerDragDirection);
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        GetComponent<Collider2D>().enabled = true;
        // The idle speed is captured at each reset, so OnFree can undo the drag speed set in
        // OnPlayerDie.
        baseAnimSpeed = AnimationController.IdleEntry.GetSpeed();
    }

    public override void OnFree()
    {
        base.OnFree();
        AnimationController.IdleEntry.SetSpeed(baseAnimSpeed);
    }

    #endregion Public Functions
}
