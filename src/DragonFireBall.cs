/*
 * A fireball is aimed once at the player's head when it spawns, then flies straight. It ends when
 * it touches any trigger or falls 40 units behind the player, and it kills the player on contact
 * unless they are protected.
 */
using UnityEngine;

public class DragonFireBall : TileMapPoolBehaviourBase
{
    public GameObject[] HideGameObjects;
    Vector2 Direction;
    Vector2 startPos;
    float speed;
    private void Start()
    {
        speed = 30;

        startPos = cachedTransform.position;
        // Aims 2 units ahead of the head; the y component is clamped to zero or below, so the shot
        // never points upward.
        Direction = (Vector2)RalroRoSingleton<Player>.Instance.KnightHeadNode.position.AddX(2) - startPos;
        Direction = Direction.normalized;
        Direction = Direction.SetY(Mathf.Min(Direction.y, 0));
        float angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;
        cachedTransform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        // Translate works in the object's own rotated axes by default, so the heading depends on
        // both this rotation and the negated speed of 30.
        Direction *= -speed;
    }

    void Update ()
    {
        cachedTransform.Translate(Direction * Time.deltaTime);
        if (cachedTransform.position.x < RalroRoSingleton<Player>.Instance.cachedTransform.position.x - 40) //remove fireballs after a certain distance because there is a possibility that the player is dead 
            Finished();
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        // The collider is switched off 0.2 seconds later, while Finished runs at once.
        InvokeAction(()=>DisableCollider(), 0.2f, string.Empty, false);
        Finished();
        if (col.attachedRigidbody == RalroRoSingleton<Player>.Instance.cachedRigidbody2D && !IsPlayerProtected(true))
            KillThePlayer();
    }

    public override void PlayerDieAction()
    {
        Player.Die(new CauseOfDeath(PlayerDeathType) { PingObject = cachedGameObject});
    }

    /// <summary>
    /// The enabled check makes repeat calls do nothing: the listed children are destroyed now, the
    /// fireball itself after 2 seconds.
    /// </summary>
    void Finished()
    {
        if (enabled)
        {
            for (int i = 0; i < HideGameObjects.Length; i++)
            {
                Destroy(HideGameObjects[i]);

            }
            Destroy(cachedGameObject, 2f);
            enabled = false;
            Explosion.Pop(cachedTransform.position);
        }
    }

    void DisableCollider()
    {
        GetComponent<Collider2D>().enabled = false;
    }
}
