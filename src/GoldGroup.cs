/*
 * Gold cluster pickup. Showing it fades its sprites from transparent to opaque over FadeUpTime and
 * then turns on its particles. Hiding it zeroes alpha, stops particles and disables the collider.
 * On pickup it flies coins and score, then turns the sprites off one by one before despawning.
 * Reset shows it unless the map activator lists a late-activated element with the same UUID.
 */
using U = UnityEngine;
using System.Collections;

public class GoldGroup : Pickupable
{
	public U.SpriteRenderer[] SpriteRenderers;

	private U.ParticleSystem[] ps;

	public float FadeUpTime = 0.2f;

	public float FadeDownInterval = 0.05f;

	public U.ParticleSystem[] Ps
	{
		get
		{
			if (this.ps == null)
			{
				this.ps = base.GetComponentsInChildren<U.ParticleSystem>();
			}
			return this.ps;
		}
	}

	public override void ApplyPickup()
	{
		FlyingCoinPackManager.FlyPack(this.Worth, new U.Vector3?(this.cachedTransform.position));
		FlyingScoresGUI.Fly(this.Worth, this.cachedTransform.position);
		this.Ignore();
		AudioManager.Assets_Sounds_SoundSFX_Pickup_SFX_Pickup_General_wav.Play();
	}

	public override void OnHideObject()
	{
		base.cachedGameObject.SetActive(false);
		this.SetAlpha(0f);
		this.SetPs(false);
		base.GetComponent<U.Collider2D>().enabled = false;
	}

	public override void OnShowObject()
	{
		base.cachedGameObject.SetActive(true);
		// A coroutine can't run on an inactive hierarchy, so in that case the cluster jumps
		// straight to fully visible.
		if (base.gameObject.activeInHierarchy)
		{
			base.StartCoroutine(this.FadeIn());
		}
		else
		{
			this.Activate();
		}
		base.GetComponent<U.Collider2D>().enabled = true;
	}

	private IEnumerator FadeIn()
	{
		float t = 0f;
		while (t < this.FadeUpTime)
		{
			t += U.Time.unscaledDeltaTime;
			// Example: with FadeUpTime 0.2, alpha is 0.5 after 0.1 seconds. Activate then pins it
			// to 1 after the loop.
			this.SetAlpha(t / this.FadeUpTime);
			yield return null;
		}
		this.Activate();
		yield break;
	}

	private void Activate()
	{
		this.SetPs(true);
		this.SetAlpha(1f);
	}

	private IEnumerator FadeOut()
	{
		this.SetPs(false);
		int i = 0;
		int length = this.SpriteRenderers.Length;
		while (i < length)
		{
			U.SpriteRenderer spriteRenderer = this.SpriteRenderers[i];
			spriteRenderer.color = spriteRenderer.color.SetAlpha(0f);
			// Renderers vanish FadeDownInterval apart: 4 renderers at 0.05 seconds take 0.2
			// seconds.
			yield return new U.WaitForSeconds(this.FadeDownInterval);
			i++;
		}
		TileMapPool.Despawn(base.cachedGameObject, 2f, string.Empty);

		yield break;
	}

	private void SetAlpha(float a)
	{
		int i = 0;
		int num = this.SpriteRenderers.Length;
		while (i < num)
		{
			this.SpriteRenderers[i].color = this.SpriteRenderers[i].color.SetAlpha(a);
			i++;
		}
	}

	private void SetPs(bool b)
	{
		int i = 0;
		int num = this.Ps.Length;
		while (i < num)
		{
			this.Ps[i].enableEmission = b;
			i++;
		}
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		// Elements that the activator will show later are left hidden here.
		if (!GameControl.CurrentMap.Activator.CurrentFrontLateActivateElements.Any((TileMapElementObject p) => p.Script.UUID == this.baseScript.UUID))
		{
			this.ShowObject();
		}
	}

	public override void OnPickUp()
	{
		this.ApplyPickup();
		// This replaces the base OnPickUp, which despawns at once. Here the despawn waits until
		// FadeOut has run.
		base.StartCoroutine(this.FadeOut());
	}
}
