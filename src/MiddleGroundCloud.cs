/*
 * Pooled cloud that stays still after reset until StartMove gives it a direction. It then drifts
 * at a constant velocity and despawns when it leaves view. Its sorting order comes from depth, so
 * clouds with greater z get a lower order.
 */
using RalroRo;
using UnityEngine;

public class MiddleGroundCloud : TileMapPoolBehaviourBase
{
    public SpriteRenderer CloudSpriteRenderer;

    private Vector3Ref positionInternal;
    public Vector3 direction = Vector3.zero;

    private void Update()
    {
        cachedTransform.position = positionInternal.Add(direction*Time.deltaTime);
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        // Being disabled stops Update from moving the cloud until StartMove runs.
        enabled = false;
    }

    public void StartMove(Vector3 dir)
    {
        direction = dir;
        positionInternal = cachedTransform.position;
        // For example, z 5 gives -150 and z 0 gives -100.
        CloudSpriteRenderer.sortingOrder = Mathf.RoundToInt(-(positionInternal.z*10 + 100));
        enabled = true;
    }

    public override void RalroRoOnBecameInvisible()
    {
        base.RalroRoOnBecameInvisible();
        TileMapPool.Despawn(cachedGameObject);
    }

    /// <summary>
    /// Editor gizmo that outlines the camera's view rectangle at the cloud's depth.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        var distanceZ = cachedTransform.position.z;

        var a = MainCamera.BottomAtZ(distanceZ);
        var b = MainCamera.TopAtZ(distanceZ);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(a, a.SetY(b.y));

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(a, a.SetX(b.x));

        Gizmos.color = Color.white;
        Gizmos.DrawLine(b, b.SetY(a.y));

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(b, b.SetX(a.x));
    }
}
