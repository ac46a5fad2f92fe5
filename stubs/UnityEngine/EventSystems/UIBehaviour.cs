// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity engine, not rebuilt): the base of the UI
// components, with the lifecycle methods as protected virtuals; the UI part of the frame calls the
// rect, parent and canvas notifications when those change (see PlayerLoopUI).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }

        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }

        protected virtual void OnRectTransformDimensionsChange() { }
        protected virtual void OnTransformParentChanged() { }
        protected virtual void OnCanvasHierarchyChanged() { }
    }
}
