// Stand-in for Rewired's enums and small value types (Rewired input library: small working replacement).
namespace Rewired
{
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    public enum ControllerElementType
    {
        Axis = 0,
        Button = 1
    }

    /// <summary>The direction in which an element moves its action.</summary>
    public enum Pole
    {
        Positive = 0,
        Negative = 1
    }

    public enum AxisRange
    {
        Full = 0,
        Positive = 1,
        Negative = 2
    }

    /// <summary>Sent with ReInput.ControllerConnectedEvent and ControllerDisconnectedEvent.</summary>
    public sealed class ControllerStatusChangedEventArgs
    {
        internal ControllerStatusChangedEventArgs(ControllerType controllerType, int controllerId)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
        }

        public ControllerType controllerType { get; }
        public int controllerId { get; }
    }

    /// <summary>An element the InputMapper saw being used, as handed to its isElementAllowedCallback.</summary>
    public struct ControllerPollingInfo
    {
        internal ControllerPollingInfo(ControllerType controllerType, int elementIdentifierId)
        {
            this.controllerType = controllerType;
            this.elementIdentifierId = elementIdentifierId;
        }

        public ControllerType controllerType { get; }
        public int elementIdentifierId { get; }
    }
}
