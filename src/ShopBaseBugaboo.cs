/*
 * Static base-screen widget, shown only while a bugaboo search exists and has not finished;
 * clicking it opens ShopAskGUI. show and OnSearchFinished recompute the running flag, while Update
 * reads only the cached copy to draw the countdown and fill. The timer therefore runs only after
 * one of those two has evaluated the property.
 */
using System;
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    
public class ShopBaseBugaboo : ShopBaseStaticElementGUI, IPointerClickHandler
{
    public Text Time;
    public Image Timer;

    private bool _bugabooRobbing = false;
    private bool bugabooRobbing
    {
        get
        {
            // The getter also writes the backing field, and that is the only way the cache read by
            // Update changes.
            _bugabooRobbing = Inventory.CurrentBugabooSearch != null && 
                !Inventory.CurrentBugabooSearch.Finished;

            return _bugabooRobbing;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        RalroRoSingleton<ShopAskGUI>.Instance.Show();
    }

    protected void OnEnable()
    {
        BugabooSearcher.OnSearchFinished -= this.OnSearchFinished;
        BugabooSearcher.OnSearchFinished += this.OnSearchFinished;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        BugabooSearcher.OnSearchFinished -= this.OnSearchFinished;
    }

    public override void show(TweenRunner<ActionTween> tween = null)
    {
        if (bugabooRobbing)
            base.show();
        else
            hide();
    }
    
    void OnSearchFinished (Shop.BugabooStealAction action)
    {
        this.hide();
        // Assigning the property to its own backing field simply refreshes the cache through the
        // getter.
        _bugabooRobbing = bugabooRobbing;
        ShopBaseGUI.RefreshWarns();
    }
    public void Update()
    {
        if (_bugabooRobbing)
        {
            var ts = new DateTime(Inventory.CurrentBugabooSearch.FinishTime) - DateTime.UtcNow;

            this.Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours + ts.Days * 24, ts.Minutes, ts.Seconds);
            this.Timer.fillAmount = Inventory.CurrentBugabooSearch.normalizedTimeLeft;
        }
    }
}
