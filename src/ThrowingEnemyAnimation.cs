using UnityEngine;

/// <summary>
/// Clips of an enemy that throws: the throw, and hiding away (under the ground, for the hand).
/// </summary>
public class ThrowingEnemyAnimation : EnemyAnimation
{
    public AnimationEntry ThrowEntry = new AnimationEntry();
    public AnimationEntry HideEntry = new AnimationEntry();

    protected override void AssignAnimation(Animation animation)
    {
        base.AssignAnimation(animation);
        ThrowEntry.cachedAnimation = animation;
        HideEntry.cachedAnimation = animation;
    }

    /// <summary>
    /// A throw already playing goes on, so the clip's own "Throw" event does not restart it.
    /// </summary>
    public virtual void Throw()
    {
        ThrowEntry.PlayAnimation(false, false, false);
        IdleEntry.PlayAnimation(true, true);
    }

    public virtual void Hide()
    {
        HideEntry.PlayAnimation();
    }
}
