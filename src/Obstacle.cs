/*
 * A hazard that kills the player on trigger entry unless the player is protected, naming itself as
 * the cause of death.
 */
using UnityEngine;

public class Obstacle : TileMapPoolBehaviourBase
{
    public virtual void OnTriggerEnter2D()
    {
        if (!IsPlayerProtected(true))
        {
            KillThePlayer();
        }
    }

    public override void PlayerDieAction()
    {
        Player.Die(new CauseOfDeath() { PingObject = cachedGameObject });
    }
}
