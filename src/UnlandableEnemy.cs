/*
 * An enemy that treats any collision with the player's rigidbody as a hit-box collision while it
 * is alive.
 */
using UnityEngine;

public class UnlandableEnemy : BaseEnemy
{
    public void OnCollisionEnter2D(Collision2D col)
    {
        if (isAlive && col.collider.attachedRigidbody == Player.Instance.GetComponent<Rigidbody2D>())
        {
            OnPlayerHitBoxCollision(true);
        }
    }
}
