/*
 * Shows a single popup description panel near a viewport point, filled from a plain string or a
 * LanguageKey, and animates it by growing and shrinking its transform scale. TryToOpen watches a
 * pointer press for half a second. An early release that is not a drag shows a hint, and a press
 * still eligible after the wait opens the panel. Open parents the panel to a canvas, stores the
 * callbacks and fills the text. CalculateScale then picks a mirrored quadrant and anchor, and Show
 * grows the panel, waits for the chosen dismiss condition and chains into Hide. CurrentCoroutine
 * holds the running Show or Hide, so a new open or a level load can stop it first.
 */
using RalroRo.Attributes;
using RalroRo.Helpers;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "DescriptionGUIBase", DontDestroyOnLoad = false)]
public class DescriptionGUIBase<T> : RalroRoSingleton<T>, IPointerClickHandler where T : DescriptionGUIBase<T> {

    /// <summary>
    /// Picks what Show waits for between growing and shrinking; Exit also shows CloseButton and
    /// hides Quote.
    /// </summary>
    public enum DismissType { MouseUp, NextDown, For5Sec, Exit, UserTrigger }
    /// <summary>
    /// Read by Show to enable parallax and reset to false by Hide, so it must be set again before
    /// each open that wants it.
    /// </summary>
    public static bool UseParallax;
    /// <summary>
    /// One-shot offset: CalculateScale copies it into CalculatedOffsetRadius with
    /// quadrant-dependent signs and then zeroes it.
    /// </summary>
    public static float OffsetRadius;
    /// <summary>
    /// Added to the viewport point by every Move, so later Move calls keep the offset side chosen
    /// by the last CalculateScale.
    /// </summary>
    private static Vector2 CalculatedOffsetRadius;
    protected Action OnClickAction, OnCloseAction;
    protected Canvas mainCanvas;
    private Parallax _parallax;
    /// <summary>
    /// isOpen is set by Init and cleared at the end of Hide; hiding is true only while Hide runs,
    /// which makes OnLevelLoad leave that hide alone.
    /// </summary>
    private bool isOpen, hiding;
    protected Vector3 currentPosition;
    /// <summary>
    /// Holds ±1 per axis from CalculateScale; the animations multiply it, so a negative axis
    /// mirrors the panel toward the screen's free side.
    /// </summary>
    protected Vector2 currentScale;
    public TextWithImage textwithimage;
    public Button CloseButton;
    private Coroutine CurrentCoroutine;
    public Image Quote;
    private bool userTriggeredClose;


    /// <summary>
    /// Forwards clicks on the panel to the click callback stored by the latest Open, if any.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) {
        if (OnClickAction != null) {
            OnClickAction();
        }
    }

    protected virtual int headerFontSize { get { return 21; } }

    protected virtual int descriptionFontSize { get { return 18; } }

    protected virtual int maxPanelWidth { get { return 480; } }

    /// <summary>
    /// Viewport fractions that split the screen into the four placement quadrants used by
    /// CalculateScale.
    /// </summary>
    protected virtual float viewPortXThreshold { get { return 0.5f; } }

    protected virtual float viewPortYThreshold { get { return 0.5f; } }

    /// <summary>
    /// Lazily takes the ScreenSpaceCanvas with sorting order 1010 and matchWidthOrHeight 0 as the
    /// default parent.
    /// </summary>
    protected virtual Canvas MainCanvas {
        get {
            if (!mainCanvas) {
                mainCanvas = ScreenSpaceCanvas.Get(1010,false);    
            }
            return mainCanvas;
        }
    }

    /// <summary>
    /// Adds the Parallax component on first access and sets both distances to 1.
    /// </summary>
    public Parallax parallax {
        get {
            if (!_parallax) {
                _parallax = cachedGameObject.AddComponent<Parallax>();
                _parallax.distanceX = 1f;
                _parallax.distanceY = 1f;
            }
            return _parallax;
        }
    }

    public override void OnSingletonInitComplete() {
        base.OnSingletonInitComplete();
        // Removing before adding keeps a repeated init from subscribing twice.
        GameManager.OnLevelLoadStarted -= OnLevelLoad;
        GameManager.OnLevelLoadStarted += OnLevelLoad;
    }

    public override void OnDestroy() {
        base.OnDestroy();
        GameManager.OnLevelLoadStarted -= OnLevelLoad;
    }

    /// <summary>
    /// Stops any running Show so it cannot start its own Hide later, then shrinks the panel if it
    /// is open; an ongoing Hide is left to finish and fire the close callback.
    /// </summary>
    public void OnLevelLoad() {
        if (!hiding) {
            if (CurrentCoroutine != null) {
                StopCoroutine(CurrentCoroutine);
            }

            if (isOpen) {
                CurrentCoroutine = StartCoroutine(Hide());
            }
        }
    }

    public IEnumerator Show(DismissType dType) {

        userTriggeredClose = false;

        if (UseParallax) {
            parallax.enabled = true;
        }

        float t = 0;
        Vector3 scale = Vector3.zero;

        while (t < 1) {
            // Rate 5 per unscaled second makes the grow take about 0.2 s, even while
            // Time.timeScale is 0.
            t += Time.unscaledDeltaTime * 5;
            float berp = MathfHelper.Herp(0, 1, t);
            Vector3Extension.SetLocal(ref scale, berp * currentScale);
            cachedTransform.localScale = scale;
            yield return null;
        }
        // Clears X presses made during the grow, so only presses after it count for Exit.
        xPressed = false;
        // Snaps to the exact full scale, because t usually overshoots 1 on the last frame.
        Vector3Extension.SetLocal(ref scale, currentScale);
        cachedTransform.localScale = scale;

        switch (dType) {
            case DismissType.MouseUp:
                // MouseUp waits until the left button is released.
                while (Input.GetMouseButton(0)) {
                    yield return null;
                }
                break;
            case DismissType.NextDown:

                while (!Input.GetMouseButton(0) && !Input.anyKey) {
                    yield return null;
                }
                break;
            case DismissType.Exit:

                // Exit ends on the X button (OnXButton) or any left-button press.
                while (!xPressed && !Input.GetMouseButton(0)) {
                    yield return null;
                }
                break;
            case DismissType.For5Sec:
                // WaitForSeconds counts scaled time, unlike the unscaled animations.
                yield return new WaitForSeconds(5);
                break;
            case DismissType.UserTrigger:
                // UserTrigger ends only when Close sets userTriggeredClose.
                while (!userTriggeredClose) {
                    yield return null;
                }
                break;
        }

        userTriggeredClose = false;

        xPressed = false;
        // Stored so a later open or level load can stop the shrink.
        CurrentCoroutine = StartCoroutine(Hide());
    }

    private bool xPressed;

    public void OnXButton() {
        xPressed = true;
    }

    public IEnumerator Hide() {
        hiding = true;

        float t = 1;
        Vector3 scale = Vector3.zero;
        while (t > 0) {
            // Mirrors the grow: t falls from 1 at 5 per unscaled second, about 0.2 s.
            t -= Time.unscaledDeltaTime * 5;
            float berp = MathfHelper.Herp(0, 1, t);
            Vector3Extension.SetLocal(ref scale, berp * currentScale);
            cachedTransform.localScale = scale;

            yield return null;
        }
        // Ends fully collapsed, since the last step usually leaves t below 0.
        Vector3Extension.SetLocal(ref scale, 0, 0);
        cachedTransform.localScale = scale;

        if (UseParallax) {
            parallax.enabled = false;
        }
        UseParallax = false;
        isOpen = false;

        // hiding is cleared before the close callback, so a callback that opens the panel again
        // finds it in a closed, non-hiding state.
        hiding = false;
        if (OnCloseAction != null) {
            OnCloseAction();
        }
    }

    /// <summary>
    /// Runs the wait on CoroutineHandler, because the panel's own GameObject may still be inactive
    /// before Init activates it.
    /// </summary>
    public static void TryToOpen(PointerEventData eventData, object item, Action closeAction = null, Action clickAction = null, bool showHelpMessage = true, Action onSuccess = null) {
        CoroutineHandler.Instance.StartCoroutine(Instance.WaitForDescription(eventData, item, closeAction, clickAction, showHelpMessage, onSuccess));
    }

    private IEnumerator WaitForDescription(PointerEventData eventData, object item, Action closeAction = null, Action clickAction = null, bool showHelpMessage = true, Action onSuccess = null) {
        float t = 0;
        bool eligibleForShow = showHelpMessage;
        while (t < 0.5f) {
            // eligibleForClick turning false means the press ended or became a drag; a drag only
            // cancels the hint and keeps waiting.
            if (!eventData.eligibleForClick && eligibleForShow) {
                if (!eventData.dragging) {
                    ShowHint();
                    yield break;
                }

                eligibleForShow = false;
            }

            t += Time.unscaledDeltaTime;
            yield return null;
        }

        // A press still eligible after 0.5 s counts as a hold and opens the panel at the press
        // point, always with MouseUp dismissal.
        if (eventData.eligibleForClick) {
            Open(eventData.enterEventCamera.ScreenToViewportPoint(eventData.pressPosition), DismissType.MouseUp, item, null, closeAction, clickAction);
            if (onSuccess != null) {
                onSuccess();
            }
        }

        // Consumes the press so its release is not also handled as a click.
        eventData.eligibleForClick = false;
    }

    protected virtual void ShowHint() {

    }

    /// <summary>
    /// Item types other than string and LanguageKey leave the previous text in place.
    /// </summary>
    protected virtual void SetDescriptionFromType(object item) {
        if (item is string) {
            Instance.SetDescription((string)item);
        } else if (item is LanguageKey) {
            Instance.SetDescription((LanguageKey)item);
        }
    }

    /// <summary>
    /// Init returns true in both of its branches, so the callbacks, text and show always run.
    /// </summary>
    public static void Open(Vector3 viewPort, DismissType dType, object item, Canvas canvas = null, Action closeAction = null, Action clickAction = null) {
        if (Instance.Init(canvas)) {
            Instance.OnClickAction = clickAction;
            Instance.OnCloseAction = closeAction;
            Instance.SetDescriptionFromType(item);
            Instance.open(viewPort, dType);
        }
    }

    /// <summary>
    /// Only sets the flag; it closes the panel only when it was shown with DismissType.UserTrigger.
    /// </summary>
    public static void Close() {
        (Instance).userTriggeredClose = true; 
    }

    private void open(Vector3 viewPort) {
        open(viewPort, DismissType.MouseUp);
    }

    /// <summary>
    /// Both anchors get the same point, pinning the panel's anchor to that fraction of its parent.
    /// </summary>
    public static void Move(Vector2 viewPort) {

        Instance.GetComponent<RectTransform>().anchorMax = viewPort + CalculatedOffsetRadius;
        Instance.GetComponent<RectTransform>().anchorMin = viewPort + CalculatedOffsetRadius;
    }

    /// <summary>
    /// Editor aid that repeatedly places the panel at random viewport points every 0.3 s until
    /// StopValidate.
    /// </summary>
    [ContextMenu("Validate")]
    public void Validate() {
        validation = validationEnumerator();
        StartCoroutine(validation);
    }

    private IEnumerator validation;

    [ContextMenu("Stop Validate")]
    public void StopValidate() {
        // Also stops any running Show or Hide on this object.
        StopAllCoroutines();
    }

    [ExecuteInEditMode]
    private IEnumerator validationEnumerator() {

        while (true) {
            CalculateScale(new Vector2(UnityEngine.Random.value, UnityEngine.Random.value));
            cachedTransform.localScale = currentScale;
            yield return new WaitForSeconds(0.3f);
        }
    }

    private void open(Vector3 viewPort, DismissType dType) {
        CloseButton.gameObject.SetActive(dType == DismissType.Exit);
        Quote.gameObject.SetActive(dType != DismissType.Exit);

        CalculateScale(viewPort);

        if (CurrentCoroutine != null) {
            StopCoroutine(CurrentCoroutine);
        }
        // Replaces any running Show or Hide, so a reopen restarts the grow from zero.
        CurrentCoroutine = StartCoroutine(Show(dType));
    }

    /// <summary>
    /// Example with a 1024-wide canvas and a 600-wide panel at viewport x 0.45, which is below 0.5:
    /// the panel is mirrored to extend rightward. x is clamped to min(0.45, (1024-600)/1024 ≈
    /// 0.414), so the panel stays inside the canvas. The right-hand cases instead use max(x,
    /// panelWidth/canvasWidth).
    /// </summary>
    protected virtual void CalculateScale(Vector3 viewPort) {

        mainCanvas = MainCanvas;
        float canvasHeight = MainCanvas.GetComponent<RectTransform>().rect.height;
        float canvasWidth = MainCanvas.GetComponent<RectTransform>().rect.width;
        float panelHeight = GetComponent<RectTransform>().rect.height;
        float panelWidth = GetComponent<RectTransform>().rect.width;

        // Keeps the divisions below finite when the canvas rect has zero size.
        canvasHeight = Mathf.Clamp(canvasHeight, 1, 100000);
        canvasWidth = Mathf.Clamp(canvasWidth, 1, 100000);

        if (viewPort.x < viewPortXThreshold) {
            if (viewPort.y < viewPortYThreshold) {

                currentScale.x = -1f;
                currentScale.y = 1f;
                viewPort.x = Mathf.Min(viewPort.x, (canvasWidth - panelWidth) / canvasWidth);
                viewPort.y = Mathf.Min(viewPort.y, (canvasHeight - panelHeight) / canvasHeight);
                CalculatedOffsetRadius = new Vector2(OffsetRadius, OffsetRadius);

            } else {

                currentScale.x = -1f;
                currentScale.y = -1f;
                viewPort.x = Mathf.Min(viewPort.x, (canvasWidth - panelWidth) / canvasWidth);
                viewPort.y = Mathf.Max(viewPort.y, panelHeight / canvasHeight);
                CalculatedOffsetRadius = new Vector2(OffsetRadius, -OffsetRadius);
            }

        } else {
            if (viewPort.y < viewPortYThreshold) {
                currentScale.x = 1f;
                currentScale.y = 1f;
                viewPort.x = Mathf.Max(viewPort.x, panelWidth / canvasWidth);
                viewPort.y = Mathf.Min(viewPort.y, (canvasHeight - panelHeight) / canvasHeight);
                CalculatedOffsetRadius = new Vector2(-OffsetRadius, OffsetRadius);
            } else {
                currentScale.x = 1f;
                currentScale.y = -1f;
                viewPort.x = Mathf.Max(viewPort.x, panelWidth / canvasWidth);
                viewPort.y = Mathf.Max(viewPort.y, panelHeight / canvasHeight);
                CalculatedOffsetRadius = new Vector2(-OffsetRadius, -OffsetRadius);
            }
        }

        OffsetRadius = 0;

        // Zeroing anchoredPosition places the pivot exactly on the anchor point that Move sets.
        GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        Move(viewPort);
        GetComponent<RectTransform>().position = GetComponent<RectTransform>().position.SetZ(0);
        // Giving the text the same ±1 flip as the panel cancels the mirroring for the text, so it
        // still reads normally.
        textwithimage.transform.localScale = currentScale;
    }

    /// <summary>
    /// Activates the panel and reparents it to the given canvas or MainCanvas without keeping world
    /// position; marks it open.
    /// </summary>
    protected bool Init(Canvas canvas) {
        SetActive(true);
        cachedTransform.SetParent(canvas ? canvas.transform : MainCanvas.transform, false);

        if (!isOpen) {
            isOpen = true;
            return true;
        } else {
            return true;
        }
    }

    private void SetDescription(LanguageKey key) {
        textwithimage.Clear();
        // Each object[] element becomes one line of the text widget.
        foreach (object[] line in key.elements) {
            textwithimage.AddLine(line);
        }
    }

    private void SetDescription(string item) {
        textwithimage.Clear();
        // A plain string becomes a single line at descriptionFontSize.
        textwithimage.AddLine(TextWithImageLineOption.SetFontSize(descriptionFontSize), item);
    }
}
