/*
 * A pooled pickup coin. On pickup it credits its worth through the flying-coin animation and is
 * marked ignored in the current map's activator. Linked coins start transparent and fade in when
 * triggered.
 */
using System.Collections;
using RalroRo.Helpers;
using UnityEngine;

public class Coin : Pickupable
{
	/// <summary>
	/// Each unit is a separate pool element at the same spot; a quantity of zero or less spawns
	/// nothing.
	/// </summary>
	public static void Spawn(Vector3 position, int quantity = 1)
	{
		for (int i = 0; i < quantity; i++)
		{
			TileMapPool.InstantiateElement("Terrain_Elements/Coin", position);
		}
	}

	private SpriteRenderer sr;

	public SpriteRenderer Sr
	{
		get
		{
			if (sr == null)
			{
				sr = GetComponent<SpriteRenderer>();
			}
			return sr;
		}
	}

	public override void ApplyPickup()
	{
		FlyingCoinPackManager.FlyPack(Worth, cachedTransform.position);
	}

	public override void OnTrigger()
	{
		base.OnTrigger();
		StartCoroutine(FadeIn());
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
	    base.RalroRoReset(element, ground);
		// Linked coins start invisible until OnTrigger runs FadeIn.
		Sr.color = Sr.color.SetAlpha(baseScript.IsLinked ? 0 : 1);
	}

	/// <summary>
	/// Alpha rises with unscaled time, so the fade lasts about one second even when the game's time
	/// scale is changed. The final assignment clamps the overshoot of the last step to exactly 1.
	/// </summary>
	private IEnumerator FadeIn()
	{
        float t = 0;
	    while (t < 1)
	    {
	        t += Time.unscaledDeltaTime;
	        Sr.color = Sr.color.SetAlpha(t);
            yield return null;
	    }
        Sr.color = Sr.color.SetAlpha(1);
	}

	public override void OnPickUp()
	{
		base.OnPickUp();
		Ignore();
	}

	public override void Ignore()
	{
        GameControl.CurrentMap.Activator.MarkElementIgnored(baseScript);
	}
}
