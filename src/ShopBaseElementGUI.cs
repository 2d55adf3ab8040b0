/*
 * Base for the shop's main buttons, each carrying a speech bubble and a warn flag found as a child
 * named "Warn". A short tap invokes OnDoubleClick. Holding for half a second instead opens the
 * bubble, closes the other bubbles through ShopBaseGUI.HideBubbles, and hides it again after three
 * seconds. The subclasses override canShowWarn, warnPriority and warnTextKey to decide when the
 * flag shows and what the bubble says.
 */
using System.Collections;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    
public class ShopBaseElementGUI : Selectable
{
    #region Bubble64
    /// <summary>
    /// Visibility is the bubble's GameObject active state, so setting it to false also deactivates
    /// the bubble.
    /// </summary>
    bool visible
    {
        get { return Bubble.gameObject.activeSelf; }
        set { Bubble.gameObject.SetActive(value); }
    }
        
    bool transforming;
    bool buttonDown;
    public RectTransform Bubble;

    #endregion
    #region Warn
    protected HerpElement Warn;
    /// <summary>
    /// Может ли показать предупреждение флажком с цифрой
    /// </summary>
    protected virtual bool canShowWarn { get { return false; } }

    /// <summary>
    /// Высчитывает приоритет показа флажка
    /// </summary>
    public virtual int warnPriority { get { return 0; } }

    /// <summary>
    /// Опционалная подстановка для бабла
    /// </summary>
    public virtual string warnTextKey { get { return null; } }

    #endregion

    #region INPUT
    public override void OnPointerUp(PointerEventData eventData)
    {
        if (!IsInteractable()) return;
        
        if (buttonDown && eventData.eligibleForClick)
        {   
            // When released before the 0.5 s delay, the pending description is cancelled and the
            // tap counts as a click.
            CancelInvoke("ShowDescription");           
            Show(true);            
        }
        else
        {            
            Hide();
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (!IsInteractable()) return;
        
        buttonDown = true;
        CancelInvoke("ShowDescription");
        // ShowDescription and Hide are scheduled by string name, so renaming either method
        // silently breaks these timers.
        Invoke("ShowDescription", 0.5f);        
    }

    #endregion

    public void ShowDescription()
    {
        buttonDown = false;
        Show(false);
        ShopBaseGUI.HideBubbles(this);
    }

    #region Events
    public UnityEngine.Events.UnityEvent OnDoubleClick;

    public void Show(bool fromClick)
    {
        if (fromClick)
        {
            OnDoubleClick.Invoke();
        }
        else if (!visible && !transforming)
        {
            StartCoroutine(ShowCoroutine());
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Needs a child named "Warn" with both HerpElement and Button components. Its button
        // invokes OnDoubleClick only while this element is not interactable.
        Warn = this.transform.FindChild("Warn").GetComponent<HerpElement>();        
        var btn = Warn.gameObject.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(()=> {
            if (!IsInteractable()) OnDoubleClick.Invoke();
        });
    }

    /// <summary>
    /// Обновление состояния флажка с цифрой
    /// </summary>
    public void RefreshWarn()
    {
        if (canShowWarn) Warn.show();
        else Warn.Hide();
    }

    IEnumerator ShowCoroutine()
    {
        Warn.hide();
        transforming = true;
        visible = true;

        float t = 0;
        var scale = Vector3.zero;
        
        // The bubble text comes from the localized warnTextKey when a subclass supplies one,
        // otherwise from the key of the bubble's LanguageText.
        this.Bubble.GetComponentInChildren<Text>().text = warnTextKey != null ? 
            warnTextKey.LanguageManagerValue() :
            this.Bubble.GetComponentInChildren<LanguageText>().Key.Value;

        while (t < 1)
        {
            // Advancing at 5 per second, the grow animation lasts about 0.2 s.
            t += Time.deltaTime * 5;

            var berp = MathfHelper.Herp(0, 1, t, 0.2f);

            Vector3Extension.SetLocal(ref scale, berp, berp);
            Bubble.localScale = scale;

            yield return null;
        }
        
        visible = true;
        Vector3Extension.SetLocal(ref scale, 1, 1);
        Bubble.localScale = scale;

        transforming = false;
        
        // Closes on its own three seconds after fully opening; any Hide call cancels this.
        Invoke("Hide", 3);
    }

    /// <summary>
    /// With hideWarns set, the flag is hidden even when the bubble is already closed.
    /// </summary>
    public void Hide(bool hideWarns)
    {
        if (visible)
        {
            StartCoroutine(HideCoroutine(hideWarns));
        }
        else if (hideWarns)
        {
            Warn.hide();
        }
        
        CancelInvoke("Hide");
    }

    public void Hide()
    {
        if (visible)
        {
            StartCoroutine(HideCoroutine());
        }
        CancelInvoke("Hide");
    }

    protected virtual IEnumerator HideCoroutine(bool hideWarns = false)
    {
        if (hideWarns)
        {
            Warn.hide();
        }
        else
        {
            // Closing the bubble restores the flag that ShowCoroutine hid, if the warn condition
            // still holds.
            if (canShowWarn) Warn.show();
        }

        transforming = true;

        float t = 1;
        var scale = Vector3.zero;


        while (t > 0)
        {
            t -= Time.deltaTime * 5;

            var berp = MathfHelper.Herp(0, 1, t, 0.2f);

            Vector3Extension.SetLocal(ref scale, berp, berp);
            Bubble.localScale = scale;

            yield return null;
        }

        Vector3Extension.SetLocal(ref scale, 0, 0);
        Bubble.localScale = scale;

        visible = false;
        transforming = false;
    }
    #endregion

}
