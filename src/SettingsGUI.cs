using RalroRo.Attributes;
using UnityEngine;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/SettingsGUI")]
public class SettingsGUI : BasePergamenGUI<SettingsGUI>
{
    public RectTransform GeneralSettingsPage;
    public RectTransform ControlSettingsPage;


    protected override void init()
    {
        // Only the general page is registered, so the control settings page is never paged to by
        // the base class.
        Pages = new RectTransform[] { GeneralSettingsPage };
        base.init();
    }
}
