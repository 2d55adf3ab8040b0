// Engine stand-in: UnityEngine.UI.Mask, the component that clips the graphics below it to its own
// graphic. Nothing is drawn here, so it only marks the object as a mask.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
    }
}
