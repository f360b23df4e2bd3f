/*
 * Carries out the PC side of platform control. Lost controllers and an opened Steam overlay pause
 * gameplay, a newly connected controller switches the input mode, and the current controller is
 * found through the Rewired player. The Steam overlay callback is registered only when the Steam
 * manager reports it is initialized.
 */
using Steamworks;
using UnityEngine;
using Rewired;
using Debug = UnityEngine.Debug;

public class PCPlatformControl : MonoBehaviour, IPlatformControl
{
    /// <summary>
    /// Holds the overlay callback registration for as long as this component lives.
    /// </summary>
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    private void Awake()
    {
        // The events are static, so removing the handler before adding it prevents a second
        // subscription if Awake runs again.
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs obj)
    {
        // Pauses only during gameplay that is not already paused. Menus and non-playable scenes
        // are left alone.
        if (!man.menuManager.IsInPause && man.levelsManager.IsInPlayableScene())
        {
            man.menuManager.PauseMenu(true);
        }
    }

    private void OnControllerConnected(ControllerStatusChangedEventArgs obj)
    {

        
        // Menu-only controls are used while paused, at or before the main menu, and in the credits
        // scene. Anywhere else, gameplay controls are used.
        if (man.menuManager.IsInPause || man.levelsManager.WeAreInOrBeforeMainMenu() || man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.LevelXCredits))
        {
            man.inputManager.SetMenuControlsOnly();
        }
        else
        {
            man.inputManager.SetGameplayControlsOnly();
        }
    }

    void Start()
    {
        if (man.platformManager.steamManagerComponent.Initialized)
        {
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
        }
    }
    
    void OnGameOverlayActivated(GameOverlayActivated_t param)
    {
        // A nonzero flag means the overlay opened.
        if (param.m_bActive != 0)
        {
            Debug.Log("Steam Overlay has been activated");
            if (!man.menuManager.IsInPause && man.levelsManager.IsInPlayableScene())
            {
                man.menuManager.PauseMenu(true);
            }
        }
        else
        {
            Debug.Log("Steam Overlay has been closed");
        }
    }


    Controller IPlatformControl.GetController()
    {
        Controller ctrl = null;
        Player rPlayer = man.platformManager.myRewiredPlayer;
        if (rPlayer != null)
        {
            ctrl = rPlayer.controllers.GetLastActiveController();

            // The fallbacks apply only to keyboard builds: the keyboard if the player has one,
            // otherwise the first joystick. The result can still be null.
            if (ctrl == null && man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.KEYBOARD))
            {
                if (rPlayer.controllers.hasKeyboard)
                {
                    ctrl = rPlayer.controllers.Keyboard;
                }
                else
                {
                    ctrl = rPlayer.controllers.GetController<Joystick>(0);
                }
            }
        }
        return ctrl;
    }

    bool IPlatformControl.IsLeftJoyCon()
    {
        return false;
    }

    bool IPlatformControl.IsSingleJoyCon()
    {
        return false;
    }
}
