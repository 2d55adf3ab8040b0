/*
 * Cycles SRenderer's sprite through Sprites, one every Delay seconds, starting Delay seconds after
 * Awake.
 */
using RalroRo.Extensions;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteRotator : MonoBehaviour {

    public List<Sprite> Sprites;
    public SpriteRenderer SRenderer;

    int currentIndex;
    public float Delay;

    public void Awake () {
        if (Sprites.Count > 0) {
            // The list is checked only here, so sprites added to an empty list later never start
            // the cycle.
            InvokeRepeating("ChangeSprite", Delay, Delay);   
        }
    }

    void ChangeSprite() {
        this.SRenderer.sprite = Sprites[currentIndex];
        currentIndex = currentIndex.IncrementCeil(Sprites.Count - 1);
    }
    
}
