using UnityEngine;

/// <summary>
/// A Pegasus zone's marker on the map (the level has a Pegasus zone when it holds one): the knight
/// who rides through it switches from running to flying on Pegasus, and through the next one back.
/// </summary>
public class PegasusStart : TileMapPoolBehaviourBase
{
    bool reached;

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Each of the knight's colliders enters; only the first touch of the knight switches.
        if (reached || !col.GetComponent<Player>())
            return;
        reached = true;
        Player.SwitchPegasus();
    }

    public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
    {
        base.RalroRoReset(element, ground);
        reached = false;
    }
}
