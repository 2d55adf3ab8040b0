/*
 * A fireball that flies with a physics velocity, turns to face its direction of travel and reacts
 * to its first trigger contact. On contact it disables itself, pops an explosion when the layer is
 * in ExplosionLayers and either kills an unprotected player or leaves an ember. After that it
 * notifies its callback handler. The ember is left once per handler, because the handler's
 * CreateEmber flag is cleared after use.
 */
using System;
using RalroRo;
using RalroRo.Extensions;
using UnityEngine;

public class MiniDragonFireball : TileMapPoolBehaviourBase
{
    public GameObject[] HideGameObjects;
    public ICallback CallbackHandler;
    public float Angle;

    public Vector2 Velocity;

    private Vector2 tmpPosition;

    public LayerMask ExplosionLayers;
    public bool EmitSmoke;

    /// <summary>
    /// Stores the velocity as well as applying it, so Start applies the same value again if it runs
    /// later.
    /// </summary>
    public void SetVelocity(Vector2 velocity)
    {
        cachedRigidbody2D.velocity = velocity;
        Velocity = velocity;
    }

    void Start()
    {
        cachedRigidbody2D.velocity = Velocity;
    }

    private void FixedUpdate()
    {
        Vector2 v = cachedRigidbody2D.velocity.normalized;
        // The velocity angle becomes a Z rotation. For example, a velocity of (1, 1) gives 45°.
        cachedTransform.rotation = Quaternion.AngleAxis(Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg, Vector3.forward);
    }

    public override void OnPlayerHitBoxCollision(bool playAnimation = true)
    {
        // A protected player destroys the fireball instead of being hit.
        if (IsPlayerProtected(true))
        {
            Destroy();
        }
        else
        {
            base.OnPlayerHitBoxCollision();
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // The ball is disabled before anything else, so any further trigger contact during its 2 s
        // lifetime meets the dead-enemy layer and a kinematic body.
        Destroy();
        bool hitPlayer = col.attachedRigidbody == RalroRoSingleton<Player>.Instance.cachedRigidbody2D;
        MiniDragonFrontal callbackHandler = (MiniDragonFrontal) CallbackHandler;
        if (ExplosionLayers.Contains(col.gameObject.layer))
        {
            GameObject explosion = Explosion.Pop(cachedTransform.position, true);
            Explosion explosionScript = explosion.GetComponent<Explosion>();
            // Smoke is suppressed when EmitSmoke is off or when the player is hit.
            if (!EmitSmoke || hitPlayer)
            {
                explosionScript.SmokePS.Stop();
                explosionScript.SmokePS.Clear();
            }
            if (hitPlayer)
            {
                if (!IsPlayerProtected(true))
                {
                    KillThePlayer();
                }
            }
            else if (callbackHandler != null && callbackHandler.CreateEmber)
            {
                // The ember is placed 4 units left of and 1.5 units above the explosion.
                // CreateEmber is then cleared so this handler spawns no more embers.
                GameObject ember = TileMapPool.InstantiateElement(callbackHandler.EmberPrefab, 
                    cachedTransform.position.AddX(-4f).AddY(1.5f), Vector3.zero).Object;
                OnGroundTile2D comp = ember.GetComponent<OnGroundTile2D>();
                comp.Draw();
                callbackHandler.CreateEmber = false;
            }
        }

        // The handler is called on every contact, whether or not the layer exploded.
        if (CallbackHandler != null)
        {
            CallbackHandler.Callback();
        }
    }

    public override void PlayerDieAction()
    {
        // The death cause carries this fireball as its ping object.
        Player.Die(new CauseOfDeath(PlayerDeathType) { PingObject = cachedGameObject });
    }

    private void Destroy()
    {
        // The dead enemies' layer and a kinematic body take the spent ball out of collision while
        // its children disappear and the root waits 2 s before being destroyed.
        cachedGameObject.layer = Layers.DEADENEMY_LAYER;
        cachedRigidbody2D.isKinematic = true;
        for (int i = 0; i < HideGameObjects.Length; i++)
        {
            Destroy(HideGameObjects[i]);
        }
        Destroy(cachedGameObject, 2);
    }
}
