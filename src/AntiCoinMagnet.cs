/// <summary>
/// The curse of the coin magnet: while the skill is on, its trigger circle around the knight has
/// the skill's radius and every coin that enters it slides away and vanishes before he can take it.
/// </summary>
public class AntiCoinMagnet : CoinTriggerArea<AntiCoinMagnet>
{
    protected override void OnCoin(Coin coin)
    {
        coin.OnAntiCoinMagneted();
    }
}
