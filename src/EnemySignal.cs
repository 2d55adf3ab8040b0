/*
 * One-shot trigger that fires Trigger() when a pooled element whose UUID equals this element's
 * CustomString enters it; reset re-arms it and resizes its collider.
 */
using UnityEngine;

public class EnemySignal : TileMapPoolBehaviourBase
{
    bool hit;
	public void OnTriggerEnter2D(Collider2D col)
	{
        if(hit)
            return;
        var tmb = col.GetComponent<TileMapPoolBehaviourBase>();
        if(!tmb)
            return;
        // Entrants with an empty UUID never match.
        if(string.IsNullOrEmpty(tmb.baseScript.UUID) || baseScript.CustomString != tmb.baseScript.UUID)
            return;
        hit = true;

		Trigger();
	}

	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		hit = false;
		if(element.CustomVector3 != Vector3.zero)
			GetComponent<BoxCollider2D>().size = element.CustomVector3;
	}
}
