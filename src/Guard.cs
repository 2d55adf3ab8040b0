/*
 * Enemy that is made penetrable and then dies when the player's hitbox touches it.
 */
using UnityEngine;
using RalroRo.Extensions;

public class Guard : MovingEnemy
{
    public override void OnPlayerHitBoxCollision(bool playAnimation = true)
    {
        MakeObjectPenetrable();
        Die(true, true, true);
    }
}
