/*
 * A rolling ground meteor with a warning flag. Reset detaches the flag to world space with no
 * rotation, and FixedUpdate keeps it at a fixed offset from the meteor, so the flag moves with the
 * body but does not spin. OnFree reparents the flag so it returns to the pool with the meteor.
 * Death freezes the body as kinematic, and the destroy animation despawns it one second after the
 * clip ends.
 */
using RalroRo;
using UnityEngine;

public class MeteorGround : BaseEnemy
{
    public MovingEnemyAnimation AnimationController { get { return (MovingEnemyAnimation)base.AnimationController; } }

    public override void PlayDestroyAnimation()
    {
        cachedTransform.rotation = Quaternion.identity;
        AnimationController.Destroy();
        // Resetting the rotation first plays the destroy clip upright.
        Invoke("HideFromScreen", AnimationController.DestroyEntry.Length + 1f);
    }

    private void HideFromScreen()
    {
        TileMapPool.Despawn(cachedGameObject);
    }

    public override void OnDie(bool dropGold, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropGold, killedByPlayer, playPlayerAttackAnim);
        cachedRigidbody2D.isKinematic = true;
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        cachedRigidbody2D.isKinematic = false;
        for (int i = 0; i < ParticleSystems.Length; i++)
        {
            ParticleSystems[i].Clear();
        }
        // Only the first particle system is restarted after all of them are cleared.
        ParticleSystems[0].Play();
        // The offset is static and shared by all instances. It is read from the flag's local
        // position the first time any meteor resets while the value is still zero.
        if (warningFlagPosition == Vector3.zero)
        {
            warningFlagPosition = WarningFlag.transform.localPosition;
        }
        warningFlagGameObject = WarningFlag.gameObject;
        // Unparenting the flag stops it from inheriting the meteor's rotation. Setting the
        // rotation to identity then keeps it upright.
        warningFlagGameObject.transform.parent = null;
        warningFlagGameObject.transform.rotation = Quaternion.identity;
    }
    private static Vector3 warningFlagPosition;
    private GameObject warningFlagGameObject;

    public ParticleSystem[] ParticleSystems;

    void FixedUpdate()
    {
        WarningFlag.transform.position = cachedTransform.position + warningFlagPosition;
    }

    public override void OnFree()
    {
        base.OnFree();
        // This puts the flag back under the meteor so the next reset can read and detach it again.
        warningFlagGameObject.transform.parent = cachedTransform;
    }

    private void OnTriggerEnter2D(Collider2D c)
    {
        TileMapPoolBehaviourBase tmpb = c.gameObject.GetComponent<TileMapPoolBehaviourBase>();

        if (tmpb !=null && Events != null && Events.Count > 0)
        {
            // Only "Trigger" events addressed to the touched object's UUID fire. Each one is
            // removed as it is invoked, so it fires once.
            Events.InvokeAndRemoveAll(e => e.SenderMethod == "Trigger" && e.ReceiverUUID == tmpb.baseScript.UUID, (ev) =>
            {
                RalroRoEventHandler.Invoke(ev);
            });
        }
    }
}
