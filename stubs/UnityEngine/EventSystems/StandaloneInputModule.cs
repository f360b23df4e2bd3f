// Stand-in for UnityEngine.EventSystems.StandaloneInputModule (Unity UI: keyboard and pad navigation; no pointer exists here).
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
        private float m_PrevActionTime = float.NegativeInfinity;
        private Vector2 m_LastMoveVector;
        private int m_ConsecutiveMoveCount;

        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
        public float inputActionsPerSecond { get; set; } = 10f;
        public float repeatDelay { get; set; } = 0.5f;

        /// <summary>Sends Move, then Submit and Cancel, to the selected object while the event system sends navigation events.</summary>
        public override void Process()
        {
            if (!eventSystem.sendNavigationEvents) return;
            bool usedEvent = SendMoveEventToSelectedObject();
            if (!usedEvent) SendSubmitEventToSelectedObject();
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            GameObject selected = eventSystem.currentSelectedGameObject;
            if (selected == null) return false;
            BaseEventData data = GetBaseEventData();
            if (input.GetButtonDown(submitButton)) ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            if (input.GetButtonDown(cancelButton)) ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.cancelHandler);
            return data.used;
        }

        private Vector2 GetRawMoveVector()
        {
            Vector2 move = new Vector2(input.GetAxisRaw(horizontalAxis), input.GetAxisRaw(verticalAxis));
            if (input.GetButtonDown(horizontalAxis)) move.x = move.x < 0f ? -1f : move.x > 0f ? 1f : 0f;
            if (input.GetButtonDown(verticalAxis)) move.y = move.y < 0f ? -1f : move.y > 0f ? 1f : 0f;
            return move;
        }

        /// <summary>As the engine: a move goes out at once, then repeats after repeatDelay while held in the same direction,
        /// at most inputActionsPerSecond times a second (unscaled time, so it works while the game is paused).</summary>
        protected bool SendMoveEventToSelectedObject()
        {
            float time = Time.unscaledTime;
            Vector2 movement = GetRawMoveVector();
            if (Mathf.Approximately(movement.x, 0f) && Mathf.Approximately(movement.y, 0f))
            {
                m_ConsecutiveMoveCount = 0;
                return false;
            }
            bool similarDir = movement.x * m_LastMoveVector.x + movement.y * m_LastMoveVector.y > 0f;
            if (similarDir && m_ConsecutiveMoveCount == 1)
            {
                if (time <= m_PrevActionTime + repeatDelay) return false;
            }
            else if (time <= m_PrevActionTime + 1f / inputActionsPerSecond) return false;

            AxisEventData axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
            if (axisEventData.moveDir != MoveDirection.None)
            {
                ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
                if (!similarDir) m_ConsecutiveMoveCount = 0;
                m_ConsecutiveMoveCount++;
                m_PrevActionTime = time;
                m_LastMoveVector = movement;
            }
            else m_ConsecutiveMoveCount = 0;
            return axisEventData.used;
        }
    }
}
