// Stand-in for UnityEngine.EventSystems.BaseInput (Unity UI: the input that an input module reads; another module may put its own in place).
namespace UnityEngine.EventSystems
{
    public class BaseInput : UIBehaviour
    {
        /// <summary>Unity's input axes ("Horizontal", "Vertical") from the host's keyboard and pad.</summary>
        public virtual float GetAxisRaw(string axisName) => Input.GetAxisRaw(axisName);

        /// <summary>The default buttons: "Submit" is Return, KeypadEnter, Space or pad button 0 going down this frame;
        /// "Cancel" is Escape or pad button 1 going down; the navigation axes go down with their keys.</summary>
        public virtual bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Submit":
                    return AnyDown(KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space, KeyCode.JoystickButton0);
                case "Cancel":
                    return AnyDown(KeyCode.Escape, KeyCode.JoystickButton1);
                case "Horizontal":
                    return AnyDown(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D);
                case "Vertical":
                    return AnyDown(KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.W, KeyCode.S);
                default:
                    return false;
            }
        }

        private static bool AnyDown(params KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
                if (Input.GetKeyDown(key)) return true;
            return false;
        }
    }
}
