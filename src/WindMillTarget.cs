/*
 * Passes trigger entry to its windmill, which toggles once per reset.
 */
using UnityEngine;

public class WindMillTarget : RalroRoBehaviour
{
    public WindMillWind mill;

    public void OnTriggerEnter2D()
    {
        mill.OnTrigger();
    }

}
