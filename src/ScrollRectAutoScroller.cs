/*
 * Continuously pushes a ScrollRect: each frame adds Speed * deltaTime to its vertical velocity, so
 * Speed acts as an acceleration in units per second squared.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent (typeof(ScrollRect))]
public class ScrollRectAutoScroller : MonoBehaviour {

    ScrollRect srect;
    public float Speed = 1;
    Vector2 cachedVelocity;
    public void OnEnable()
    {
        srect = GetComponent<ScrollRect>();
    }

    public void Update()
    {
        cachedVelocity = srect.velocity;
        cachedVelocity.y += Speed * Time.deltaTime;
        srect.velocity = cachedVelocity;
    }
}
