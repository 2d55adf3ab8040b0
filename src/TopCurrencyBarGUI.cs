/*
 * Shows the player's token, coin and life totals in a top bar and opens the in-app shop for
 * whichever total is clicked. Once the singleton finishes initialising, it subscribes to UserData
 * change events, wires the three buttons and then pushes the current totals so the text is right
 * before any event fires. Show with an item type stores that type for OnShow, which then leaves
 * only the matching button visible, and every click passes the same stored type to the shop as
 * context.
 */
using RalroRo.Attributes;
using Shop;
using UnityEngine;
using UnityEngine.UI;

[RalroRoSingleton(LoadFromPrefab = true, PrefabName = "GUI/TopPanel")]
public class TopCurrencyBarGUI : ShopGUI<TopCurrencyBarGUI>
{
    public Text TokensText;
    public Text CoinText;
    public Text LivesText;
    public ImageSwitcher LivesIcon;
    public Image LifeAddButton;
    public Button TokensButton;
    public Button CoinsButton;
    public Button LivesButton;
    /// <summary>
    /// Type the bar was last shown for, where null means all three buttons are visible. Both Show
    /// overloads set it before the base Show runs, so OnShow and the click handlers see the current
    /// value.
    /// </summary>
    private InAppItemType? type;

    protected override Canvas MainCanvas
    {
        get
        {
            // The Unity object test also catches a canvas that has been destroyed, so a fresh
            // default canvas is fetched in that case.
            if (!mainCanvas)
            {
                mainCanvas = ScreenSpaceCanvas.DefaultCanvas;
            }
            return mainCanvas;
        }
    }

    public void OnTransformParentChanged()
    {
        var componentInParent = GetComponentInParent<CanvasGroup>();
        if (componentInParent)
        {
            // Leaves the parent group fully opaque, whatever alpha it had before the parent
            // changed.
            componentInParent.alpha = 0f;
            componentInParent.alpha = 1f;
        }
    }

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        // Removing each handler before adding it keeps one subscription per event even if this
        // runs more than once.
        UserData.OnTokensChanges -= OnTokensChanged;
        UserData.OnTokensChanges += OnTokensChanged;
        UserData.OnTotalCoinsChanges -= OnCoinsChanged;
        UserData.OnTotalCoinsChanges += OnCoinsChanged;
        UserData.OnLivesChanges -= OnLivesChanged;
        UserData.OnLivesChanges += OnLivesChanged;
        // Clearing the runtime listeners first also stops a repeated initialisation from opening
        // the shop twice per click.
        TokensButton.onClick.RemoveAllListeners();
        CoinsButton.onClick.RemoveAllListeners();
        LivesButton.onClick.RemoveAllListeners();
        TokensButton.onClick.AddListener(OpenTokensPanel);
        CoinsButton.onClick.AddListener(OpenCoinsPanel);
        LivesButton.onClick.AddListener(OpenLivesPanel);
        // Pushes the current totals now, since the events only report later changes.
        OnTokensChanged(UserData.TotalTokens);
        OnCoinsChanged(UserData.TotalCoins);
        OnLivesChanged(UserData.TotalLives);
    }

    private void OpenTokensPanel()
    {
        RalroRoSingleton<ShopInAppGUI>.Instance.Show(InAppItemType.Token, type);
        Analytics.LogButton("TopTokens");
    }

    private void OpenCoinsPanel()
    {
        RalroRoSingleton<ShopInAppGUI>.Instance.Show(InAppItemType.Coin, type);
        Analytics.LogButton("TopCoins");
    }

    private void OpenLivesPanel()
    {
        RalroRoSingleton<ShopInAppGUI>.Instance.Show(InAppItemType.Life, type);
        Analytics.LogButton("TopLives");
    }

    private void OnTokensChanged(int obj)
    {
        TokensText.text = obj.ToCoinFormattedString();
    }

    private void OnCoinsChanged(int obj)
    {
        CoinText.text = obj.ToCoinFormattedString();
    }

    private void OnLivesChanged(int obj)
    {
        // With infinite hearts the count text is blanked, the icon switcher is turned on and the
        // add-life button is hidden; the other branch only updates the text.
        if (Inventory.hasInfiniteHearts)
        {
            LivesText.text = string.Empty;
            LivesIcon.IsOn = true;
            LifeAddButton.gameObject.SetActive(false);
        }
        else
        {
            LivesText.text = obj.ToCoinFormattedString();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        UserData.OnTokensChanges -= OnTokensChanged;
        UserData.OnTotalCoinsChanges -= OnCoinsChanged;
        UserData.OnLivesChanges -= OnLivesChanged;
        RalroRoSingleton<TopCurrencyBarGUI>.Disposed = true;
    }

    public void Show(InAppItemType? curr = null, bool useFade = false)
    {
        type = curr;
        base.Show(useFade);
    }

    public override void Show(bool useFade = false)
    {
        type = null;
        base.Show(useFade);
    }

    public override void OnShow()
    {
        base.OnShow();
        // For example, Show(InAppItemType.Coin) leaves only the coins button active, and clicking
        // it opens the shop on coins with Coin as the context.
        if (type.HasValue)
        {
            var typeValue = type;
            if (typeValue != null)
            {
                switch (typeValue.Value)
                {
                    case InAppItemType.Life:

                    {
                        LivesButton.gameObject.SetActive(true);
                        CoinsButton.gameObject.SetActive(false);
                        TokensButton.gameObject.SetActive(false);
                        break;
                    }
                    case InAppItemType.Coin:

                    {
                        LivesButton.gameObject.SetActive(false);
                        CoinsButton.gameObject.SetActive(true);
                        TokensButton.gameObject.SetActive(false);
                        break;
                    }
                    case InAppItemType.Token:

                    {
                        LivesButton.gameObject.SetActive(false);
                        CoinsButton.gameObject.SetActive(false);
                        TokensButton.gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
        else
        {
            LivesButton.gameObject.SetActive(true);
            CoinsButton.gameObject.SetActive(true);
            TokensButton.gameObject.SetActive(true);
        }
    }
}
