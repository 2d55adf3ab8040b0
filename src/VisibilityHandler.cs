/*
 * Forwards Unity's renderer visibility callbacks to the assigned pool behaviour, and does nothing
 * when none is set.
 */
using UnityEngine;

public class VisibilityHandler : MonoBehaviour
{
    public bool Overrided = false;
    
    public TileMapPoolBehaviourBase WarnObject;
    
    public virtual void OnBecameVisible()
    {
        if(WarnObject)
        {
            WarnObject.SetVisible();
        }
    }

    public virtual void OnBecameInvisible()
    {
        if(WarnObject)
        {
            WarnObject.SetInvisible();
        }
    }
}
