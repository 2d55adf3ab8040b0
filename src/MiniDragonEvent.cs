/*
 * Forwards a StartFire call to the linked MiniDragon's ThrowCastBall.
 */
using UnityEngine;

public class MiniDragonEvent : MonoBehaviour
{
    public MiniDragon Dragon;

    public void StartFire()
    {
        Dragon.ThrowCastBall();
    }
}
