using UnityEngine;

public class DragonSignal : TileMapPoolBehaviourBase
{
	public void OnTriggerEnter2D(Collider2D col)
	{
        // Triggers only once per spawn; RalroRoReset clears the flag when the element is reused.
        if(hit)
            return;
        hit = true;
		Trigger();
		
        if(baseScript.ActivatesNextPhase)
        {
            ActivateNextPhase();
        }
		// CustomInt 1 allows the dragon to attack; any other value stops it.
		DragonBossFront.Instance.CanAttack(baseScript.CustomInt == 1);
		TileMapPool.Despawn(cachedGameObject);
	}

	bool hit;
	public override void RalroRoReset(TileMapElement element, TileMapGround ground = null)
	{
		base.RalroRoReset(element, ground);
		hit = false;
		// A zero vector keeps the collider's prefab size.
		if(element.CustomVector3 != Vector3.zero)
			GetComponent<BoxCollider2D>().size = element.CustomVector3;
	}
}
