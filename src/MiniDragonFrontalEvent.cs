/*
 * Forwards a StartFire call to the linked MiniDragonFrontal's ThrowCastBall.
 */
using UnityEngine;
public class MiniDragonFrontalEvent : MonoBehaviour
{
    public MiniDragonFrontal Dragon;

    public void StartFire()
    {
        Dragon.ThrowCastBall();
    }
}
