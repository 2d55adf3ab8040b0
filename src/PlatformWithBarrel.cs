using UnityEngine;

// This script manages the behavior of a barrel platform object in the game, handling its reset, penetration mechanics, and sound effects.
public class PlatformWithBarrel : PlatformObject
{
	
    public BarrelBomb Bomb;

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		// The bomb is reactivated on every reset so a pooled platform always reappears carrying
		// it.
		Bomb.cachedGameObject.SetActive(true);
		Animation.SetStartState();
	}

	/// <summary>
	/// Left empty so the base penetration behaviour never runs for this platform.
	/// </summary>
	public override void MakeObjectPenetrable()
	{
	}

	public void HangStarted()
	{
		AudioManager.Assets_Sounds_SoundSFX_Enviroment_HangingBarrel_SFX_Barrel_Swing_01_wav.Play();
	}

	/// <summary>
	/// Death and magic blast handling are taken from the bomb, not from the platform.
	/// </summary>
	public override bool DiesInstantly()
	{
		return Bomb.DiesInstantly();
	}

	public override Transform MagicBlastFollowTransform
	{
        get
        {
			return Bomb.MagicBlastFollowTransform;
		}
    }

	public override TileMapPoolBehaviourBase MagicBlastHideObject
	{
        get
        {
			return Bomb.MagicBlastHideObject;
		}
    }

}
