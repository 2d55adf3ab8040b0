using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Clips of an enemy that jumps as it goes: jump, fall and land. OnLandAnimationFinished is raised
/// once the landing clip has played out, after which the run goes on.
/// </summary>
public class MovingJumpingEnemyAnimation : MovingEnemyAnimation
{
    public AnimationEntry JumpEntry = new AnimationEntry();
    public AnimationEntry FallEntry = new AnimationEntry();
    public AnimationEntry LandEntry = new AnimationEntry();

    public event Action OnLandAnimationFinished = () => { };

    private Coroutine landCoroutine;

    protected override void AssignAnimation(Animation animation)
    {
        base.AssignAnimation(animation);
        JumpEntry.cachedAnimation = animation;
        FallEntry.cachedAnimation = animation;
        LandEntry.cachedAnimation = animation;
    }

    public virtual void Jump()
    {
        StopLanding();
        JumpEntry.PlayAnimation();
        FallEntry.PlayAnimation(true, true);
    }

    public virtual void Fall()
    {
        StopLanding();
        FallEntry.PlayAnimation(false, true, false);
    }

    public virtual void Land()
    {
        StopLanding();
        LandEntry.PlayAnimation();
        RunEntry.PlayAnimation(true, true);
        // Coroutines need an active object; an inactive one has nothing to wait for.
        if (cachedGameObject.activeInHierarchy)
        {
            landCoroutine = StartCoroutine(WaitForLanding(LandEntry.Length));
        }
    }

    private void StopLanding()
    {
        if (landCoroutine != null)
        {
            StopCoroutine(landCoroutine);
            landCoroutine = null;
        }
    }

    private IEnumerator WaitForLanding(float length)
    {
        yield return new WaitForSeconds(length);
        landCoroutine = null;
        OnLandAnimationFinished();
    }
}
