/*
 * One pooled coin sprite animated in GUI space, either toward the coin counter icon (a gain) or
 * away from it (a loss). FlyingCoinPackManager positions it and calls StartFly or StartLoose.
 * Update then moves and scales it from eased time, and Finished returns it to the manager's pool.
 */
using RalroRo.Helpers;
using UnityEngine;

public class FlyingCoin : RalroRoBehaviour
{
    public Sprite CoinSpritePrefab;
    private System.Collections.Generic.List<Sprite> AvailableSprites;

    public int Value = 1;

    /// <summary>
    /// Scale keyframes sampled by t: the coin grows from 0, holds full size and shrinks to 0 on
    /// arrival.
    /// </summary>
    private readonly float[] flyAnim = { 0, 0.5f, 1, 1, 1, 1, 1, 0 };

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        // Starts disabled so Update runs only after StartFly or StartLoose.
        enabled = false;
    }

    /// <summary>
    /// True for a gain, false for a loss; it selects the Update branch and whether Finished pops
    /// the icon.
    /// </summary>
    private bool Add = true;

    public void StartFly(int count, int worth)
    {
        Value = worth;
        Add = true;
        cachedGameObject.SetActive(true);
        enabled = true;
        t = 0;
        // A random offset of up to 10 in x and 5 in y bends each coin's path differently.
        startNoiseVelocity = new Vector2(Random.Range(0f, 10f), Random.Range(0f, 5f));
        startPos = cachedTransform.position;
        startTime = Time.time;
        duration = Random.Range(1f, 2);
        cachedTransform.localScale = Vector3.one;
    }

    public void StartLoose(int count, int worth)
    {
        Value = worth;
        Add = false;
        cachedGameObject.SetActive(true);
        IngameCoinsGUI.Instance.IconPop();
        enabled = true;
        t = 0;
        // Loss coins start at the icon and head to a point up to 3 units below and 1.5 units left
        // of it.
        startPos = FlyingCoinPackManager.CoinIconPosition;
        startNoiseVelocity = startPos.AddY(Random.value * -3).AddX(Random.value * -1.5f);
        startTime = Time.time;
        duration = Random.Range(1f, 2);
        cachedTransform.localScale = Vector3.one;
    }

    private float t;
    private float startTime;
    private Vector2 startNoiseVelocity;
    private Vector2 startPos;
    private float duration;

    private Vector2 internalPosition;
    private Vector2 internalVelocity;
    private Vector2 internalScale;

    public void Update()
    {
        if (Add)
        {
            // Eases toward 1.1 rather than 1, so t passes 1 near the end of the 1–2 s duration and
            // triggers Finished.
            t = Mathf.SmoothStep(0f, 1.1f, (Time.time - startTime) / duration);
            // A moving target travels from the offset point to the icon while the position blends
            // from the start toward that target, which curves the path.
            Vector2Extension.Lerp(ref internalVelocity, startPos + startNoiseVelocity, FlyingCoinPackManager.CoinIconPosition, t);
            Vector2Extension.Lerp(ref internalPosition, startPos, internalVelocity, t);
            var val = RalroRo.Helpers.MathfHelper.Lerp(flyAnim, t);
            Vector2Extension.SetXYLocal(ref internalScale, val, val);
        }
        else
        {
            t = Mathf.SmoothStep(0f, 1.1f, (Time.time - startTime) / duration);
            Vector2Extension.Lerp(ref internalPosition, FlyingCoinPackManager.CoinIconPosition, startNoiseVelocity, t);
            // Loss coins shrink linearly and vanish as t reaches 1.
            Vector2Extension.SetXYLocal(ref internalScale, 1 - t, 1 - t);
        }
        cachedTransform.position = internalPosition;
        cachedTransform.localScale = internalScale;
        if (t > 1)
        {
            Finished();
        }
    }

    /// <summary>
    /// Returns the coin to the pool; a gained coin pops the counter's icon on arrival.
    /// </summary>
    public void Finished()
    {
        enabled = false;
        FlyingCoinPackManager.CoinFinished(this);
        cachedGameObject.SetActive(false);
        if (Add)
        {
            IngameCoinsGUI.Instance.IconPop();
        }
    }
}
