/*
 * Platform obstacle that ignores magic blasts and disables its collider on death. The collider is
 * re-enabled at each reset so a reused instance starts solid.
 */
using UnityEngine;

public class ForestBriar : PlatformObject
{
    public override bool CanReceiveMagicBlast
    {
        get
        {
            return false;
        }
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        GetComponent<Collider2D>().enabled = false;
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        GetComponent<Collider2D>().enabled = true;
    }
}
