/*
 * Enemy that counts any collision with the player's rigidbody as a hitbox hit.
 */
using UnityEngine;

public class ForestSpike : BaseEnemy
{
    public void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.attachedRigidbody == Player.Instance.GetComponent<Rigidbody2D>())
            OnPlayerHitBoxCollision();
    }
}
