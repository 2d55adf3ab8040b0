/*
 * When its tile-map element resets, tilts this object to match the ground below it, within ±20
 * degrees. If the downward ray finds nothing, it schedules another attempt through InvokeAction
 * with a 0.5 delay.
 */
using UnityEngine;
using RalroRo;

public class GroundStabilizer2D : RalroRoBehaviour, ITileMapElementComponent
{
    public LayerMask GroundLayer;
    
    public void OnTileMapElementReset()
    {
        Stabilize();
    }
    
    void Stabilize()
    {
        bool startSetting = Physics2D.queriesHitTriggers;
        Physics2D.queriesHitTriggers = false;
        var horizontalRay = Physics2D.Raycast(transform.position, -Vector2.up, 10, GroundLayer);
        Physics2D.queriesHitTriggers = startSetting;
        if(!horizontalRay.collider)
        {
            InvokeAction(()=> { Stabilize(); }, 0.5f );
            return;
        }

        // Example: a normal of (-0.5, 0.866) is 30 degrees from up, and its negated x is positive,
        // so the clamp yields 20.
        float angle = Vector2.Angle(Vector2.up, horizontalRay.normal) * Mathf.Sign(-horizontalRay.normal.x);
        angle = Mathf.Clamp(angle, -20, 20);
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
