/*
 * Static mover that may despawn only once its RightPosition marker is left of the visibility
 * threshold.
 */
using RalroRo;
using UnityEngine;

public class PegasusCloud : StaticMover
{
    public Transform RightPosition;

    protected override bool isEligibleToDespawn
    {
        get { return VisibilityThreshold > RightPosition.position.x; }
    }
}
