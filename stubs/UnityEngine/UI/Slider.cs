// Stand-in for UnityEngine.UI.Slider (Unity UI: a value between a minimum and a maximum, moved by navigation along its axis).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public Direction direction { get => m_Direction; set => m_Direction = value; }

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }

        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }

        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }

        /// <summary>Kept between minValue and maxValue (rounded with wholeNumbers); a change raises onValueChanged.</summary>
        public virtual float value { get => m_Value; set => Set(value); }

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        private bool horizontal => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;

        private bool reversed => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;

        private float stepSize => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;

        /// <summary>
        /// Like Unity's slider, it clamps, rounds and raises onValueChanged only on a real change.
        /// Unlike Unity, it updates no fill or handle, since nothing is drawn here.
        /// </summary>
        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) newValue = Mathf.Round(newValue);
            if (m_Value == newValue) return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }

        /// <summary>Along its axis a move changes the value by one step, unless there is an explicit neighbour that way; otherwise it navigates.</summary>
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (horizontal && FindSelectableOnLeft() == null) Set(reversed ? value + stepSize : value - stepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Right:
                    if (horizontal && FindSelectableOnRight() == null) Set(reversed ? value - stepSize : value + stepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Up:
                    if (!horizontal && FindSelectableOnUp() == null) Set(reversed ? value - stepSize : value + stepSize);
                    else base.OnMove(eventData);
                    break;
                case MoveDirection.Down:
                    if (!horizontal && FindSelectableOnDown() == null) Set(reversed ? value + stepSize : value - stepSize);
                    else base.OnMove(eventData);
                    break;
            }
        }

        public override Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnLeft();

        public override Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnRight();

        public override Selectable FindSelectableOnUp() => navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnUp();

        public override Selectable FindSelectableOnDown() => navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnDown();
    }
}
