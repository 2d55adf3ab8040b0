/// <summary>
/// Map reward kinds: three stars, three collectibles, Bugaboo, Chest and FriendlyKnight.
/// </summary>
public enum MapRewardSettingEnum
{
    Star1,
    Star2,
    Star3,
    Collectible1,
    Collectible2,
    Collectible3,
    Bugaboo,
    Chest,
    FriendlyKnight
}
