// Stand-in for UnityEngine.EventSystems.StandaloneInputModule (Unity UI: keyboard and pad navigation; no pointer exists here).
namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : BaseInputModule
    {
        /// <summary>Seconds a direction is held before its move repeats, and then between repeats.</summary>
        private const float RepeatDelay = 0.5f, RepeatInterval = 0.1f;

        private MoveDirection heldDirection = MoveDirection.None;
        private float nextMoveTime;

        private const string horizontalAxis = "Horizontal", verticalAxis = "Vertical", submitButton = "Submit", cancelButton = "Cancel";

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

        /// <summary>A move goes out when a direction is pressed, and again while it is held: after RepeatDelay, then each
        /// RepeatInterval (unscaled time, so it works while the game is paused).</summary>
        protected bool SendMoveEventToSelectedObject()
        {
            Vector2 movement = GetRawMoveVector();
            AxisEventData axisEventData = GetAxisEventData(movement.x, movement.y, 0.6f);
            MoveDirection direction = axisEventData.moveDir;
            if (direction == heldDirection && (direction == MoveDirection.None || Time.unscaledTime < nextMoveTime)) return false;
            nextMoveTime = Time.unscaledTime + (direction == heldDirection ? RepeatInterval : RepeatDelay);
            heldDirection = direction;
            if (direction == MoveDirection.None) return false;
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisEventData, ExecuteEvents.moveHandler);
            return axisEventData.used;
        }
    }
}
