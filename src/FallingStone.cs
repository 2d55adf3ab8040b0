/// <summary>
/// Falling platform that plays its impact sound at pitch 0.6 when it leaves view while falling
/// faster than 2 units per second. SetInvisible runs the invisibility handlers only while the
/// object is active.
/// </summary>
public class FallingStone : PlatformObject
{
	public SoundEntry ImpactSound;

	public override void RalroRoOnBecameInvisible()
	{
		base.RalroRoOnBecameInvisible();
		if (this.ImpactSound.Enabled)
		{
			if (this.cachedRigidbody2D.velocity.y < -2f)
			{
				AudioManager.PlaySound(this.ImpactSound.Name, this.transform).pitch = 0.6f;
			}
		}
	}

	public override void SetInvisible()
	{
		if (!this.cachedGameObject.activeInHierarchy)
		{
			return;
		}
		if (!this.cachedGameObject.activeSelf)
		{
			return;
		}
		this.RalroRoOnBecameInvisible();
		this.OnBecameInvisible();
	}
}
