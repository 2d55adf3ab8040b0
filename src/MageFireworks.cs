using System.Collections;
using UnityEngine;

/// <summary>
/// The mage at the end of a level (the map element "Mage_Fireworks", which marks the level's end
/// point): when the player reaches it the level ends (GameControl.EndLevel, Player.EndLevel), the
/// mage fires its fireworks, and once they are over the result screen follows
/// (GameControl.FireWorkEnded).
/// </summary>
public class MageFireworks : TileMapPoolBehaviourBase
{
	public int FireworkCount = 3;
	public float FireworkInterval = 0.5f;
	/// <summary>
	/// Seconds from the last firework to the result screen.
	/// </summary>
	public float FireworksDuration = 2f;

	private bool reached;

	/// <summary>
	/// Once reached, the mage stays until its fireworks are over, however far the knight rides on.
	/// </summary>
	protected override bool isEligibleToDespawn
	{
		get { return !reached && base.isEligibleToDespawn; }
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		reached = false;
	}

	public void OnTriggerEnter2D(Collider2D col)
	{
		if (reached || !col.GetComponent<Player>())
		{
			return;
		}
		reached = true;
		GameControl.EndLevel();
		Player.EndLevel();
		StartCoroutine(Fireworks());
	}

	private IEnumerator Fireworks()
	{
		for (int i = 0; i < FireworkCount; i++)
		{
			FireworksExplosion.Pop(true);
			yield return new WaitForSeconds(FireworkInterval);
		}
		yield return new WaitForSeconds(FireworksDuration);
		GameControl.FireWorkEnded();
	}
}
