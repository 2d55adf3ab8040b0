/*
 * Mirrors UserData.TotalCoins in a text label through the OnTotalCoinsChanges subscription made at
 * init, which also writes the current total at once, and can pop the coin icon's scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoinsGUI : RalroRoSingleton<CoinsGUI>
{
	public Text text;

	public RectTransform Icon;

	public override void OnSingletonInitComplete()
	{
		base.OnSingletonInitComplete();
		// Removing before adding keeps a single subscription if init runs more than once.
		UserData.OnTotalCoinsChanges -= OnCoinsChanged;
		UserData.OnTotalCoinsChanges += OnCoinsChanged;
		OnCoinsChanged(UserData.TotalCoins);
	}

	private void OnCoinsChanged(int obj)
	{
		text.text = obj.ToString();
	}

	public void IconPop()
	{
		StartCoroutine(PopIcon());
	}

	public void AddCoin(int amount)
	{
		UserData.TotalCoins += amount;
	}

	public IEnumerator PopIcon()
	{
		float scale = 0f;
		Vector3 targetSize = Vector3.one * 1.2f;
		// Steps of at least 0.2 mean at most five frames up to 1.2x scale and five frames back;
		// Lerp clamps any overshoot.
		while (scale < 1f)
		{
			scale += Mathf.Max(0.2f, Time.unscaledDeltaTime * 10f);
			Icon.localScale = Vector3.Lerp(Vector3.one, targetSize, scale);
			yield return null;
		}
		scale = 1f;
		while (scale > 0f)
		{
			scale -= Mathf.Max(0.2f, Time.unscaledDeltaTime * 10f);
			Icon.localScale = Vector3.Lerp(Vector3.one, targetSize, scale);
			yield return null;
		}
		Icon.localScale = Vector3.one;
	}
}
