/*
 * Fire hazard: a trigger contact kills an unprotected player, with the death point 2 units above
 * the player. A looping fire sound bound to this transform plays only while the hazard is visible.
 */
using UnityEngine;
using RalroRo.Extensions;

public class Fire : TileMapPoolBehaviourBase
{
    void OnTriggerEnter2D()
    {
        if (!IsPlayerProtected())
            KillThePlayer();
    }

    public override void PlayerDieAction()
    {
        Player.Die(new CauseOfDeath(Player.Instance.cachedTransform.position.AddY(2), PlayerDeathType, null) { PingObject = cachedGameObject });
    }

	#region sound
	public override void RalroRoOnBecameVisible ()
	{
		base.RalroRoOnBecameVisible ();
		AudioManager.Assets_Sounds_SoundSFX_Enviroment_Fire_SFX_Fire_LP_01_wav.Play(cachedTransform);
	}

	public override void RalroRoOnBecameInvisible ()
	{
		base.RalroRoOnBecameInvisible ();
		AudioManager.Assets_Sounds_SoundSFX_Enviroment_Fire_SFX_Fire_LP_01_wav.Stop(cachedTransform);
	}
	#endregion
}
