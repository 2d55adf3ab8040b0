using RalroRo;
using UnityEngine;

/// <summary>
/// Clips of an enemy that walks or runs; attachedController2D is the enemy's controller, found in
/// its parents when not set in the editor.
/// </summary>
public class MovingEnemyAnimation : EnemyAnimation
{
    public AnimationEntry RunEntry = new AnimationEntry();

    public Controller2D attachedController2D;

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        if (attachedController2D == null)
        {
            attachedController2D = GetComponentInParent<Controller2D>();
        }
    }

    protected override void AssignAnimation(Animation animation)
    {
        base.AssignAnimation(animation);
        RunEntry.cachedAnimation = animation;
    }

    /// <summary>
    /// Fades into the run; a run already playing goes on.
    /// </summary>
    public virtual void Run()
    {
        RunEntry.PlayAnimation(false, true, false);
    }

    public override void Attack()
    {
        AttackEntry.PlayAnimation();
        RunEntry.PlayAnimation(true, true);
    }

    public override void JumpOn()
    {
        JumpOnEntry.PlayAnimation();
        RunEntry.PlayAnimation(true, true);
    }
}
