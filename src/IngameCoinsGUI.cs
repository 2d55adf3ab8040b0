/*
 * Keeps the in-game coin label in step with GameControl's coin changes and can make its icon pop.
 */
using RalroRo.Helpers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class IngameCoinsGUI : RalroRoSingleton<IngameCoinsGUI>
{
    public Text text;

    public RectTransform Icon;
    public HerpPanel Panel;

    int coins;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        // Removing the handler before adding it keeps a repeated init from subscribing it twice.
        GameControl.Instance.OnCoinsChanged -= OnCoinsChanged;

        GameControl.Instance.OnCoinsChanged += OnCoinsChanged;

        OnCoinsChanged(UserData.TotalCoins);

    }

    /// <summary>
    /// Adds each reported value to the local total, which starts from the UserData total passed at
    /// init. The label is written only while the GUI is active and has a text.
    /// </summary>
    public void OnCoinsChanged(int obj)
    {
            coins += obj;

            if (IngameCoinsGUI.Instance.cachedGameObject.activeSelf && (text == null) == false && text.text != null)
            {
                text.text = coins.ToCoinFormattedString();
            }
    }

    public void IconPop()
    {
        StartCoroutine(PopIcon());
    }

    /// <summary>
    /// Grows the icon to 1.2 scale and back again, stepping at least 0.2 per frame on unscaled
    /// time. The pop therefore lasts at most about ten frames and does not depend on the time
    /// scale.
    /// </summary>
    public IEnumerator PopIcon()
    {
        float scale = 0;
        var targetSize = Vector3.one * 1.2f;

        while (scale < 1)
        {
            scale += Mathf.Max(0.2f, Time.unscaledDeltaTime * 10);
            Icon.localScale = Vector3.Lerp(Vector3.one, targetSize, scale);
            yield return null;
        }

        scale = 1;

        while (scale > 0)
        {
            scale -= Mathf.Max(0.2f, Time.unscaledDeltaTime * 10);
            Icon.localScale = Vector3.Lerp(Vector3.one, targetSize, scale);
            yield return null;
        }

        Icon.localScale = Vector3.one;
    }
}
