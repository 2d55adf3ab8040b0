/*
 * Credits coin changes and shows them as a pack of pooled FlyingCoin sprites. FlyPack adds the
 * amount to GameControl and converts it into a coin count. Fly (gain) or Loose (loss) then splits
 * the worth across that many coins, but only when the counter icon exists, the coin GUI is active
 * and Disabled is false. Coins come from a free list that Precache fills or that grows on demand,
 * and CoinFinished returns them.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyingCoinPackManager : RalroRoSingleton<FlyingCoinPackManager>
{
    public GameObject flyingCoinAsset;

    /// <summary>
    /// Free list of idle coins; coins in flight are not in it.
    /// </summary>
    private readonly List<FlyingCoin> AvailableCoins = new List<FlyingCoin>();

    /// <summary>
    /// Shared target for FlyingCoin, refreshed in Start and on every FlyPack.
    /// </summary>
    public static Vector2 CoinIconPosition = new Vector2(0,0);

    public bool Disabled = false;

    public override void Start()
    {
        base.Start();
        if (IngameCoinsGUI.Instance.Icon)
        {
            CoinIconPosition = IngameCoinsGUI.Instance.Icon.position;
        }
    }

    /// <summary>
    /// Only tops the pool up to count and never shrinks it.
    /// </summary>
    public static void Precache(int count)
    {
        if (Instance.AvailableCoins.Count < count)
        {
            for (var i = Instance.AvailableCoins.Count; i < count; i++)
            {
                var c = Instantiate(Instance.flyingCoinAsset).GetComponent<FlyingCoin>();
                c.transform.SetParent(IngameGUI.Instance.transform.parent, false);
                c.gameObject.SetActive(false);
                Instance.AvailableCoins.Add(c);
            }
        }
    }

    public static void FlyPack(int worth, Vector3? from = null)
    {
        // Coins are credited here, whether or not the animation below plays.
        GameControl.AddCoin(worth);
        // Without a counter icon no animation plays.
        if (!IngameCoinsGUI.Instance.Icon)
        {
            return;
        }
        CoinIconPosition = IngameCoinsGUI.Instance.Icon.position;

        if (worth > 0)
        {
            // The coin count grows with log2 of the worth. Worth 1 gives 1 coin, 8 gives 7, 1000
            // gives 20, and from 4096 up the count is capped at 25.
            var value = Mathf.Clamp((int) (Mathf.Log(worth, 2) * 2) + 1, -25, 25);
            if (!Instance.Disabled && IngameCoinsGUI.Instance.cachedGameObject.activeSelf)
            {
                // Defaults to the glove sprite. The point is mapped world to viewport by the main
                // camera, then viewport to world by the GUI canvas camera, so coins start at the
                // same spot on screen.
                var pos = from ?? Glove.Instance.Sprite.transform.position;
                pos = MainCamera.Instance.GetComponent<Camera>().WorldToViewportPoint(pos);
                pos = ScreenSpaceCanvas.DefaultCanvas.worldCamera.ViewportToWorldPoint(pos);
                Instance.Fly(pos, value, worth);
            }
        }
        else if (worth < 0)
        {
            // A loss is animated with its positive magnitude.
            worth = -worth;
            var value = Mathf.Clamp((int) (Mathf.Log(Mathf.Abs(worth), 2) * 2) + 1, -25, 25);
            if (!Instance.Disabled && IngameCoinsGUI.Instance.cachedGameObject.activeSelf)
            {
                Instance.Loose(value, worth);
            }
        }
    }

    private void Fly(Vector2 from, int count, int worth)
    {
        // Each coin gets the integer part of its share plus the carried fraction, and the last
        // coin takes the rest so shares sum to worth. Example: worth 10 over 7 coins gives 1, 1,
        // 2, 1, 2, 1, 2.
        float coinWorth = worth / (float)count;
        var w = coinWorth;
        float tail = 0;
        int allWorth = 0;
        for (var i = 0; i < count; i++)
        {
            var d = w + tail;
            int worth2;
            if (i == count - 1)
            {
                worth2 = worth - allWorth;
            }
            else
            {
                worth2 = (int)d;
                tail = d - worth2;
            }
            allWorth += worth2;
            var fc = GetCoinSprite();
            fc.transform.position = from;
            fc.StartFly(count, worth2);
        }
        AudioManager.Assets_Sounds_SoundSFX_Pickup_Coin_SFX_CoinsFlying_wav.Play();
    }

    private void Loose(int count, int worth)
    {
        // Count and worth are forced positive: the loss is already debited, the coins only fly away.
        count = Mathf.Abs(count);
        worth = Mathf.Abs(worth);
        float coinWorth = worth / (float)count;
        var w = coinWorth;
        float tail = 0;
        int allWorth = 0;
        for (var i = 0; i < count; i++)
        {
            var d = w + tail;
            int worth2;
            if (i == count - 1)
            {
                worth2 = worth - allWorth;
            }
            else
            {
                worth2 = (int)d;
                tail = d - worth2;
            }
            allWorth += worth2;
            var fc = GetCoinSprite();
            fc.transform.position = CoinIconPosition;
            fc.StartLoose(count, worth2);
        }
        AudioManager.Assets_Sounds_SoundSFX_Pickup_Coin_SFX_CoinsFlying_wav.Play();
    }

    public override void OnSingletonInitComplete()
    {
        base.OnSingletonInitComplete();
        flyingCoinAsset = Resources.Load<GameObject>("Terrain_Elements/FlyingCoin");
    }

    /// <summary>
    /// Reuses the first free coin or instantiates a new one under the GUI's parent.
    /// </summary>
    private FlyingCoin GetCoinSprite()
    {
        FlyingCoin fc;
        if (AvailableCoins.Count > 0)
        {
            fc = AvailableCoins[0];
            AvailableCoins.RemoveAt(0);
        }
        else
        {
            fc = Instantiate(flyingCoinAsset).GetComponent<FlyingCoin>();
            fc.transform.SetParent(IngameGUI.Instance.transform.parent, false);
        }
        return fc;
    }

    public static void CoinFinished(FlyingCoin flyingCoin)
    {
        Instance.AvailableCoins.Add(flyingCoin);
    }
}
