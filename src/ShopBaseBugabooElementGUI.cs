/*
 * The warn flag is allowed only when no bugaboo search exists or the current one has finished.
 */
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

    
public class ShopBaseBugabooElementGUI : ShopBaseElementGUI
{
    protected override bool canShowWarn
    {
        get
        {
            return Inventory.CurrentBugabooSearch == null || 
                Inventory.CurrentBugabooSearch.Finished;
        }
    }
}
