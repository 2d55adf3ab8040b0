using UnityEngine;

// This script manages a platform object whose movement stays disabled while it is linked, until its movement controller gets enabled.
public class PlatformTurtle : PlatformObject
{
	
    private bool switchable;
	private bool triggered;

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		switchable = false;
		triggered = false;
		if (baseScript.IsLinked)
		{
			switchable = true;
			// A linked platform stays frozen until its switch enables the movement controller.
			forceDisableMovementController = true;
		}
	}

	public override void RalroRoOnBecameVisible()
	{
		base.RalroRoOnBecameVisible();
		// Movement is disabled again here until triggered, so coming into view cannot set a linked
		// platform moving early.
		if (switchable && !triggered)
		{
			base.MovementController.enabled = false;
		}
	}

	public override void OnEnableMovementController()
	{
		base.OnEnableMovementController();
		triggered = true;
	}
}
