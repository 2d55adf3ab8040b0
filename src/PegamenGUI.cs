/*
 * Animates a scroll-style panel. Setting Amount places the Left and Right images symmetrically and
 * stretches Mask between them, and Open and Close tween Amount through Scroll while playing a
 * paper sound. Each call first stops the running tween and its sound, so only one runs at a time.
 */
using System.Collections;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class PegamenGUI : MonoBehaviour
{
    public Image Left;
    public Image Right;
    public Image Mask;
    public Image Middle;
    [SerializeField, HideInInspector]
    private float amount;

    public void Awake()
    {
        Left.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.2f);
        Right.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.8f);
    }

    
    public float Amount
    {
        get { return amount; }
        set
        {
            amount = value;
            OnPercentageChanged();
        }
    }

    void OnPercentageChanged()
    {
        // Left anchor x is amount/2 + (1 - amount)*0.1, and Right mirrors it: amount 0 gives 0.1
        // and 0.9, and amount 1 gives 0.5 for both.
        Left.rectTransform.anchorMin = Left.rectTransform.anchorMin.SetX(amount / 2 + (1 - amount) * 0.1f);
        Left.rectTransform.anchorMax = Left.rectTransform.anchorMin;
        Right.rectTransform.anchorMin = Right.rectTransform.anchorMin.SetX(1f - (amount / 2 + (1 - amount) * 0.1f));
        Right.rectTransform.anchorMax = Right.rectTransform.anchorMin;

        // Mask reaches 0.05 past each side, for example from 0.05 to 0.95 at amount 0.
        Mask.rectTransform.anchorMin = Mask.rectTransform.anchorMin.SetX(Left.rectTransform.anchorMin.x - 0.05f);
        Mask.rectTransform.anchorMax = Mask.rectTransform.anchorMax.SetX(Right.rectTransform.anchorMin.x + 0.05f);
    }

    private IEnumerator CurrentScrollEnumerator { get; set; }

    private AudioSourceComp CurrentPaperSrollSound { get; set; }
    public Coroutine Close(float duration)
    {
        OnScrollFinish();

        CurrentScrollEnumerator = Scroll(duration, 1);
        CurrentPaperSrollSound = AudioManager.Assets_Sounds_SoundSFX_Menu_SFX_PaperScroll_Close_wav.Play();

        return StartCoroutine(CurrentScrollEnumerator);
    }

    public Coroutine Open(float duration)
    {
        OnScrollFinish();
        
        CurrentScrollEnumerator = Scroll(duration, 0);
        CurrentPaperSrollSound = AudioManager.Assets_Sounds_SoundSFX_Menu_SFX_PaperScroll_Open_wav.Play();


        return StartCoroutine(CurrentScrollEnumerator);
    }

    private void OnScrollFinish()
    {
        if (CurrentScrollEnumerator != null)
            StopCoroutine(CurrentScrollEnumerator);

        CurrentScrollEnumerator = null;
        if (CurrentPaperSrollSound != null)
            CurrentPaperSrollSound.Stop();
    }

    IEnumerator Scroll(float duration, float target)
    {
        var startAmount = this.Amount;
        // t starts at the current Amount, or at 1 minus it when heading toward 0, so a tween
        // started midway does not take the full time.
        var t = startAmount;
        if (target < t)
        {
            t = 1 - t;
        }
        duration *= 0.5f; //half the scroll-duration used in the open/close corountines

        while (t < 1)
        {
            // Unscaled time keeps the tween running while the time scale is zero. With duration 1,
            // t goes from 0 to 1 in half a second.
            t += Time.unscaledDeltaTime/duration;
            Amount = MathfHelper.Herp(startAmount, target, t, 0.2f);
            yield return null;
        }

        OnScrollFinish();
    }
    
}
