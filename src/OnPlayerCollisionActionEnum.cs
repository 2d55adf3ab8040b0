/// <summary>
/// Occurs when collided into a player in a certain direction.
/// </summary>
public enum OnPlayerCollisionActionEnum
{
    /// <summary>
    /// Walk is 0, so it is the default action.
    /// </summary>
    Walk,
    PlayerDie,
    Destroy
}
