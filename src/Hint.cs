/*
 * Shows one tutorial hint on a scroll overlay and runs the whole open, wait and close sequence in
 * one coroutine. OpenPaper activates the singleton, puts it under the screen-space canvas and
 * starts HintCoroutine. HintCoroutine fills in the image and text, fades the scroll halves in,
 * opens the scroll, waits for a click or key, closes it and fades out. The three events fire when
 * opening starts, when closing starts, and after the object is deactivated at the end.
 */
using UnityEngine.UI;
using RalroRo.Attributes;
using System.Collections;
using UnityEngine;
using System;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "Hint")]
public class Hint : RalroRoSingleton<Hint>
{
    public PegamenGUI Pergamen;

    public Image FullScreenImage;
    public Image Icon;
    public RalroRoText Description;
    public Text AnyKey;

    /// <summary>
    /// Seconds per alpha fade; the fade steps use unscaled time, so they still run when the game
    /// time scale is zero.
    /// </summary>
    const float fadeTime = 0.3f;

    public event System.Action OnPaperClosed = () => { };
    public event System.Action OnPaperStartedToOpen = () => { };
    public event System.Action OnPaperStartedToClosed = () => { };
    
	public static void OpenPaper(TutorialDescription hint)
    {
        Instance.SetActive(true);
        Instance.cachedTransform.SetParent(ScreenSpaceCanvas.Get().transform, false);
		Instance.StartCoroutine(Instance.HintCoroutine(hint));
    }

    IEnumerator HintCoroutine(TutorialDescription hint)
    {
        if (hint.ImageType == TutorialImageType.FullScreen)
        {
            FullScreenImage.enabled = true;
            FullScreenImage.sprite = hint.Icon;
            Icon.enabled = false;
        }
        else
        {
            FullScreenImage.enabled = false;
            Icon.enabled = true;
            Icon.sprite = hint.Icon;
        }

        Pergamen.Amount = 1;
        Description.text = hint.Description.Value;



        // Collected once so that the same set is hidden before opening, shown after the fade-in
        // and hidden again after closing.
        var images = GetComponentsInChildren<Image>();
        var texts = GetComponentsInChildren<Text>();

        var t = 0f;
        t = 0;

        foreach(var i in images)
        {
            i.color = i.color.SetAlpha(t);
        }

        foreach(var s in texts)
        {
            s.color = s.color.SetAlpha(t);
        }

        bool start = false;
        
        while(t < 1)
        {
            // At 60 fps each step adds about 0.0167 / 0.3 ≈ 0.056, so a fade takes about 18
            // frames.
            t += Time.unscaledDeltaTime / fadeTime;
            
            Pergamen.Left.color = Pergamen.Left.color.SetAlpha(t);
            Pergamen.Right.color = Pergamen.Left.color;

            // Fires once, at roughly 80% of the fade-in (about 0.24 s).
            if (!start && t > 0.8f)
            {
                OnPaperStartedToOpen();
                start = true;
            }

            yield return null;
        }

        t = 1;

        foreach (var i in images)
        {
            i.color = i.color.SetAlpha(t);
        }

        foreach (var s in texts)
        {
            s.color = s.color.SetAlpha(t);
        }

        yield return Pergamen.Open(0.66f);

        while (!Input.GetMouseButton(0) && !Input.anyKey)
        {
            yield return null;
        }

        OnPaperStartedToClosed();
        yield return Pergamen.Close(0.66f);

        // Content disappears at once after closing; the scroll halves then fade from 1 to 0.
        t = 0;

        foreach (var i in images)
        {
            i.color = i.color.SetAlpha(t);
        }

        foreach (var s in texts)
        {
            s.color = s.color.SetAlpha(t);
        }

        t = 1;

        while(t > 0)
        {
            t -= Time.unscaledDeltaTime / fadeTime;

            Pergamen.Left.color = Pergamen.Left.color.SetAlpha(t);
            Pergamen.Right.color = Pergamen.Left.color;

            yield return null;
        }

        SetActive(false);
        OnPaperClosed();
    }
}
