using UnityEngine;

/// <summary>
/// A burst of fireworks over the player (a pooled map element, "FireworksExplosion"), popped when
/// something is won: a collectible or item found, a race or the level finished.
/// </summary>
public class FireworksExplosion : ParticleSystemTMPBehaviour
{
	public const string ElementName = "FireworksExplosion";

	/// <summary>
	/// Where the burst opens, above the player.
	/// </summary>
	public static readonly Vector3 PlayerOffset = new Vector3(0, 4, -1);

	public static void Precache(int count)
	{
		TileMapPool.PreloadElement(TileMapPool.GetGameObject(ElementName), count);
	}

	/// <summary>
	/// Pops a burst over the player, with the fireworks' sound when playSound is set (callers that
	/// play a sound of their own leave it off).
	/// </summary>
	public static GameObject Pop(bool playSound)
	{
		Vector3 position = (Vector3)Player.GetPosition() + PlayerOffset;
		GameObject fireworks = TileMapPool.InstantiateElement(ElementName, position).Object;
		if (playSound)
		{
			AudioManager.Assets_Sounds_SoundSFX_Enviroment_Firework_SFX_Fireworks_Explode_wav.Play(fireworks.transform);
		}
		return fireworks;
	}
}
