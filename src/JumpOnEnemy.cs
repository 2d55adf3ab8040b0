/*
 * An enemy the player bounces off. A leg collision plays the jump-on animation, launches the
 * player using the velocity multipliers, awards an achievement and marks it jumped on. With Once
 * set, later landings are ignored. Earthquakes and ordinary hits never affect it.
 */
using RalroRo;
using UnityEngine;

public class JumpOnEnemy : BaseEnemy
{
    public float JumpVelocityXMultiplier = 1f;
    public float JumpVelocityYMultiplier = 1f;

    public bool Once = true;

    public override bool CanHitByEarthQuake(Collider2D col)
    {
        return false;
    }

    public override void OnPlayerLegCollision(bool playAnimation = true)
    {
        if (Once && jumpedOn)
        {
            return;
        }

        AnimationController.JumpOn();

        RalroRoSingleton<Player>.Instance.Jump(JumpVelocityXMultiplier, JumpVelocityYMultiplier, true);
        AchieveAchievement();
        jumpedOn = true;
    }

    public override bool OnHit()
    {
        return false;
    }
}
