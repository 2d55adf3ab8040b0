namespace Shop
{
    /// <summary>
    /// What a price is paid in. Coin and Token are the game's own currencies; RealMoney goes
    /// through the platform's billing (Price.RealPriceID names the product); VideoAD is paid by
    /// watching an advert.
    /// </summary>
    public enum Currency
    {
        Coin,
        Token,
        RealMoney,
        VideoAD
    }
}
