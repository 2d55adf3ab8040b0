/*
 * Base class for the shop's modal panels. Each panel is a singleton placed under a shared canvas,
 * and it animates its child HerpElement objects in and out with an optional backdrop fade. With
 * UseHolder set, the visible panels form one shared stack. Showing a new panel hides the visible
 * top panel and keeps it on the stack, and hiding the top panel pops it and shows the panel now on
 * top. While the holder reports translating, Show and Hide calls are ignored, so transitions
 * cannot overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopGUI<T> : RalroRoSingleton<T>, IPointerClickHandler, IShopPanel where T : ShopGUI<T>
{
    /// <summary>
    /// Lazily filled by MainCanvas; subclasses override MainCanvas to pick a different canvas.
    /// </summary>
    protected Canvas mainCanvas;

    public bool translatingSelf = false;
    public System.Action OnHideFinishedEvent = () => { };


    /// <summary>
    /// Direct children carrying HerpElement, collected at init; their percentage drives the show
    /// and hide animation.
    /// </summary>
    protected List<HerpElement> herpElements = new List<HerpElement>();


    public System.Action OnShowAction = () => { };

    public System.Action OnHideAction = () => { };

    public System.Action OnShowFinishedAction = () => { };

    public System.Action OnHideFinishedAction = () => { };

    protected virtual Canvas MainCanvas
    {
        get
        {
            if (!mainCanvas)
            {
                mainCanvas = ScreenSpaceCanvas.Get(1000);
            }

            return mainCanvas;
        }
    }

    public bool UseHolder = true;

    public float TranslateSpeed = 1.5f;

    public bool isVisible
    {
        get;
        set;
    }

    /// <summary>
    /// The backing field lives on ShopGUIHolder rather than in this generic class, so every
    /// ShopGUI&lt;T&gt; instantiation shares one stack instead of getting one per T.
    /// </summary>
    public static Stack<IShopPanel> ActivePanels
    {
        get
        {
            if (ShopGUIHolder.activePanels == null)
            {
                ShopGUIHolder.activePanels = new Stack<IShopPanel>();
            }

            return ShopGUIHolder.activePanels;
        }
    }

    /// <summary>
    /// Looks the component up on each access and may be null; every use is guarded.
    /// </summary>
    private Image backImage
    {
        get
        {
            return GetComponent<Image>();
        }
    }

    private bool m_GroupsAllowInteraction = true;
    /// <summary>
    /// Reused buffer for GetComponents, so the upward walk does not allocate a new list per
    /// transform.
    /// </summary>
    readonly List<CanvasGroup> m_CanvasGroupCache = new List<CanvasGroup>();

    /// <summary>
    /// Walks from this transform up through its parents, checking every CanvasGroup at each level.
    /// Any non-interactable group blocks interaction. The walk stops at the first level that has a
    /// non-interactable group or a group that ignores parent groups, after all groups on that level
    /// are checked. The result gates OnPointerClick; for example, a parent group with interactable
    /// false makes clicks on this panel do nothing.
    /// </summary>
    protected void OnCanvasGroupChanged()
    {
        // Figure out if parent groups allow interaction
        var groupAllowInteraction = true;
        var t = transform;
        while (t != null)
        {
            t.GetComponents(m_CanvasGroupCache);
            var shouldBreak = false;
            for (var i = 0; i < m_CanvasGroupCache.Count; i++)
            {
                // if the parent group does not allow interaction
                // we need to break
                if (!m_CanvasGroupCache[i].interactable)
                {
                    groupAllowInteraction = false;
                    shouldBreak = true;
                }
                // if this is a 'fresh' group, then break
                // as we should not consider parents
                if (m_CanvasGroupCache[i].ignoreParentGroups)
                    shouldBreak = true;
            }
            if (shouldBreak)
                break;

            t = t.parent;
        }

        if (groupAllowInteraction != m_GroupsAllowInteraction)
        {
            m_GroupsAllowInteraction = groupAllowInteraction;
        }
    }


    /// <summary>
    /// Clicking the panel's own surface closes it with showPrevious true, so the panel below on the
    /// stack comes back.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (m_GroupsAllowInteraction)
        {
            Hide();
        }
    }

    /// <summary>
    /// Moves the panel under MainCanvas without keeping its world position, collects only immediate
    /// children that have a HerpElement, and then deactivates them and disables the backdrop so the
    /// panel starts hidden.
    /// </summary>
    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        Instance.transform.SetParent(MainCanvas.transform, false);

        foreach (var trans in transform)
        {
            if (((Transform)trans).gameObject.GetComponent<HerpElement>())
            {
                herpElements.Add(((Transform)trans).gameObject.GetComponent<HerpElement>());
            }
        }

        if (herpElements.Count == 0)
        {
            UnityEngine.Debug.Log("Panel does not have any herp elements! " + name);
        }

        SetElementsActive(false);

        if (backImage)
        {
            backImage.enabled = false;
        }
    }

    /// <summary>
    /// The hook runs before the elements are switched on, so an override sees them still inactive.
    /// </summary>
    protected void SetElementsActive(bool active)
    {
        if (active)
        {
            OnElementsEnabled();
        }

        herpElements.ForEach(h => h.gameObject.SetActive(active));
    }

    public virtual void OnElementsEnabled()
    {

    }

    public virtual void Show(bool useFade = false)
    {
        InternalShow(useFade);
    }


    /// <summary>
    /// Stack rules: if this panel is not on top, a visible top panel is hidden with showPrevious
    /// false so it stays on the stack, and this instance is pushed. If it is already on top but
    /// hidden, it is shown again without a second push. If it is on top and visible, nothing
    /// happens. Without the holder, no stack or transition tracking is used.
    /// </summary>
    void InternalShow(bool useFade = false)
    {
        if (UseHolder && ShopGUIHolder.translating)
            return;

        cachedTransform.SetAsLastSibling();

        if (UseHolder)
        {
            if (ActivePanels.Count == 0 || ActivePanels.Peek() != this)
            {
                if (ActivePanels.Count > 0 && ActivePanels.Peek().isVisible)
                {
                    ActivePanels.Peek().Hide(false);
                }

                ActivePanels.Push(Instance);
                translatingSelf = true;
                ShopGUIHolder.translatingPanels.Add(this);
                StartCoroutine(ShowCoroutine(useFade));
            }
            else if (!ActivePanels.Peek().isVisible)
            {
                translatingSelf = true;
                ShopGUIHolder.translatingPanels.Add(this);
                StartCoroutine(ShowCoroutine(useFade));
            }
        }
        else
        {
            translatingSelf = true;
            StartCoroutine(ShowCoroutine(useFade));
        }
    }


    /// <summary>
    /// Progress rises by unscaled time, so the animation also runs when timeScale is 0; at the
    /// default speed of 1.5 it takes about 0.67 seconds. On the final frame the value passed to the
    /// elements can slightly exceed 1.
    /// </summary>
    IEnumerator ShowCoroutine(bool useFade = false)
    {
        translatingSelf = true;

        Instance.SetElementsActive(true);

        isVisible = true;

        if (backImage)
        {
            backImage.enabled = true;
        }

        OnShow();

        float percentage = 0;

        // Fading needs an Image on this object; without one, only the elements animate.
        useFade = useFade && GetComponent<Image>();
        Color fromColor = Color.black;
        Color toColor = Color.black;

        if (useFade)
        {
            fromColor = GetComponent<Image>().color;
            toColor = useFade ? Color.black.SetAlpha(0.5f) : Color.black.SetAlpha(0f);
        }

        while (percentage < 1f)
        {
            percentage += Time.unscaledDeltaTime * TranslateSpeed;

            if (useFade)
            {
                GetComponent<Image>().color = Color.Lerp(fromColor, toColor, percentage);
            }

            foreach (var element in herpElements)
                element.percentage = percentage;

            yield return null;
        }

        translatingSelf = false;

        if (useFade)
        {
            GetComponent<Image>().color = toColor;
        }

        if (UseHolder)
            ShopGUIHolder.translatingPanels.Remove(this);

        OnShowFinished();
    }


    public virtual void OnShow()
    {
        OnShowAction();
    }

    public virtual void OnHide()
    {
        OnHideAction();
    }

    /// <summary>
    /// Only showPrevious true pops the stack. InternalShow calls this with false when another panel
    /// covers this one, so the covered panel stays on the stack and can be restored later.
    /// </summary>
    public void Hide(bool showPrevious = true)
    {

        if (UseHolder && ShopGUIHolder.translating)
            return;

        if (UseHolder)
        {
            ShopGUIHolder.translatingPanels.Add(this);
            if (showPrevious)
            {
                ActivePanels.Pop();
            }
        }

        translatingSelf = true;
        StartCoroutine(HideCoroutine(showPrevious));
    }
    /// <summary>
    /// Mirrors ShowCoroutine, counting the progress down from 1 to 0 and fading the backdrop to
    /// transparent black.
    /// </summary>
    IEnumerator HideCoroutine(bool showPrevious)
    {
        translatingSelf = true;

        float percentage = 1f;

        OnHide();

        var t = GetComponent<Image>();

        Color fromColor = Color.black;
        Color toColor = Color.black;

        if (t)
        {
            fromColor = GetComponent<Image>().color;
            toColor = Color.black.SetAlpha(0f);
        }

        while (percentage > 0f)
        {
            percentage -= Time.unscaledDeltaTime * TranslateSpeed;

            if (t)
            {
                GetComponent<Image>().color = Color.Lerp(fromColor, toColor, 1f - percentage);
            }

            foreach (var element in herpElements)
                element.percentage = percentage;

            yield return null;
        }

        // After the elements are off and this panel leaves the transition set, the panel now on
        // top of the stack is shown again. Because Hide already popped this panel, that is the one
        // beneath it.
        SetElementsActive(false);

        if (t)
        {
            GetComponent<Image>().color = toColor;
        }

        if (UseHolder)
        {
            ShopGUIHolder.translatingPanels.Remove(this);

            if (ActivePanels.Count > 0 && showPrevious)
            {
                ActivePanels.Peek().Show(false);
            }
        }

        if (backImage)
        {
            backImage.enabled = false;
        }

        // Visibility and translatingSelf are cleared only after both hide callbacks have run.
        isVisible = false;
        OnHideFinishedEvent();
        OnHideFinished(showPrevious);

        translatingSelf = false;
    }

    public virtual void OnHideFinished(bool showPrevious)
    {
        OnHideFinishedAction();
    }


    public virtual void OnShowFinished()
    {
        OnShowFinishedAction();
    }
}
