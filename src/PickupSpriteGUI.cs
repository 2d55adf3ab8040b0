/*
 * Singleton GUI, loaded from a prefab, that floats an item sprite up the screen. Fly maps a world
 * position through the main camera's viewport into the GUI canvas camera's world space. FlyUp
 * reparents the object beside the in-game GUI, sets the sprite and amount text, and enables the
 * component. Update then raises it by a growing step each frame and disables it once the step
 * passes 1.
 */
using RalroRo.Attributes;
using U = UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/PickupSpriteGUI")]
public class PickupSpriteGUI : RalroRoSingleton<PickupSpriteGUI>
{
	public static void Fly(U.Vector3 startPosition, U.Sprite sprite, int amount)
	{
		// If the singleton has no instance, the sprite is silently skipped.
		bool flag = RalroRoSingleton<PickupSpriteGUI>.Instance != null;
		if (!flag)
		{
			return;
		}
		RalroRoSingleton<PickupSpriteGUI>.Instance.SetActive(true);
		U.Vector3 position = RalroRoSingleton<MainCamera>.Instance.GetComponent<U.Camera>().WorldToViewportPoint(startPosition);
		position = ScreenSpaceCanvas.Get(1000, true).worldCamera.ViewportToWorldPoint(position);
		RalroRoSingleton<PickupSpriteGUI>.Instance.FlyUp(position, sprite, amount);
	}

	private void FlyUp(U.Vector3 startPosition, U.Sprite sprite, int amount)
	{
		this.cachedTransform.transform.SetParent(RalroRoSingleton<IngameGUI>.Instance.transform.parent, false);
		this.cachedTransform.position = startPosition;
		this.Image.sprite = sprite;
		// Amounts of 0 or 1 show no text. Only counts above one get a "+n" label.
		if (amount > 1)
		{
			this.AmountText.text = "+" + amount;
		}
		else
		{
			this.AmountText.text = string.Empty;
		}
		this.currentRate = this.StartRate;
		base.enabled = true;
	}

	private void Update()
	{
		this.cachedTransform.position = this.cachedTransform.position.AddY(this.currentRate);
		// At 60 fps each frame multiplies the step by 1.025. Going from 0.02 to above 1 then takes
		// about 158 frames, roughly 2.6 seconds.
		this.currentRate *= 1f + U.Time.deltaTime * this.SpeedModifier;
		if (this.currentRate > 1f)
		{
			base.enabled = false;
		}
	}

	public U.UI.Image Image;

	public U.UI.Text AmountText;

	public float StartRate = 0.02f;

	public float SpeedModifier = 1.5f;

	private float currentRate;
}
