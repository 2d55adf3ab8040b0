/*
 * An enemy-based object with an on/off state that can flip once per reset. OnTrigger flips it at
 * once when visible, or holds the flip until the object next becomes visible. SwitchState then
 * plays the idle animation forward or backward. RalroRoReset restores state from Active and redoes
 * the pose through ResetState, and CanReceiveMagicBlast follows state.
 */
using UnityEngine;

public class SwitchableObject : BaseEnemy 
{
    public bool Active;
    public bool DefaultAnimationIsOff;
    private bool switchOnBecameVisible;
    public bool MagicBlastOnlySwitchTheObject;

	protected bool AnimState
	{
		// Maps state to animation direction; with DefaultAnimationIsOff set, Active = true gives
		// AnimState false, so the reset pose is frozen.
		get { return DefaultAnimationIsOff ? !state : state; }
	}

    protected bool switched;
    protected bool state;

    public bool State
    {
        get { return state; }
    }

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		switched = false;
		switchOnBecameVisible = false;
		state = Active;
        ResetState();
	}
	
	public override void ResetControllers() {}

	public virtual void SwitchState(float multiplier = 1)
	{
		// Only one switch per reset; later triggers are ignored until RalroRoReset clears
		// switched.
		if(switched)
			return;
		
		switched = true;
		state = !state;
		
		if(AnimState)
		{
			AnimationController.IdleEntry.SetSpeed(multiplier);
			AnimationController.IdleEntry.PlayAnimation();
		}
		else
		{
			// Off runs the clip in reverse from its last frame, undoing the on animation.
			AnimationController.IdleEntry.SetSpeed(-multiplier);
			AnimationController.IdleEntry.RollToEnd();
			AnimationController.IdleEntry.PlayAnimation();
		}
	}

	public virtual void ResetState()
	{
		if(AnimState)
		{
			AnimationController.IdleEntry.Sample();
			AnimationController.IdleEntry.SetSpeed(1);
			AnimationController.IdleEntry.PlayAnimation(resetIfPlaying: false);
		}
		else
		{
			AnimationController.IdleEntry.Sample();
			// Speed 0 holds the sampled frame instead of playing it.
			AnimationController.IdleEntry.SetSpeed(0);
			AnimationController.IdleEntry.PlayAnimation(resetIfPlaying: false);
		}
	}

    public override void OnTrigger()
    {
        base.OnTrigger();

        if (IsVisible)
        {
            SwitchState();
        }
        else
        {
            switchOnBecameVisible = true;
        }
    }

    public override void RalroRoOnBecameVisible()
    {
        base.RalroRoOnBecameVisible();

        if (switchOnBecameVisible)
        {
            SwitchState();
        }
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);

        Despawn();
    }

    public virtual void Despawn()
    {
        // Only objects without a destroy animation go back to the pool here.
        if(string.IsNullOrEmpty(AnimationController.DestroyEntry.AnimationName))
        {
            TileMapPool.Despawn(cachedGameObject);
        }
    }

    public override bool CanReceiveMagicBlast
    {
        get
        {
            return state;
        }
    }
}
