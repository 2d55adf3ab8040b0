/*
 * Shows and hides a popup over a black background that fades between 0 and 0.7 alpha, revealing or
 * removing its layer-0 elements one by one, 0.1 seconds apart. The static Changeing flag is true
 * from a Show or Hide call until its coroutine finishes, so other code can tell when the popup is
 * in transition. Both fades use unscaled time, so they keep running when the game's time scale is
 * zero.
 */
using System.Collections;
using RalroRo.Attributes;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/ResultRewardPopUp")]
public class ResultRewardGUI : RalroRoSingleton<ResultRewardGUI>
{
    public Image BackGround;
    public Image Icon;
    public Text Text;
    public static bool Changeing;
    private HerpElement[] herpElements;
    public HerpElement[] HerpElements
    {
        get
        {
            return herpElements ?? (herpElements = cachedRectTransform.GetComponentsInChildren<HerpElement>());
        }
    }

    public static void Show(MapRewardModifier reward)
    {
        // Every element is hidden at once before activation, so the coroutine can bring them in
        // one after another.
        HerpElement[] herpElements = Instance.HerpElements;
        foreach (HerpElement herpElement in herpElements)
        {
            herpElement.Hide();
        }
        Changeing = true;
        Instance.transform.SetParent(ScreenSpaceCanvas.DefaultCanvas.transform, false);
        Instance.gameObject.SetActive(true);
        Instance.StartCoroutine(Instance.ShowCoroutine());
    }

    public static void Hide()
    {
        Changeing = true;
        Instance.StartCoroutine(Instance.HideCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        Changeing = true;
        float alpha = 0f;

        while (alpha < 0.7f)
        {
            // At 5 alpha per second, reaching 0.7 takes about 0.14 seconds.
            alpha += Time.unscaledDeltaTime * 5f;
            BackGround.color = new Color(0f, 0f, 0f, alpha);
            yield return null;
        }
        foreach (HerpElement he in Instance.HerpElements)
        {
            if (he.Layer == 0)
            {
                he.show();
                yield return CoroutineHandler.WaitForSeconds(0.1f, true);
            }
        }
        Changeing = false;
    }

    private IEnumerator HideCoroutine()
    {
        Changeing = true;
        foreach (HerpElement he in Instance.HerpElements)
        {
            if (he.Layer == 0)
            {
                he.hide();
                yield return CoroutineHandler.WaitForSeconds(0.1f, true);
            }
        }
        // Elements leave before the background fades out, the reverse of the show order; the
        // object is deactivated only at the end.
        float alpha = 0.7f;

        while (alpha > 0f)
        {
            alpha -= Time.unscaledDeltaTime * 5f;
            BackGround.color = new Color(0f, 0f, 0f, alpha);
            yield return null;
        }
        Changeing = false;
        gameObject.SetActive(false);
    }
}
