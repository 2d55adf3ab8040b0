/*
 * Keeps a text label in step with the player's life count by subscribing to UserData's change
 * event at init and unsubscribing on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopLivesGUI : RalroRoSingleton<ShopLivesGUI>
{

    public Text text;

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();

        // Removing before adding keeps a single subscription if init runs more than once.
        UserData.OnLivesChanges -= OnLivesChanged;
        UserData.OnLivesChanges += OnLivesChanged;

        OnLivesChanged(UserData.TotalLives);
    }

    void OnLivesChanged(int obj)
    {
        text.text = obj.ToString();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        UserData.OnLivesChanges -= OnLivesChanged;
    }


}
