/*
 * Passes any trigger contact on the head to the dragon's hit check.
 */
using UnityEngine;

public class DragonHead : MonoBehaviour {

    public DragonBossFront DragonBossFrontScript;
    public void OnTriggerEnter2D()
    {
        DragonBossFrontScript.OnHit();
    }
}
