/*
 * Holds three animation entries that all use the object's single Animation component, assigned at
 * Awake. Idle samples the jump-on clip when the idle clip doesn't play. Jumpon plays the jump-on
 * clip and then calls the idle clip with its first two flags set.
 */
using System;
using U = UnityEngine;


[Serializable]
public class PlatformObjectAnimation : U.MonoBehaviour
{
	public void Awake()
	{
		// All three entries share one Animation component, so Awake must run before any clip is
		// played.
		this.JumponAnim.cachedAnimation = base.GetComponent<U.Animation>();
		this.IdleAnim.cachedAnimation = base.GetComponent<U.Animation>();
		this.DestroyAnim.cachedAnimation = base.GetComponent<U.Animation>();
	}

	public virtual void Idle()
	{
		if (!this.IdleAnim.PlayAnimation(false, false, true))
		{
			this.JumponAnim.Sample();
		}
	}

	public virtual void Jumpon()
	{
		this.JumponAnim.PlayAnimation(false, false, true);
		this.IdleAnim.PlayAnimation(true, true, true);
	}

	public virtual void Destroy()
	{
		this.DestroyAnim.PlayAnimation(false, false, true);
	}

	public void SetStartState()
	{
		this.IdleAnim.Sample();
	}

	public AnimationEntry JumponAnim;

	public AnimationEntry DestroyAnim;

	public AnimationEntry IdleAnim;
}
