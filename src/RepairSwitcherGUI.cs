/*
 * Lays out one row per damaged item that is available for repair, in a horizontal strip, reusing a
 * pool of row objects. The prefab itself is the first pooled row, added in Awake. Refresh creates
 * rows only when the pool runs short and hides the surplus. It then sizes the content node so the
 * scroll rect spans every row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RepairSwitcherGUI : MonoBehaviour
{
    public UnityEngine.UI.ScrollRect SRect;
    public RepairSwitcherItemGUI Prefab;
    public RectTransform ElementsNode;

    List<RepairSwitcherItemGUI> items = new List<RepairSwitcherItemGUI>();

    // Use this for initialization
    public void Awake()
    {
        items.Add(Prefab);
    }

    public void Refresh()
    {
        var ai = Inventory.AvailableDamagedItems;

        // With no damaged items available, the whole switcher is hidden.
        if (ai.Count < 1)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        float width = Prefab.GetComponent<RectTransform>().rect.width;
        for (int i = 0; i < ai.Count; i++)
        {
            RepairSwitcherItemGUI copy;
            // Pool slots are filled in order, so the pool is only short exactly when the index
            // reaches its count, and a new copy is made then.
            if (items.Count == i)
            {
                copy = Instantiate(Prefab);
                copy.GetComponent<RectTransform>().SetParent(ElementsNode, false);
                items.Add(copy);
            }
            else
            {
                copy = items[i];
                copy.cachedGameObject.SetActive(true);
            }

            // Rows sit side by side at the prefab's width: with a width of 200, the third row is
            // placed at x 400.
            copy.GetComponent<RectTransform>().localPosition = copy.GetComponent<RectTransform>().localPosition.SetX(width * i);
            copy.Setup(ai[i]);
        }

        for (int i = ai.Count; i < items.Count; i++)
            items[i].cachedGameObject.SetActive(false);

        // The content width is the row count times the row width, so three rows of 200 place the
        // right edge 600 past the left edge.
        ElementsNode.offsetMax = ElementsNode.offsetMax.SetX(ElementsNode.offsetMin.x + width * ai.Count);
    }
}
