/*
 * Passes a Throw call to the Hand component on the parent transform, which must have one.
 */
using UnityEngine;

public class ThrowHandler : MonoBehaviour
{
    public void Throw()
    {
        transform.parent.GetComponent<Hand>().Throw();
    }
}
