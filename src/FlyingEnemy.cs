/*
 * Enemy moved by a FlyingMovementController, which is reused or added on the object and set up
 * with speed, ground data and a hit callback. Earthquake hits are refused, and disabling movement
 * also stops the controller.
 */
using UnityEngine;
using RalroRo.Extensions;

public class FlyingEnemy : BaseEnemy
{
    public LayerMask GroundLayer;
    public Vector2 speed;
    protected float GroundY;
    public float TotalGroundY = 7;
    public bool PathFind;

    public override void SetDefaultMovementController(TileMapElement element)
    {
        movementController = cachedGameObject.CastOrGetOrAddComponent<FlyingMovementController>(movementController);
        ((FlyingMovementController)movementController).Initialize(speed, cachedTransform, element.SpecialMovement != SpecialMovementEnum.ConstantLine, GroundY, (int)GroundLayer, () => OnHit());
    }

    public override void OnDisableMovementController()
    {
        base.OnDisableMovementController();
        if (MovementController)
        {
            MovementController.Stop();
        }
    }

    public override bool CanHitByEarthQuake(Collider2D col)
    {
        return false;
    }
}
