/*
 * Rider that sits under a parent transform. On death it detaches and gains its own rigidbody,
 * which throws it clear. Reset reattaches it at zero local offset and destroys that rigidbody.
 */
using UnityEngine;

public class GoblinRider : BaseEnemy
{
    public Transform parent;

    Rigidbody2D MainRigidbody;

    public override void OnDie(bool dropCoin, bool killedByPlayer, bool playPlayerAttackAnim)
    {
        base.OnDie(dropCoin, killedByPlayer, playPlayerAttackAnim);
        cachedTransform.parent = null;

        MainRigidbody = cachedGameObject.AddComponent<Rigidbody2D>();
        Debug.Log("adding" + MainRigidbody);
        MainRigidbody.fixedAngle = true;
        // Velocity (10, 3) sends it right and up, with rotation frozen by fixedAngle.
        MainRigidbody.velocity = new Vector2(10, 3);
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        cachedTransform.parent = parent;
        cachedTransform.localPosition = Vector3.zero;
        Debug.Log("destroying" + MainRigidbody + cachedGameObject.GetComponent<Rigidbody2D>());
        Destroy(MainRigidbody);
    }
}
