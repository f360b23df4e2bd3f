using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

// Playing this rumble controller:
// To call any rumble programatically, call rumbleManager.DoThisRumble(RumbleType); where the variable Rumble manager is referenced to the current RumbleManager gameobject and Rumble type is the enum with all different rumbles that exist.
// At the end of each level, make sure to stop all vibrations from the player's rumble controller (first player) by calling: rumbleManager.StopVibration();


public class RumbleManager : MonoBehaviour
{
    #region EVENTS (Structs, No class inheritance, do not touch)

    [System.Serializable]
    public struct RumbleGeneralEvents
    {
        public RumbleScriptableObject level01BirthBridge;
        public RumbleScriptableObject level01BirthBridgePiece;
        public RumbleScriptableObject level02ShapesOfAMemoryShortBridge;
        public RumbleScriptableObject level02ShapesOfAMemoryLongBridge;
        public RumbleScriptableObject level02ShapesOfAMemorySmallPiece;
        public RumbleScriptableObject level02ShapesOfAMemoryFinalBridge;
        public RumbleScriptableObject level03DesertOfTheMindBrickBridge;
        public RumbleScriptableObject level03DesertOfTheMindBridgePiece;
        public RumbleScriptableObject level03DesertOfTheMindFinalFloor;
        public RumbleScriptableObject level04Lifter;
        public RumbleScriptableObject level04Block1;
        public RumbleScriptableObject level04Block2;
        public RumbleScriptableObject level04Block3;
        public RumbleScriptableObject level05FallingBridge;
        public RumbleScriptableObject level05GateBridge;
        public RumbleScriptableObject level05Stairs;
        public RumbleScriptableObject levelXYellowRoomThunder;
        public RumbleScriptableObject rumbleLevelPortal;
        public RumbleScriptableObject rumbleTreeBranch;
        public RumbleScriptableObject rumbleMushroom;
        public RumbleScriptableObject rumbleBush;
        public RumbleScriptableObject rumbleLeaf;
        public RumbleScriptableObject rumbleCube;
    }

    [System.Serializable]
    public struct RumbleItemsAndSwitchesEvents
    {
        public RumbleScriptableObject rumbleItem;
        public RumbleScriptableObject rumbleSwitchOn;
        public RumbleScriptableObject rumbleSwitchOff;
    }

    [System.Serializable]
    public struct RumbleMenuEvents
    {
        public RumbleScriptableObject rumbleMenuPause;
        public RumbleScriptableObject rumbleMenuMove;
        public RumbleScriptableObject rumbleMenuOK;
        public RumbleScriptableObject rumbleMenuCancel;
        public RumbleScriptableObject rumbleMenuCategory;
        public RumbleScriptableObject rumbleTest; // For testing purposes.
    }

    [System.Serializable]
    public struct RumblePlayerEvents
    {
        public RumbleScriptableObject rumblePlayerHeartbeat;
        public RumbleScriptableObject rumblePlayerJump;
        public RumbleScriptableObject rumblePlayerHighFall;
        public RumbleScriptableObject rumblePlayerDeath;
        public RumbleScriptableObject rumblePlayerDeathByFall;
    }

    #endregion

    #region RUMBLE FILES

    [Header("RUMBLE FILES")] [SerializeField]
    private RumbleMenuEvents rumbleMenu;

    [SerializeField] private RumblePlayerEvents rumblePlayer;
    [SerializeField] private RumbleItemsAndSwitchesEvents rumbleItemsAndSwitches;
    [SerializeField] private RumbleGeneralEvents rumbleGeneral;

    public RumbleMenuEvents RumbleMenu
    {
        get => rumbleMenu;
        private set => rumbleMenu = value;
    }

    public RumblePlayerEvents RumblePlayer
    {
        get => rumblePlayer;
        private set => rumblePlayer = value;
    }

    public RumbleItemsAndSwitchesEvents RumbleItemsAndSwitches
    {
        get => rumbleItemsAndSwitches;
        private set => rumbleItemsAndSwitches = value;
    }

    public RumbleGeneralEvents RumbleGeneral
    {
        get => rumbleGeneral;
        private set => rumbleGeneral = value;
    }

    #endregion

    #region DEBUG

    [Header("/// DEBUG ///:")] public bool testVibration;

    public enum RumbleTypes
    {
        None,
        TestRumble,
        ItemCollect,
        ItemPlace,
        ItemRemove,
        PlayerHeartbeat,
        PlayerJump,
        PlayerHighFall,
        PlayerDeath,
        PlayerDeathByFall,
        BirthBridge,
        BirthBridgePiece,
        ShapesOfAMemoryShortBridge,
        ShapesOfAMemoryLongBridge,
        ShapesOfAMemorySmallPiece,
        ShapesOfAMemoryFinalBridge,
        DesertOfTheMindBrickBridge,
        DesertOfTheMindBridgePiece,
        DesertOfTheMindFinalFloor,
        StructuredThoughtsLifter,
        StructuredThoughtsBlock1,
        StructuredThoughtsBlock2,
        StructuredThoughtsBlock3,
        LongingOfTheStonesFallingBridge,
        LongingOfTheStonesGateBridge,
        LongingOfTheStonesStairs,
        GeneralLevelPortal = 30,
        GeneralTreeBranch = 31,
        MenuPause = 50,
        MenuMove = 51,
        MenuOK = 52,
        MenuCancel = 53,
        MenuCategory = 54
    }

    public RumbleTypes rumbleToTest;

    #endregion

    #region PRIVATE VARIABLES

    [Range(0.1f, 1)] private float masterRumble = 1f;

    private bool vibrate = false;
    private Coroutine rumbleCoroutine;

    #endregion

    #region METHODS (IMPLEMENTATION)

    #region TEST AND OVERRIDES

    private void OnValidate()
    {
        if (testVibration)
        {
            if (Application.isPlaying)
            {
                if (!rumbleToTest.Equals(RumbleTypes.None))
                {
                    DoThisRumble(rumbleToTest);
                }
            }
            else
            {
#if UNITY_EDITOR
                if (UnityEditor.EditorApplication.isPlaying)
                {
                    if (!rumbleToTest.Equals(RumbleTypes.None))
                    {
                        DoThisRumble(rumbleToTest);
                    }
                }
#endif
            }

            testVibration = false;
        }
    }

    public void SetMasterRumble(float newValue)
    {
        masterRumble = newValue;
    }

    /// <summary>
    /// Stops all controllers from vibrating. If temporary is false, it also ends the running rumble. Only use at full scene transitions
    /// </summary>
    /// <param name="temporary"></param>
    public void StopVibration(bool temporary = true)
    {
        if (!temporary)
        {
            vibrate = false;
            if (rumbleCoroutine != null)
            {
                StopCoroutine(rumbleCoroutine);
                rumbleCoroutine = null;
            }
        }

        foreach (Joystick jostick in man.inputManager.GetJoysticks())
        {
            jostick.StopVibration();
        }
    }

    #endregion

    #region RUMBLE METHODS

    /// <summary>
    /// This method playes a desired rumble with (optional) custom duration
    /// </summary>
    /// <param name="rumbleType">Rumble to play, check list in RumbleTypes to select proper type</param>
    /// <param name="isOptionsRumble">Set to true to play when the game is paused (the rumble then runs on unscaled time)</param>
    /// <param name="newOverrideDuration">Optional duration override to RumbleScriptAbleObject. Use this for endless loop, value based or hardcoded durations.</param>
    public void DoThisRumble(RumbleTypes rumbleType, bool isOptionsRumble = false, float newOverrideDuration = -1)
    {
        if (rumbleType == RumbleTypes.None)
        {
            return;
        }

        PlayRumble(rumbleType, isOptionsRumble, newOverrideDuration);
    }

    public void PlayRumble(RumbleTypes type, bool isOptionsRumble = false, float newOverrideDuration = -1f)
    {
        RumbleScriptableObject rumble = null;
        switch (type)
        {
            case RumbleTypes.None:
            default:
                break;
            case RumbleTypes.ItemCollect:
                rumble = rumbleItemsAndSwitches.rumbleItem;
                break;
            case RumbleTypes.ItemPlace:
                rumble = rumbleItemsAndSwitches.rumbleSwitchOn;
                break;
            case RumbleTypes.ItemRemove:
                rumble = rumbleItemsAndSwitches.rumbleSwitchOff;
                break;
            case RumbleTypes.PlayerHeartbeat:
                rumble = rumblePlayer.rumblePlayerHeartbeat;
                break;
            case RumbleTypes.PlayerJump:
                rumble = rumblePlayer.rumblePlayerJump;
                break;
            case RumbleTypes.PlayerHighFall:
                rumble = rumblePlayer.rumblePlayerHighFall;
                break;
            case RumbleTypes.PlayerDeath:
                rumble = rumblePlayer.rumblePlayerDeath;
                break;
            case RumbleTypes.PlayerDeathByFall:
                rumble = rumblePlayer.rumblePlayerDeathByFall;
                break;
            case RumbleTypes.BirthBridge:
                rumble = rumbleGeneral.level01BirthBridge;
                break;
            case RumbleTypes.BirthBridgePiece:
                rumble = rumbleGeneral.level01BirthBridgePiece;
                break;
            case RumbleTypes.ShapesOfAMemoryShortBridge:
                rumble = rumbleGeneral.level02ShapesOfAMemoryShortBridge;
                break;
            case RumbleTypes.ShapesOfAMemoryLongBridge:
                rumble = rumbleGeneral.level02ShapesOfAMemoryLongBridge;
                break;
            case RumbleTypes.ShapesOfAMemorySmallPiece:
                rumble = rumbleGeneral.level02ShapesOfAMemorySmallPiece;
                break;
            case RumbleTypes.ShapesOfAMemoryFinalBridge:
                rumble = rumbleGeneral.level02ShapesOfAMemoryFinalBridge;
                break;
            case RumbleTypes.DesertOfTheMindBrickBridge:
                rumble = rumbleGeneral.level03DesertOfTheMindBrickBridge;
                break;
            case RumbleTypes.DesertOfTheMindBridgePiece:
                rumble = rumbleGeneral.level03DesertOfTheMindBridgePiece;
                break;
            case RumbleTypes.DesertOfTheMindFinalFloor:
                rumble = rumbleGeneral.level03DesertOfTheMindFinalFloor;
                break;
            case RumbleTypes.StructuredThoughtsLifter:
                rumble = rumbleGeneral.level04Lifter;
                break;
            case RumbleTypes.StructuredThoughtsBlock1:
                rumble = rumbleGeneral.level04Block1;
                break;
            case RumbleTypes.StructuredThoughtsBlock2:
                rumble = rumbleGeneral.level04Block2;
                break;
            case RumbleTypes.StructuredThoughtsBlock3:
                rumble = rumbleGeneral.level04Block3;
                break;
            case RumbleTypes.LongingOfTheStonesFallingBridge:
                rumble = rumbleGeneral.level05FallingBridge;
                break;
            case RumbleTypes.LongingOfTheStonesGateBridge:
                rumble = rumbleGeneral.level05GateBridge;
                break;
            case RumbleTypes.LongingOfTheStonesStairs:
                rumble = rumbleGeneral.level05Stairs;
                break;
            case RumbleTypes.GeneralLevelPortal:
                rumble = rumbleGeneral.rumbleLevelPortal;
                break;
            case RumbleTypes.GeneralTreeBranch:
                rumble = rumbleGeneral.rumbleTreeBranch;
                break;
            case RumbleTypes.MenuPause:
                rumble = rumbleMenu.rumbleMenuPause;
                break;
            case RumbleTypes.MenuMove:
                rumble = rumbleMenu.rumbleMenuMove;
                break;
            case RumbleTypes.MenuOK:
                rumble = rumbleMenu.rumbleMenuOK;
                break;
            case RumbleTypes.MenuCancel:
                rumble = rumbleMenu.rumbleMenuCancel;
                break;
            case RumbleTypes.MenuCategory:
                rumble = rumbleMenu.rumbleMenuCategory;
                break;
            case RumbleTypes.TestRumble:
                rumble = rumbleMenu.rumbleTest;
                break;
        }

        if (rumble != null)
        {
            vibrate = true;

            if (rumbleCoroutine != null)
                StopCoroutine(rumbleCoroutine);

            rumbleCoroutine = StartCoroutine(RumbleCurveCustom(rumble, isOptionsRumble, newOverrideDuration));
        }
    }

    #endregion

    #region CUSTOM RUMBLE COROUTINE

    /// <summary>
    /// This method vibrates all joysticks following the curves and maximum intensities of the given rumble
    /// </summary>
    /// <param name="rumble">Rumble to play</param>
    /// <param name="ignorePause">Keep playing while the game is paused, using unscaled time</param>
    /// <param name="newOverrideDuration">Duration to use instead of the rumble's own one when not negative</param>
    /// <returns>Null when complete</returns>
    private IEnumerator RumbleCurveCustom(RumbleScriptableObject rumble, bool ignorePause = false,
        float newOverrideDuration = -1)
    {
        float t = 0f;

        float duration = rumble.duration;

        if (newOverrideDuration >= 0)
        {
            duration = newOverrideDuration;
        }

        while (t <= duration && vibrate)
        {
            if (man.menuManager.IsInPause && !ignorePause)
            {
                StopVibration(true);
            }
            else
            {
                foreach (Joystick joystick in man.inputManager.GetJoysticks())
                {
                    if (!joystick.supportsVibration)
                        continue;

                    if (joystick.vibrationMotorCount > 3)
                    {
                        joystick.SetVibration(3,
                            rumble.LoPoRightIntensity.Evaluate(t / duration) * rumble.LowPowerRightMaxIntensity *
                            masterRumble);
                        joystick.SetVibration(2,
                            rumble.LoPoLeftIntensity.Evaluate(t / duration) * rumble.LowPowerLeftMaxIntensity *
                            masterRumble);
                        joystick.SetVibration(1,
                            rumble.HiPoRightIntensity.Evaluate(t / duration) * rumble.HighPowerRightMaxIntensity *
                            masterRumble);
                        joystick.SetVibration(0,
                            rumble.HiPoLeftIntensity.Evaluate(t / duration) * rumble.HighPowerLeftMaxIntensity *
                            masterRumble);
                    }
                    else if (joystick.vibrationMotorCount > 2)
                    {
                        joystick.SetVibration(2,
                            rumble.LoPoLeftIntensity.Evaluate(t / duration) * rumble.LowPowerLeftMaxIntensity *
                            masterRumble);
                        joystick.SetVibration(1,
                            rumble.HiPoRightIntensity.Evaluate(t / duration) * rumble.HighPowerRightMaxIntensity *
                            masterRumble);
                        joystick.SetVibration(0,
                            rumble.HiPoLeftIntensity.Evaluate(t / duration) * rumble.HighPowerLeftMaxIntensity *
                            masterRumble);
                    }
                    else if (joystick.vibrationMotorCount > 1)
                    {
                        joystick.SetVibration(1,
                            rumble.HiPoRightIntensity.Evaluate(t / duration) * rumble.HighPowerRightMaxIntensity *
                            masterRumble);
                        joystick.SetVibration(0,
                            rumble.HiPoLeftIntensity.Evaluate(t / duration) * rumble.HighPowerLeftMaxIntensity *
                            masterRumble);
                    }
                    else if (joystick.vibrationMotorCount > 0)
                    {
                        joystick.SetVibration(0,
                            rumble.HiPoLeftIntensity.Evaluate(t / duration) * rumble.HighPowerLeftMaxIntensity *
                            masterRumble);
                    }
                }

                if (ignorePause)
                {
                    t += Time.unscaledDeltaTime;
                }
                else
                {
                    t += Time.deltaTime;
                }
            }

            yield return null;
        }

        StopVibration(false);
    }

    #endregion

    #endregion
}
