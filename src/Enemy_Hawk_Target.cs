/*
 * Base enemy that opts out of earthquake hits by always answering false.
 */
using UnityEngine;
public class Enemy_Hawk_Target : BaseEnemy
{
    public override bool CanHitByEarthQuake(Collider2D col)
    {
        return false;
    }
}
