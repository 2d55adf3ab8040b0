using UnityEngine;

// This script controls the behavior of evil water lillies in the game, including player interactions and effects.
public class WaterLillyEvil : PlatformObject
{
	
    public Renderer PlayerRenderer;

	public override void OnPlayerLegCollision(bool playAnimation = true)
	{
		// Leg contact respects protection, while hit box contact below always hits.
		if (!IsPlayerProtected(true))
		{
			Hit();
		}
	}

	public override void OnPlayerDie()
	{
		base.OnPlayerDie();
		if (Animation != null)
		{
			Animation.Destroy();
		}
		// Puts the player's base material back on the player renderer after death.
		PlayerRenderer.sharedMaterial = RalroRoSingleton<Player>.Instance.Basematerial;
	}

	public override void OnPlayerHitBoxCollision(bool playAnimation = true)
	{
		Hit();
	}
}
