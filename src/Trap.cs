/*
 * A switchable trap whose kill trigger is enabled only while its state is on. If the player's body
 * enters while it is on, a penetrable trap does nothing, a protected player flips it, and any
 * other player dies; every other entry consumes the trap's achievement. Before its first flip,
 * OnDie either flips it or passes to the base. The trap cannot be killed, penetrated or hit by
 * earthquakes.
 */
using UnityEngine;

public class Trap : SwitchableObject
{
    public Collider2D KillTrigger;
    public bool CanHitByMagicBlast = true;

    public override bool CanReceiveMagicBlast
    {
        get
        {
            return CanHitByMagicBlast;
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D col)
    {
        if (state && col.attachedRigidbody == Player.Instance.GetComponent<Rigidbody2D>())
        {
            if (IsObjectPenetrable()) return;

            if (IsPlayerProtected())
            {
                SwitchState();
            }
            else
            {
                KillThePlayer();
            }
        }
		else
		{
			Achievements.Consume(AchievementType);
		}
    }

    public override void SwitchState(float multiplier = 1)
    {
        base.SwitchState();
        EnableCollider();
    }

    public override void ResetState()
    {
        base.ResetState();
        EnableCollider();
    }

    void EnableCollider()
    {
        if (KillTrigger != null)
        {
            KillTrigger.enabled = state;
        }
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        // Once flipped, OnDie does nothing until the next reset clears switched.
        if (!switched)
        {
            if (MagicBlastOnlySwitchTheObject)
            {
                SwitchState();
            }
            else
            {
                base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
            }
        }
    }

    public override bool IsObjectKillable(bool consume = true)
    {
        return false;
    }

    public override bool CanBePenetrable
    {
        get
        {
            return false;
        }
    }

    public override bool CanHitByEarthQuake(Collider2D col)
    {
        return false;
    }
}
