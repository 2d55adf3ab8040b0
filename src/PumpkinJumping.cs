/*
 * A jumping pumpkin that, when killed while it has a ParentHand and has not landed, flies back to
 * the stored hand position at 50 units per second and then hits the hand. Otherwise it despawns at
 * once. Each despawn leaves a pooled death object, which is itself despawned after 5 seconds.
 */
using UnityEngine;
using System.Collections;

public class PumpkinJumping : MovingJumpingEnemy
{
    public GameObject objectDie;

    public Hand ParentHand;

    public Vector3 ParentHandPosition;

    bool landed;

    public override void Precache()
    {
        base.Precache();
        // One death object is preloaded for Despawn to use.
        TileMapPool.PreloadElement(objectDie, 1);
    }

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        if (landed || ParentHand == null)
        {
            Despawn();
        }
        else
        {
            AttakHandBack();
        }
    }

    void AttakHandBack()
    {
        StartCoroutine(Fly());
    }

    IEnumerator Fly()
    {
        float t = 0;
        Vector3 startPos = cachedTransform.position;

        // Dividing by 50 keeps the speed constant: 25 units away gives 0.5 seconds. A zero
        // distance makes the step infinite, so the loop ends after one frame.
        float duration = Vector3.Distance(startPos, ParentHandPosition) / 50f;
        while (t < 1)
        {
            t += Time.deltaTime / duration;
            cachedTransform.position = Vector3.Lerp(startPos, ParentHandPosition, t);
            yield return null;
        }
        Despawn();
        // ParentHand is still set at this point, because only RalroRoReset clears it.
        ParentHand.OnHit();
    }

    public void Despawn()
    {
        TileMapPool.Despawn(cachedGameObject);
        TileMapPool.Despawn(TileMapPool.InstantiateElement(objectDie, cachedTransform.position).Object, 5f);
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        // Reset detaches the pumpkin from any parent, so a reused instance no longer follows its
        // old hand.
        cachedTransform.parent = null;
        landed = false;
        ParentHand = null;
    }
}
