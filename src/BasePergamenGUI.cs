using System;
using UnityEngine;

/// <summary>
/// A panel on a parchment: its paper unrolls as it shows and rolls up as it hides. Show and Hide
/// take custom, the action that runs when the panel hides, as hideAction does for the panel's own
/// Show and Hide. A panel of several pages sets Pages before init, which shows the first.
/// </summary>
public class BasePergamenGUI<T> : RalroRoPanel<T> where T : BasePergamenGUI<T>
{
    public PegamenGUI Paper;

    /// <summary>
    /// Seconds the paper takes to unroll or roll up.
    /// </summary>
    public float PaperDuration = 0.66f;

    protected RectTransform[] Pages;

    protected int CurrentPage;

    public static void Show(bool useFade = true, Action custom = null)
    {
        Show(useFade, true, custom);
    }

    public static void Hide(bool useFade = true, Action custom = null)
    {
        Hide(useFade, true, custom);
    }

    protected override void init()
    {
        // A panel in the middle of its animation is left as it is, as the base does.
        if (Transforming)
        {
            return;
        }
        base.init();
        ShowPage(0);
    }

    /// <summary>
    /// Shows the page at the index and hides the others.
    /// </summary>
    public void ShowPage(int index)
    {
        if (Pages == null)
        {
            return;
        }
        CurrentPage = index;
        for (int i = 0; i < Pages.Length; i++)
        {
            Pages[i].gameObject.SetActive(i == index);
        }
    }

    /// <summary>
    /// The next page, after the last the first again.
    /// </summary>
    public void NextPage()
    {
        if (Pages != null && Pages.Length > 0)
        {
            ShowPage((CurrentPage + 1) % Pages.Length);
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
        if (Paper != null)
        {
            // Starts rolled up.
            Paper.Amount = 1;
            Paper.Open(PaperDuration);
        }
    }

    protected override void OnHide()
    {
        base.OnHide();
        if (Paper != null)
        {
            Paper.Close(PaperDuration);
        }
    }
}
