/*
 * Shows a cutscene browser as a paper panel on the default screen canvas, one cutscene per page.
 * Show resets to the first page and runs ShowCoroutine, which fades in, moves and opens the paper,
 * then reveals layer-0 HerpElement objects. HideCoroutine reverses this and ends with a callback
 * that opens the main menu or plays the chosen cutscene. Every coroutine sets the shared
 * transforming flag, and each entry point ignores input while it is set.
 */
using System.Collections;
using RalroRo;
using RalroRo.Attributes;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/CinematicGUI")]
public class CinematicGUI : RalroRoSingleton<CinematicGUI>
{
	public Image Fade;
	public PegamenGUI Paper;
	public Image BackButton;
	public Image PlayButton;
	public Image Lock;
	public Image Next;
	public Image Previous;
	public Text Title;

	private int currentCutscene;
	private bool transforming;
	private RectTransform paperCachedRectTransform;
	private HerpElement[] herpElements;

	public HerpElement[] HerpElements
	{
		get
		{
			// The cache is filled on first access, which Show makes after activating this object.
			// Children that are inactive at that moment are skipped and never enter the cache.
			if (herpElements == null)
				herpElements = transform.GetComponentsInChildren<HerpElement>();
			return herpElements;
		}
	}

	public void Awake()
	{
		paperCachedRectTransform = Paper.GetComponent<RectTransform>();
	}

	public static void Show()
	{
		if (Instance.transforming)
			return;

		Instance.currentCutscene = 0;
		Instance.Fade.color = Instance.Fade.color.SetAlpha(0f);
		Instance.transform.SetParent(ScreenSpaceCanvas.DefaultCanvas.transform, false);
		Instance.gameObject.SetActive(true);
		// Elements start hidden so ShowCoroutine can reveal the layer-0 ones one by one.
		foreach (var element in Instance.HerpElements)
			element.gameObject.SetActive(false);

		Instance.StartCoroutine(Instance.ShowCoroutine());
	}

	public void Hide()
	{
		if (transforming)
			return;

		Instance.StartCoroutine(Instance.HideCoroutine(() =>
		{
			MainMenuGUI.Show();
		}));
	}

	public void ShowScene()
	{
		if (transforming)
			return;

		Instance.StartCoroutine(Instance.HideCoroutine(() =>
		{
			SceneManager.ShowCutScene(currentCutscene, "MainMenu");
		}));
	}

	private void SetPaper()
	{
		Title.text = Cutscenes.Instance.Scenes[currentCutscene].Name.Value;
		Previous.enabled = 0 < currentCutscene;
		// With three scenes, index 0 hides Previous and index 2 hides Next.
		Next.enabled = currentCutscene < Cutscenes.Instance.Scenes.Count - 1;
		// Credits scenes count as available even when not unlocked. Locked pages show Lock, hide
		// Play and dim the title to half alpha.
		bool available = Cutscenes.Instance.Scenes[currentCutscene].Available || Cutscenes.Instance.Scenes[currentCutscene].Credits;
		Lock.enabled = !available;
		PlayButton.gameObject.SetActive(available);
		Title.color = Color.white.SetAlpha(available ? 1f : 0.5f);
	}

	private IEnumerator ShowCoroutine()
	{
		transforming = true;
		SetPaper();
		Paper.Amount = 1;
		var t = 0f;
		Vector3 downScale = new Vector2(0.5f, -0.5f);
		while (t < 1f)
		{
			// At 1.5 per second, t reaches 1 in about 0.67 s and the fade alpha ends near 0.5.
			// Both anchors get the same point, so the paper moves as a whole.
			t += Time.deltaTime * 1.5f;
			Fade.color = Fade.color.SetAlpha(t / 2f);
			downScale.y = MathfHelper.Herp(-0.5f, 0.5f, t, 0.2f);
			paperCachedRectTransform.anchorMax = downScale;
			paperCachedRectTransform.anchorMin = downScale;
			yield return null;
		}

		t = 0f;

		yield return Paper.Open(0.66f);

		foreach (var he in Instance.HerpElements)
		{
			if (he.Layer == 0)
			{
				he.show();
				yield return new WaitForSeconds(0.1f);
			}
		}

		transforming = false;
	}

	private IEnumerator Turn()
	{
		transforming = true;

		// SetPaper runs while the paper is closed, so the new page appears only as it reopens.
		yield return Paper.Close(0.33f);

		SetPaper();

		yield return Paper.Open(0.33f);

		transforming = false;
	}

	private IEnumerator HideCoroutine(System.Action afterHide)
	{
		transforming = true;
		foreach (var he in Instance.HerpElements)
		{
			if (he.Layer == 0)
			{
				he.hide(null);
				yield return new WaitForSeconds(0.1f);
			}
		}
		var t = 1f;
		Vector3 downScale = new Vector2(0.5f, -0.5f);

		yield return Paper.Close(0.66f);

		t = 1;
		while (t > 0f)
		{
			t -= Time.deltaTime * 1.5f;
			Fade.color = Fade.color.SetAlpha(t / 2f);
			downScale.y = MathfHelper.Herp(-0.5f, 0.5f, t, 0.2f);
			paperCachedRectTransform.anchorMax = downScale;
			paperCachedRectTransform.anchorMin = downScale;
			yield return null;
		}
		// The panel is deactivated before afterHide runs, so the menu or cutscene takes over once
		// this GUI is gone.
		cachedGameObject.SetActive(false);

		if (afterHide != null)
			afterHide();

		transforming = false;
	}

	public void OnNextButton()
	{
		if (transforming)
			return;

		// The index is incremented before Turn starts so that SetPaper inside Turn reads the new
		// page.
		currentCutscene++;

		StartCoroutine(Turn());
	}

	public void OnpreviousButton()
	{
		if (transforming)
			return;

		currentCutscene--;

		StartCoroutine(Turn());
	}
}
