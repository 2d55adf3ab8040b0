/*
 * Hits the switch whenever any collider enters its trigger.
 */
using UnityEngine;

public class SwitchObjectBoss : SwitchObject 
{
    public override void OnTriggerEnter2D(Collider2D col)
	{
		Hit();
	}
}
