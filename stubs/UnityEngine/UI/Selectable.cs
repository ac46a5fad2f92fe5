// Stand-in for UnityEngine.UI.Selectable (Unity engine, not rebuilt): the interactable state (its own
// flag and the CanvasGroups above it), the selection state from the pointer events it handles, and
// the colour-tint transition of its target graphic.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] internal Color m_NormalColor;
        [SerializeField] internal Color m_HighlightedColor;
        [SerializeField] internal Color m_PressedColor;
        [SerializeField] internal Color m_SelectedColor;
        [SerializeField] internal Color m_DisabledColor;
        [SerializeField] internal float m_ColorMultiplier;
        [SerializeField] internal float m_FadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    m_NormalColor = new Color32(255, 255, 255, 255),
                    m_HighlightedColor = new Color32(245, 245, 245, 255),
                    m_PressedColor = new Color32(200, 200, 200, 255),
                    m_SelectedColor = new Color32(245, 245, 245, 255),
                    m_DisabledColor = new Color32(200, 200, 200, 128),
                    m_ColorMultiplier = 1f,
                    m_FadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler,
        IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Selected,
            Disabled
        }

        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] bool m_Interactable = true;

        bool m_pointerDown;
        bool m_hasSelection;

        protected Selectable() { }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                EventSystem system = EventSystem.current;
                if (!value && system != null && system.currentSelectedGameObject == gameObject)
                {
                    system.SetSelectedGameObject(null);
                }
                OnSetProperty();
            }
        }

        // Its own flag, and every enabled CanvasGroup above it (up to one that ignores its parents).
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, false); }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                {
                    return SelectionState.Disabled;
                }
                if (m_pointerDown)
                {
                    return SelectionState.Pressed;
                }
                if (m_hasSelection)
                {
                    return SelectionState.Selected;
                }
                return SelectionState.Normal;
            }
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            EventSystem system = EventSystem.current;
            m_hasSelection = system != null && system.currentSelectedGameObject == gameObject;
            m_pointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }

        protected override void OnDisable()
        {
            InstantClearState();
            base.OnDisable();
        }

        protected virtual void InstantClearState()
        {
            m_pointerDown = false;
            m_hasSelection = false;
            DoStateTransition(SelectionState.Normal, true);
        }

        void OnSetProperty() { DoStateTransition(currentSelectionState, false); }

        void Evaluate() { DoStateTransition(currentSelectionState, false); }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy || m_Transition != Transition.ColorTint || m_TargetGraphic == null)
            {
                return;
            }
            Color tint;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.m_HighlightedColor; break;
                case SelectionState.Pressed: tint = m_Colors.m_PressedColor; break;
                case SelectionState.Selected: tint = m_Colors.m_SelectedColor; break;
                case SelectionState.Disabled: tint = m_Colors.m_DisabledColor; break;
                default: tint = m_Colors.m_NormalColor; break;
            }
            m_TargetGraphic.CrossFadeColor(tint * m_Colors.m_ColorMultiplier, instant ? 0f : m_Colors.m_FadeDuration, true, true);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            EventSystem system = EventSystem.current;
            if (IsInteractable() && system != null)
            {
                system.SetSelectedGameObject(gameObject, eventData);
            }
            m_pointerDown = true;
            Evaluate();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_pointerDown = false;
            Evaluate();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_hasSelection = true;
            Evaluate();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_hasSelection = false;
            Evaluate();
        }
    }
}
