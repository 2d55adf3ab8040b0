using UnityEngine;
using RalroRo.Attributes;

/// <summary>
/// RalroRoSingleton only deals with loading an object of type T. If the class is not of type RalroRoSingleton it may not properly be instantiated.
/// That's cool it's what RalroRoSingletonBehaviour is for.
/// </summary>
public class RalroRoSingletonBehaviour : RalroRoBehaviour {

    /// <summary>
    /// Hook called once, after the singleton is found or created and its cached components are
    /// assigned.
    /// </summary>
    public virtual void OnSingletonInitComplete()
    {

    }
}
