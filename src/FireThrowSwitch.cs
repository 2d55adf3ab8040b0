using UnityEngine;

/// <summary>
/// A target switch thrown by a fireball rather than by the glove: the hit plays the named clip, or
/// the switch's hit clip when there is no such clip, and then acts as the switch's first hit.
/// </summary>
public class FireThrowSwitch : SwitchObject
{
    [RegisterEventMethod("A fireball hit the switch; plays the named clip")]
    public void FireBallHit(string clipName)
    {
        InvokeIfExists("FireBallHit");

        // One hit per reset, as for the glove.
        if (Hited)
        {
            return;
        }

        Hited = true;

        if (AnimationController != null)
        {
            if (!string.IsNullOrEmpty(clipName) && AnimationController[clipName])
            {
                AnimationController.Play(clipName);
            }
            else if (AnimationController["hit"])
            {
                AnimationController.Play("hit");
            }
        }

        OnHitFinished();
    }
}
