/*
 * A yes/no popup singleton shown on a sort-order-1000 overlay canvas. Static Open resets the
 * buttons, fills the text from either a string plus a price or rows of objects, and wires each
 * button to clear isOpen before running its callback. It then places and mirrors the panel around
 * a viewport point. Show scales the panel in and waits for isOpen to turn false, then Hide scales
 * it out, clears the listeners and deactivates the object. isOpen is static and shared by all of
 * these steps.
 */
using System.Collections;
using RalroRo.Attributes;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "PopUpAsk")]
public class PopUpAskGUI : RalroRoSingleton<PopUpAskGUI>
{
    protected Canvas mainCanvas;

    /// <summary>
    /// Created on first use and cached. The check also recreates the canvas once the cached one has
    /// been destroyed.
    /// </summary>
    protected Canvas MainCanvas
    {
        get
        {
            if (!mainCanvas)
            {
                mainCanvas = OverlayCanvas.Get(1000, true);
            }
            return mainCanvas;
        }
    }

    private static bool isOpen = false;
    private static Vector2 currentPosition;
    public RectTransform Panel;

    private Image Mask;
    public Button NoButton;
    public Button YesButton;
    public RalroRoText Price;
    public TextWithImage textwithimage;
    private Vector2 currentScale;

    public IEnumerator Show()
    {
        var t = 0f;
        var scale = Vector3.zero;
        while (t < 1)
        {
            // t rises five per second, so the grow takes about 0.2 seconds, and the mask fades
            // toward half alpha along the way.
            t += Time.deltaTime*5;
            var berp = MathfHelper.Herp(0, 1, t, 0.2f);
            Vector3Extension.SetLocal(ref scale, berp*currentScale);
            Mask.color = Mask.color.SetAlpha(t/2);
            Panel.localScale = scale;
            yield return null;
        }
        // t overshoots 1 on the last frame, so the scale is set to its exact target here.
        Vector3Extension.SetLocal(ref scale, currentScale);
        Panel.localScale = scale;
        // Keeps the popup open until a button handler clears isOpen.
        while (isOpen)
        {
            yield return null;
        }

        StartCoroutine(Hide());
    }

    public IEnumerator Hide()
    {
        var t = 1f;
        RalroRoSingleton<PopUpAskGUI>.Instance.NoButton.onClick.RemoveAllListeners();
        RalroRoSingleton<PopUpAskGUI>.Instance.YesButton.onClick.RemoveAllListeners();
        var scale = Vector3.zero;
        while (t > 0)
        {
            t -= Time.deltaTime*5;
            var berp = MathfHelper.Herp(0, 1, t, 0.2f);
            Vector3Extension.SetLocal(ref scale, berp*currentScale);
            Mask.color = Mask.color.SetAlpha(t/2);
            Panel.localScale = scale;
            yield return null;
        }
        Vector3Extension.SetLocal(ref scale, 0, 0);
        Panel.localScale = scale;
        isOpen = false;
        RalroRoSingleton<PopUpAskGUI>.Instance.SetActive(false);
    }

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        Mask = GetComponent<Image>();
    }

    /// <summary>
    /// The quadrant of the viewport point sets the mirroring: the left half flips x and the upper
    /// half flips y. The height clamp leaves room for the panel: with parentHeight 1000 and height
    /// 200, a lower-half point is capped at y 0.8 and an upper-half point is raised to at least
    /// 0.2.
    /// </summary>
    public void Open(Vector2 viewPort)
    {
        var height = GetComponent<RectTransform>().sizeDelta.y;
        var parentHeight = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y;
        if (viewPort.x < .5f)
        {
            if (viewPort.y < .5f)
            {
                currentScale.x = -1;
                currentScale.y = 1;
                viewPort.y = Mathf.Min(viewPort.y, (parentHeight - height)/parentHeight);
            }
            else
            {
                currentScale.x = -1;
                currentScale.y = -1;
                viewPort.y = Mathf.Max(viewPort.y, height/parentHeight);
            }
        }
        else
        {
            if (viewPort.y < .5f)
            {
                currentScale.x = 1;
                currentScale.y = 1;
                viewPort.y = Mathf.Min(viewPort.y, (parentHeight - height)/parentHeight);
            }
            else
            {
                currentScale.x = 1;
                currentScale.y = -1;
                viewPort.y = Mathf.Max(viewPort.y, height/parentHeight);
            }
        }
        Panel.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        Panel.GetComponent<RectTransform>().anchorMax = viewPort;
        Panel.GetComponent<RectTransform>().anchorMin = viewPort;

        textwithimage.transform.localScale = currentScale;
        StartCoroutine(RalroRoSingleton<PopUpAskGUI>.Instance.Show());
    }

    void init()
    {
        // Only the first call while closed reparents and activates the popup, but listeners are
        // cleared on every call.
        if (!isOpen)
        {
            isOpen = true;
            cachedGameObject.SetActive(true);
            cachedTransform.SetParent(MainCanvas.transform, false);
        }
        NoButton.onClick.RemoveAllListeners();
        YesButton.onClick.RemoveAllListeners();
    }

    public static void Open(Vector2 viewPort, object item, UnityAction onYes, UnityAction onNo, Shop.Price price)
    {
        Instance.init();
        if (item is string)
        {
            RalroRoSingleton<PopUpAskGUI>.Instance.SetDescription((string) item, price);
        }
        else if (item is object[][])
        {
            RalroRoSingleton<PopUpAskGUI>.Instance.SetDescription((object[][]) item);
        }
        else
        {
            // Other item types are only logged. The buttons are still wired and the popup still
            // opens.
            Debug.Log(item.GetType());
        }
        // Each handler clears isOpen before its callback, which ends Show's wait and starts Hide.
        RalroRoSingleton<PopUpAskGUI>.Instance.NoButton.onClick.AddListener(() =>
        {
            isOpen = false;
            onNo();
        });
        RalroRoSingleton<PopUpAskGUI>.Instance.YesButton.onClick.AddListener(() =>
        {
            isOpen = false;
            onYes();
        });
        RalroRoSingleton<PopUpAskGUI>.Instance.Open(viewPort);
    }

    void SetDescription(string item, Shop.Price price)
    {
        textwithimage.Clear();
        textwithimage.AddLine(TextWithImageLineOption.MaxSize(300, -1), item);
        Price.text = price.TagFormattedPrice;
    }

    /// <summary>
    /// Each inner array becomes its own line, and Price keeps whatever it showed before.
    /// </summary>
    void SetDescription(object[][] item)
    {
        textwithimage.Clear();
        foreach (var o in item)
        {
            textwithimage.AddLine(TextWithImageLineOption.MaxSize(-1, 20), o);
        }
    }
}
