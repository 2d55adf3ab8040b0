/// <summary>
/// Reacts to the different parts of the player colliding with it.
/// </summary>
public interface IPlayerCollider
{
    /// <summary>
    /// playAnimation defaults to true; pass false to react without the animation.
    /// </summary>
    void PlayerHitBoxCollision(bool playAnimation = true);
    void PlayerHeadCollision(bool playAnimation = true);
    void PlayerLegCollision(bool playAnimation = true);
}
