/*
 * Passes every 2D collision that enters this object on to the assigned Controller2D's collision
 * handler.
 */
using UnityEngine;
using UnityEngine.Events;
using RalroRo;

[RequireComponent(typeof(CircleCollider2D))]
public class Controller2DCollisionHelper : MonoBehaviour {

    public Controller2D controller;

    public void OnCollisionEnter2D(Collision2D collision)
    {
        controller.OnCollisionHelperEnter2D(collision);
    }
}
