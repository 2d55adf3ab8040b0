/*
 * Static base-screen widget for the running repair. While Repairer.CurrentRepair is set, show
 * displays it with the item's icon; clicking opens ShopRepairGUI, and the repair-finished event
 * hides it. As in the bugaboo widget, Update draws from a cached flag that only show and
 * OnItemRepaired refresh.
 */
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    
public class ShopBaseCurrentRepair : ShopBaseStaticElementGUI, IPointerClickHandler
{
    public Text Time;
    public Image Icon;
    public Image Timer;

    private bool _hasItemToRepair = false;
    private bool hasItemToRepair
    {
        get
        {
            _hasItemToRepair = Repairer.CurrentRepair != null;

            return _hasItemToRepair;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        RalroRoSingleton<ShopRepairGUI>.Instance.Show();
    }

    protected void OnEnable()
    {
        // Removing the handler first keeps repeated enables from doubling it.
        Repairer.OnItemRepairFinished -= this.OnItemRepaired;
        Repairer.OnItemRepairFinished += this.OnItemRepaired;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Repairer.OnItemRepairFinished -= this.OnItemRepaired;
    }

    public override void show(TweenRunner<ActionTween> tween = null)
    {
        if (hasItemToRepair)
        {
            base.show();

            Icon.sprite = Repairer.CurrentRepair.Item.Sprite;
        }
        else
            hide();
    }

    void OnItemRepaired (Shop.PurchasedItem purchasedItem)
    {
        this.hide();
        _hasItemToRepair = hasItemToRepair;
        ShopBaseGUI.RefreshWarns();
    }

    public void Update()
    {
        if (_hasItemToRepair)
        {
            var ts = Repairer.CurrentRepair.RepairTimeRemained;

            this.Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours + ts.Days * 24, ts.Minutes, ts.Seconds);
            // The fill follows the item's durability, not the time remaining.
            this.Timer.fillAmount = Repairer.CurrentRepair.normalizedDurability;
        }
    }
}
