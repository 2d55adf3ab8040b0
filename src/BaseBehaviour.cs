using System;
using UnityEngine;

/// <summary>
/// Script base that looks its own components up once. Awake assigns the cached components and then
/// calls RalroRoAwake, the hook subclasses override to set themselves up; Awake itself stays private
/// so that every subclass gets the cache before its own set-up. Code that can reach an object before
/// its Awake (a singleton lookup, a pool reset of an inactive copy) calls AssignCachedComponents
/// itself.
/// </summary>
public class BaseBehaviour : MonoBehaviour
{
    [NonSerialized, HideInInspector]
    public Transform cachedTransform;

    [NonSerialized, HideInInspector]
    public GameObject cachedGameObject;

    [NonSerialized, HideInInspector]
    public Animation cachedAnimation;

    [NonSerialized, HideInInspector]
    public Rigidbody cachedRigidbody;

    private void Awake()
    {
        AssignCachedComponents();
        RalroRoAwake();
    }

    /// <summary>
    /// Safe to call more than once; a component that is missing is cached as null.
    /// </summary>
    public virtual void AssignCachedComponents()
    {
        cachedTransform = transform;
        cachedGameObject = gameObject;
        cachedAnimation = GetComponent<Animation>();
        cachedRigidbody = GetComponent<Rigidbody>();
    }

    public virtual void RalroRoAwake()
    {
    }
}
