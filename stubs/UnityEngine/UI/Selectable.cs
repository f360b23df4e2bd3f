// Stand-in for UnityEngine.UI.Selectable (Unity UI: a control that can be selected and navigated to; no visual transitions are drawn).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        private static readonly List<Selectable> enabledSelectables = new List<Selectable>();

        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private ColorBlock m_Colors;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        /// <summary>The selectables that are enabled on active objects, in the order they were enabled.</summary>
        public static List<Selectable> allSelectables => enabledSelectables;

        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }

        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }

        /// <summary>
        /// In this stub the setter only stores the flag, unlike Unity, which also clears the event
        /// system's selection when this object is selected and becomes non-interactable.
        /// </summary>
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            enabledSelectables.Add(this);
        }

        protected override void OnDisable()
        {
            enabledSelectables.Remove(this);
            base.OnDisable();
        }

        /// <summary>
        /// In this stub only the flag counts, unlike Unity, which also returns false when a parent
        /// CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        /// <summary>Makes this the event system's selection, unless a selection is already in progress.</summary>
        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>The interactable, navigable selectable found in the direction (world space): of those ahead of this one,
        /// the nearest and most in line. Null if there is none.</summary>
        public Selectable FindSelectable(Vector3 dir)
        {
            Selectable found = null;
            float best = 0f;
            foreach (Selectable other in enabledSelectables)
            {
                if (other == this || !other.IsInteractable() || other.navigation.mode == Navigation.Mode.None) continue;
                Vector3 toOther = other.transform.position - transform.position;
                // In this stub both ends are transform positions, unlike Unity, which measures
                // from a point on this selectable's rect edge in the move's direction.
                float score = Vector3.Dot(dir.normalized, toOther) / toOther.sqrMagnitude;
                if (score > best)
                {
                    best = score;
                    found = other;
                }
            }
            return found;
        }

        /// <summary>Explicit: the neighbour set for that side. Horizontal or Automatic: found by position. Otherwise null.</summary>
        public virtual Selectable FindSelectableOnLeft()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnLeft;
            if ((m_Navigation.mode & Navigation.Mode.Horizontal) != 0) return FindSelectable(transform.rotation * Vector3.left);
            return null;
        }

        public virtual Selectable FindSelectableOnRight()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnRight;
            if ((m_Navigation.mode & Navigation.Mode.Horizontal) != 0) return FindSelectable(transform.rotation * Vector3.right);
            return null;
        }

        public virtual Selectable FindSelectableOnUp()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnUp;
            if ((m_Navigation.mode & Navigation.Mode.Vertical) != 0) return FindSelectable(transform.rotation * Vector3.up);
            return null;
        }

        public virtual Selectable FindSelectableOnDown()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnDown;
            if ((m_Navigation.mode & Navigation.Mode.Vertical) != 0) return FindSelectable(transform.rotation * Vector3.down);
            return null;
        }

        private void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        /// <summary>Selects the selectable found in the move's direction, if there is an active one.</summary>
        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        /// <summary>
        /// In this stub a press does nothing, unlike Unity, where a left press on an interactable,
        /// navigable selectable selects it.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }

        public virtual void OnPointerUp(PointerEventData eventData) { }

        public virtual void OnPointerEnter(PointerEventData eventData) { }

        public virtual void OnPointerExit(PointerEventData eventData) { }

        public virtual void OnSelect(BaseEventData eventData) { }

        public virtual void OnDeselect(BaseEventData eventData) { }
    }
}
