/*
 * Mace hitbox: while armed, its first trigger contact disarms it and kills the player unless the
 * boss reports the player protected.
 */
using UnityEngine;

public class HugoMace : MonoBehaviour
{
	public Hugo HugoScript;

	public bool Active = false;

	public DeathType PlayerDeathType;

	public void OnTriggerEnter2D(Collider2D col)
	{
		if (Active)
		{
			Active = false;

			if (!HugoScript.IsPlayerProtected(true))
			{
				Player.Die(new CauseOfDeath(PlayerDeathType) { PingObject = gameObject });
			}
		}
	}
}
