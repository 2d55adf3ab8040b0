/// <summary>
/// The coin magnet around the knight: while the skill is on, its trigger circle has the skill's
/// radius and every coin that enters it is drawn to the knight.
/// </summary>
public class CoinMagnet : CoinTriggerArea<CoinMagnet>
{
    /// <summary>
    /// How fast a drawn coin closes in; it covers the way in 1/Speed seconds.
    /// </summary>
    public float Speed = 3f;

    protected override void OnCoin(Coin coin)
    {
        coin.StartLerp(RalroRoSingleton<Player>.Instance.cachedTransform, Speed);
    }
}
