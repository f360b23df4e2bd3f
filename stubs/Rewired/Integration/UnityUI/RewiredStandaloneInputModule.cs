// Stand-in for Rewired.Integration.UnityUI.RewiredStandaloneInputModule (Rewired input library: the UI input module reading player 0's menu actions).
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    /// <summary>The engine's standalone module, but its "Horizontal", "Vertical", "Submit" and "Cancel" come from player 0's
    /// menu actions through the enabled maps, so menus answer only while the game has its menu maps on.</summary>
    public class RewiredStandaloneInputModule : StandaloneInputModule
    {
        protected override void Awake()
        {
            base.Awake();
            inputOverride = GetComponent<PlayerInput>() ?? gameObject.AddComponent<PlayerInput>();
        }

        private sealed class PlayerInput : BaseInput
        {
            private static int Action(string name)
            {
                switch (name)
                {
                    case "Horizontal": return 92;   // Menu Horizontal Fixed
                    case "Vertical": return 89;     // Menu Vertical Fixed
                    case "Submit": return 53;       // Menu OK
                    case "Cancel": return 14;       // Menu Cancel
                    default: return -1;
                }
            }

            public override float GetAxisRaw(string axisName)
            {
                int action = Action(axisName);
                return action < 0 ? base.GetAxisRaw(axisName) : ReInput.players.GetPlayer(0).GetAxisRaw(action);
            }

            public override bool GetButtonDown(string buttonName)
            {
                int action = Action(buttonName);
                return action < 0 ? base.GetButtonDown(buttonName) : ReInput.players.GetPlayer(0).GetButtonDown(action);
            }
        }
    }
}
