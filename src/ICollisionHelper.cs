using UnityEngine;

/// <summary>
/// Placed on collidable objects that needs to notify scenario
/// Otherwise won't be heard.
/// </summary>
public interface ICollisionHelper
{
    /// <summary>
    /// In Case the Object doesn't has a collision collider a player might pass through it.
    /// </summary>
    /// <param name="col"></param>
    void OnCollisionHelperEnter2D(Collision2D col);
}
