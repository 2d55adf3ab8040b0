/*
 * Base class for singleton panels made of HerpElements. Show opens the panel once per cycle,
 * reparents it to a screen-space canvas, sets every element inactive and then shows them all,
 * waiting until none is transforming. Hide is refused while Transforming is set; otherwise it
 * hides the elements, deactivates the panel and runs the newest queued hide action. Subclasses
 * hook in through the virtual OnOpen, OnShow, OnShowFinished, OnHide, OnClose and OnHideFinished
 * methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class RalroRoPanel<T> : RalroRoSingleton<T> where T : RalroRoPanel<T>
{
    public Button ExitButton;
    public bool Visible;
    public bool IsOpen;

    public bool Transforming;

    /// <summary>
    /// Both arrays are filled on first access and never refreshed, so children added later are not
    /// included.
    /// </summary>
    HerpElement[] herpElements;
    Graphic[] canvasRenderes;

    public HerpElement[] HerpElements
    {
        get
        {
            if (herpElements == null)
            {
                herpElements = transform.GetComponentsInChildren<HerpElement>();
            }

            return herpElements;
        }
    }

    public Graphic[] CanvasRenderes
    {
        get
        {
            if (canvasRenderes == null)
            {
                canvasRenderes = GetComponentsInChildren<Graphic>();
            }

            return canvasRenderes;
        }
    }

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        if (ExitButton)
        {
            ExitButton.onClick.RemoveAllListeners();
            ExitButton.onClick.AddListener(OnExitButton);
        }
    }

    protected virtual void init()
    {
        // A Show during an animation skips the reparent and element reset, but still starts
        // another ShowCoroutine.
        if (Transforming)
        {
            return;
        }
        this.transform.SetParent(ScreenSpaceCanvas.Get(1000, true).transform, worldPositionStays: false);
        this.gameObject.SetActive(true);
        foreach (var hi in HerpElements)
        {
            hi.gameObject.SetActive(false);
        }
    }
    List<Action> hideActions = new List<Action>();
    public static void Show(bool useFade, bool useIntro, Action hideAction = null)
    {
        if (Instance.Visible)
        {
            return;
        }

        // An empty list starts a cycle: OnOpen runs, and the first entry calls OnClose followed by
        // the caller's action, combined into one delegate. Later Shows that pass an action just
        // append it.
        if (Instance.hideActions.Count == 0)
        {
            Instance.IsOpen = true;
            Instance.OnOpen();

            Instance.hideActions.Add(() =>
            {
                Instance.OnClose();
            });
            if (hideAction != null)
            {
                Instance.hideActions[0] += hideAction;
            }
        }
        else if (hideAction != null)
        {
            Instance.hideActions.Add(hideAction);
        }
        

        Instance.init();

        Instance.StartCoroutine(Instance.ShowCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        OnShow();
        Visible = true;
        Transforming = true;
        yield return StartCoroutine( OpenCoroutine());
        Transforming = false;
        OnShowFinished();
    }

    protected virtual void OnOpen()
    {
    }

    protected virtual void OnShow()
    {
        foreach (var r in CanvasRenderes)
        {
            // Sets full alpha on every Graphic's renderer, undoing any earlier fade on it.
            r.GetComponent<CanvasRenderer>().SetColor(r.color.SetAlpha(1));
        }
    }

    protected virtual void OnShowFinished()
    {
        
    }

    private IEnumerator OpenCoroutine()
    {
        Transforming = true;
        
        foreach (var he in Instance.HerpElements)
        {
            he.show();
        }

        while (HerpElements.Any(h => h.isTransforming))
        {
            yield return null;
        }
        Transforming = false;
    }

    public static void Hide()
    {
        if (Instance.Transforming) return;
        Instance.StartCoroutine(Instance.HideCoroutine());
    }

    /// <summary>
    /// Neither flag is read, so this comes down to the Transforming check and a call to Hide().
    /// </summary>
    public static void Hide(bool useFade, bool useIntro)
    {
        if (Instance.Transforming)
        {
            return;
        }
        Hide();
    }

    public static void Hide(bool useFade, bool useIntro, Action hideAction)
    {
        if (Instance.Transforming)
        {
            return;
        }

        if (hideAction != null)
        {
            Instance.hideActions.Add(hideAction);
        }
        Hide(useFade, useIntro);
    }

    /// <summary>
    /// The newest non-null hide action runs after the panel is deactivated. OnClose, held in the
    /// first entry, is reached only after the entries added after it are gone.
    /// </summary>
    private IEnumerator HideCoroutine()
    {
        Transforming = true;
        OnHide();
        yield return StartCoroutine(CloseCoroutine());

        cachedGameObject.SetActive(false);
        hideActions.Last(o=>o!=null)();
        hideActions.RemoveLast();
        

        Transforming = false;
        Visible = false;
        OnHideFinished();

    }

    protected virtual void OnHide()
    {
        

    }

    protected virtual void OnClose()
    {
        IsOpen = false;
    }

    protected virtual void OnHideFinished()
    {
    }

    private IEnumerator CloseCoroutine()
    {
        foreach (var he in Instance.HerpElements)
        {
            he.hide();
        }

        // wait till all elements are done
        while (HerpElements.Any(h => h.isTransforming))
        {
            yield return null;
        }
    }

    /// <summary>
    /// RalroRoAwake attaches this to ExitButton after clearing the button's runtime listeners.
    /// </summary>
    public void OnExitButton()
    {
        Hide();
    }
}
