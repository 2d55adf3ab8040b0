/*
 * Shows a boss name and description over two background images, fades them in and out in a
 * coroutine, then destroys its own game object. Show activates the singleton instance and starts
 * that coroutine on it. The prefab-loaded instance parents itself under the IngameGUI instance
 * once its init completes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RalroRo.Attributes.RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/BossTitle")]
public class BossTitle : RalroRoSingleton<BossTitle>
{
	private const float fadeSpeed = 2f;

	public Image LeftBackground;

	public Image RightBackground;

	public Text Title;

	public Text Description;

	public override void OnSingletonInitComplete()
	{
		base.cachedTransform.SetParent(RalroRoSingleton<IngameGUI>.Instance.transform, false);
	}

	public static void Show(string title, string description, float time, Color color)
	{
		RalroRoSingleton<BossTitle>.Instance.SetActive(true);
		RalroRoSingleton<BossTitle>.Instance.StartCoroutine(RalroRoSingleton<BossTitle>.Instance.ShowCoroutine(title, description, time, color));
	}

	/// <summary>
	/// The backgrounds, title and description fade in one after another, each over 1/2 per unit of
	/// delta. It then holds for time minus 2, and all three fade out together. With the delta in
	/// seconds and time = 5, that is 1.5 s of fade-in, a 3 s hold and a 0.5 s fade-out, 5 s in all;
	/// with time at or below 2 the hold is skipped.
	/// </summary>
	private IEnumerator ShowCoroutine(string title, string description, float time, Color color)
	{
		Color titleColor = Title.color;
		Color descriptionColor = Description.color;
		titleColor.a = 0f;
		// The caller's colour keeps its RGB for both backgrounds; only its alpha is driven here.
		color.a = 0f;
		descriptionColor.a = 0f;
		Title.text = title;
		Title.color = titleColor;
		Description.color = descriptionColor;
		Description.text = description;
		float t = 0f;
		while (t < 1f)
		{
			t += GameManager.RealUnscaledDeltaTime * 2f;
			color.a = t;
			LeftBackground.color = color;
			RightBackground.color = color;
			yield return null;
		}
		t = 0f;
		while (t < 1f)
		{
			t += GameManager.RealUnscaledDeltaTime * 2f;
			titleColor.a = t;
			Title.color = titleColor;
			yield return null;
		}
		t = 0f;
		while (t < 1f)
		{
			t += GameManager.RealUnscaledDeltaTime * 2f;
			descriptionColor.a = t;
			Description.color = descriptionColor;
			yield return null;
		}
		float wait = 0f;
		while (wait < time - 2f)
		{
			wait += GameManager.RealUnscaledDeltaTime;
			yield return null;
		}
		// t is at least 1 after the description loop, so the fade-out starts from full opacity.
		while (t > 0f)
		{
			t -= GameManager.RealUnscaledDeltaTime * 2f;
			color.a = t;
			LeftBackground.color = color;
			RightBackground.color = color;
			titleColor.a = t;
			Title.color = titleColor;
			descriptionColor.a = t;
			Description.color = descriptionColor;
			yield return null;
		}
		Object.Destroy(base.gameObject);
	}
}
