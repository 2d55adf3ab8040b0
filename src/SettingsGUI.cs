/*
 * Settings panel loaded from a prefab. Before base init runs, it sets Pages to the general page
 * and then the control page.
 */
using RalroRo.Attributes;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/SettingsGUI")]
public class SettingsGUI : BasePergamenGUI<SettingsGUI>
{
    public RectTransform GeneralSettingsPage;
    public RectTransform ControlSettingsPage;


    protected override void init()
    {
        Pages = new RectTransform[] { GeneralSettingsPage, ControlSettingsPage };
        base.init();
    }
}
