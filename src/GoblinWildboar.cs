/*
 * Boar that carries a Rider. Its death kills the rider too, always counted as killed by the
 * player, and its reset resets the rider with the same element.
 */
using UnityEngine;

public class GoblinWildboar : MovingJumpingEnemy
{
    public GoblinRider Rider;
    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        Rider.OnDie(dropCoin, true, playPlayerAttackAnim);
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        Rider.RalroRoReset(element);
    }
}
