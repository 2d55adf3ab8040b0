using UnityEngine;

/// <summary>
/// An enemy's clips on its Animation: idle, attack, being jumped on and dying, each an
/// AnimationEntry named in the editor. The one-shot clips return to idle when they end. The tile map
/// events EnemyOnBecameVisible and EnemyOnBecameInvisible start and stop the animation with the
/// enemy's visibility.
/// </summary>
public class EnemyAnimation : RalroRoBehaviour
{
    public AnimationEntry IdleEntry = new AnimationEntry();
    public AnimationEntry AttackEntry = new AnimationEntry();
    public AnimationEntry JumpOnEntry = new AnimationEntry();
    public AnimationEntry DestroyEntry = new AnimationEntry();

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        AssignAnimation(cachedAnimation);
    }

    /// <summary>
    /// Gives every entry the Animation it plays on; subclasses add their own entries.
    /// </summary>
    protected virtual void AssignAnimation(Animation animation)
    {
        IdleEntry.cachedAnimation = animation;
        AttackEntry.cachedAnimation = animation;
        JumpOnEntry.cachedAnimation = animation;
        DestroyEntry.cachedAnimation = animation;
    }

    public virtual void Idle(bool queued = false, bool crossFade = false, bool resetIfPlaying = true)
    {
        IdleEntry.PlayAnimation(queued, crossFade, resetIfPlaying);
    }

    public virtual void Attack()
    {
        AttackEntry.PlayAnimation();
        IdleEntry.PlayAnimation(true, true);
    }

    public virtual void JumpOn()
    {
        JumpOnEntry.PlayAnimation();
        IdleEntry.PlayAnimation(true, true);
    }

    /// <summary>
    /// Plays the death clip; it stays on its last frame.
    /// </summary>
    public virtual void Destroy()
    {
        DestroyEntry.PlayAnimation();
    }

    [RegisterEventMethod("Starts the animation when the enemy becomes visible")]
    public void EnemyOnBecameVisible()
    {
        if (cachedAnimation != null)
        {
            cachedAnimation.enabled = true;
        }
        Idle();
    }

    [RegisterEventMethod("Stops the animation when the enemy becomes invisible")]
    public void EnemyOnBecameInvisible()
    {
        if (cachedAnimation != null)
        {
            cachedAnimation.Stop();
            cachedAnimation.enabled = false;
        }
    }
}
