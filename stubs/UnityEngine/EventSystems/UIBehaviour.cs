// Engine stand-in: UnityEngine.EventSystems.UIBehaviour, the base of the UI components: the
// lifecycle messages as protected virtual methods that the player loop calls by name.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        /// <summary>True while the component is enabled on an active object.</summary>
        public virtual bool IsActive() { return isActiveAndEnabled; }

        protected virtual void OnCanvasGroupChanged() { }

        /// <summary>A CanvasGroup on this object or above changed (the engine's message).</summary>
        internal void CanvasGroupChanged() { OnCanvasGroupChanged(); }
    }
}
