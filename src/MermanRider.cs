using RalroRo;
using UnityEngine;

public class MermanRider : MovingJumpingEnemy
{
    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        AnimationController.Idle();
    }
}
