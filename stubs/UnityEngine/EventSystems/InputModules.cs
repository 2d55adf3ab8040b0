// Engine stand-in: UnityEngine.EventSystems input modules. A pointer module keeps one
// PointerEventData per pointer id and updates it from the touches that Input holds.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        [System.NonSerialized] EventSystem m_EventSystem;

        protected EventSystem eventSystem { get { return m_EventSystem; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystem = GetComponent<EventSystem>();
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        [System.NonSerialized] protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        /// <summary>The pointer's data; true when it was created now.</summary>
        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem) { pointerId = id };
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        /// <summary>Updates the touch's pointer data: pressed when it begins, released when it ends.</summary>
        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            PointerEventData pointerData;
            bool created = GetPointerData(input.fingerId, out pointerData, true);
            pressed = created || input.phase == TouchPhase.Began;
            released = input.phase == TouchPhase.Canceled || input.phase == TouchPhase.Ended;
            if (created) pointerData.position = input.position;
            pointerData.delta = pressed ? Vector2.zero : input.position - pointerData.position;
            pointerData.position = input.position;
            pointerData.button = PointerEventData.InputButton.Left;
            pointerData.pointerCurrentRaycast = new RaycastResult();
            return pointerData;
        }
    }

    /// <summary>The touch module; MultiTouchInputModule reads the touches through it.</summary>
    public class TouchInputModule : PointerInputModule
    {
    }

    /// <summary>Finds what a pointer ray hits; with no renderer a ray hits nothing.</summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
    }
}
