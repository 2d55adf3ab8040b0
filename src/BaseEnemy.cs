using UnityEngine;

/// <summary>
/// Base of the level's enemies. An enemy is alive from its reset until it dies. WalkEvent decides
/// what a landing on it does: nothing (Walk), kill the knight (PlayerDie), or kill the enemy and
/// bounce the knight (Destroy). Touching it with the body kills the knight unless a skill protects
/// him, and a glove hit kills it when a skill makes it killable.
/// </summary>
public class BaseEnemy : TileMapPoolBehaviourBase
{
    public EnemyAnimation AnimationController;

    [System.NonSerialized, HideInInspector]
    public bool isAlive = true;

    /// <summary>
    /// Set once the knight has landed on this enemy since its reset.
    /// </summary>
    protected bool jumpedOn;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        if (AnimationController == null)
        {
            AnimationController = GetComponentInChildren<EnemyAnimation>(true);
        }
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        // Alive before the base reset, so the movement set up there sees a living enemy.
        isAlive = true;
        jumpedOn = false;
        base.RalroRoReset(element, ground);
        ResetControllers();
    }

    /// <summary>
    /// Puts the animation back to its idle pose; objects that keep their own pose override this.
    /// </summary>
    public virtual void ResetControllers()
    {
        if (AnimationController != null)
        {
            AnimationController.Idle();
        }
    }

    public override void StopAnimation()
    {
        if (AnimationController != null && AnimationController.cachedAnimation != null)
        {
            AnimationController.cachedAnimation.enabled = false;
        }
    }

    public override void RestartAnimation()
    {
        if (AnimationController != null && AnimationController.cachedAnimation != null)
        {
            AnimationController.cachedAnimation.enabled = true;
        }
    }

    public override bool OnHit()
    {
        if (!isAlive)
        {
            return false;
        }

        if (IsObjectPenetrable())
        {
            MakeObjectPenetrable();
            return false;
        }

        // The equipped glove must be as strong as the enemy's, unless a skill makes it killable; a
        // glove too weak does nothing here and the body contact then decides.
        if ((int)GloveType > Equipment.GloveLevel && !IsObjectKillable())
        {
            return false;
        }

        // The glove plays the knight's attack animation itself when the hit counts.
        Die(true, true, false);
        return true;
    }

    public override void OnPlayerHitBoxCollision(bool playAnimation = true)
    {
        if (!isAlive)
        {
            return;
        }

        if (IsObjectPenetrable())
        {
            MakeObjectPenetrable();
            return;
        }

        if (IsPlayerProtected())
        {
            Die(true, true, playAnimation);
        }
        else
        {
            KillThePlayer();
        }
    }

    public override void OnPlayerLegCollision(bool playAnimation = true)
    {
        if (!isAlive)
        {
            return;
        }

        switch (WalkEvent)
        {
            case OnPlayerCollisionActionEnum.PlayerDie:
                OnPlayerHitBoxCollision(playAnimation);
                break;
            case OnPlayerCollisionActionEnum.Destroy:
                jumpedOn = true;
                if (AnimationController != null)
                {
                    AnimationController.JumpOn();
                }
                // A forced jump, so the bounce does not depend on the jump button.
                RalroRoSingleton<Player>.Instance.Jump(RalroRoSingleton<Player>.Instance.JumpForceX, RalroRoSingleton<Player>.Instance.JumpForceY, true);
                Die(true, true, false);
                break;
        }
    }

    /// <summary>
    /// Dies by something other than the knight (wind, a protected touch): no coin, no kill counted.
    /// </summary>
    public void Die()
    {
        Die(false, false, false);
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        // A dead enemy is not killed again, so its kill and its coins count once.
        if (!isAlive)
        {
            return;
        }

        isAlive = false;
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        OnDisableMovementController();
        // The knight passes through the body from now on; the reset puts the layer back.
        MakeObjectPenetrable();

        if (dropCoin && Worth > 0)
        {
            FlyingCoinPackManager.FlyPack(Worth, cachedTransform.position);
            FlyingScoresGUI.Fly(Worth, cachedTransform.position);
        }

        if (killedByPlayer && playPlayerAttackAnim)
        {
            // The lance swings toward the enemy, as for a glove hit.
            Vector2 direction = (Vector2)(cachedTransform.position - RalroRoSingleton<Player>.Instance.cachedTransform.position);
            RalroRoSingleton<Glove>.Instance.PlayHitAnimation(Vector2.Angle(direction, Vector2.right) * Mathf.Sign(direction.y));
        }

        PlayDestroyAnimation();
    }

    public virtual void PlayDestroyAnimation()
    {
        if (AnimationController != null)
        {
            AnimationController.Destroy();
        }
    }

    /// <summary>
    /// The enemy that killed the knight plays its attack.
    /// </summary>
    public override void OnPlayerDie()
    {
        base.OnPlayerDie();
        if (AnimationController != null)
        {
            AnimationController.Attack();
        }
    }
}
