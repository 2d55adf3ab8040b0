/// <summary>
/// Platform that calls OnHit on its first trigger entry after each reset and ignores every later
/// entry until the next reset.
/// </summary>
public class PlatformBoat : PlatformObject
{
	private bool IsActive;

	public void OnTriggerEnter2D()
	{
		if (!this.IsActive)
		{
			return;
		}
		this.OnHit();
		this.IsActive = false;
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		this.IsActive = true;
	}
}
