/*
 * Moves the singleton's transform between two stored local positions through the static On and Off
 * calls.
 */
using UnityEngine;

public class HorseEye : RalroRoSingleton<HorseEye> 
{
    public Vector3 OnPosition;
    public Vector3 OffPosition;

    public static void On()
    {
        Instance.cachedTransform.localPosition = Instance.OnPosition;
    }

    public static void Off()
    {
        Instance.cachedTransform.localPosition = Instance.OffPosition;
    }

}
