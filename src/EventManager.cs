using UnityEngine;

/// <summary>
/// Marks an object whose scripts take part in the event tests; the test and visibility handlers on
/// the same object look it up.
/// </summary>
public class EventManager : MonoBehaviour
{
}
