/*
 * Mirrors the token count into a text label through UserData's change event, setting the label
 * once at init.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopTokensGUI : RalroRoSingleton<ShopTokensGUI>
{
    public Text text;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        // Unsubscribing first prevents a double handler if init repeats.
        UserData.OnTokensChanges -= OnTokensChanged;
        UserData.OnTokensChanges += OnTokensChanged;
        OnTokensChanged(UserData.TotalTokens);
    }

    void OnTokensChanged(int obj)
    {
        text.text = obj.ToString();
    }

    public override void OnDestroy()
    {
        UserData.OnTokensChanges -= OnTokensChanged;
    }

}
