using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State shared by every stacked shop panel (ShopGUI&lt;T&gt;): the stack of opened panels, the top
/// one being shown, and the panels whose show or hide animation is running. While any panel
/// animates, new show and hide requests are dropped. A scene load leaves the panels of the old
/// scene behind, so both are emptied then.
/// </summary>
public static class ShopGUIHolder
{
    public static Stack<IShopPanel> activePanels;

    public static readonly List<IShopPanel> translatingPanels = new List<IShopPanel>();

    public static bool translating
    {
        get
        {
            return translatingPanels.Count > 0;
        }
    }

    [RuntimeInitializeOnLoadMethod]
    static void Init()
    {
        CoroutineHandler.OnLevelWasLoadedEvent -= Clear;
        CoroutineHandler.OnLevelWasLoadedEvent += Clear;
    }

    public static void Clear()
    {
        if (activePanels != null)
        {
            activePanels.Clear();
        }

        translatingPanels.Clear();
    }
}
