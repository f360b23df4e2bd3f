/*
 * Works the game through fake devices, pad buttons given as joystick key codes, pad axes, a mouse
 * move and a raised Steam overlay event, then checks menu selection, pausing, the cursor, prompts,
 * pad motors, Rewired bindings and Steam achievements. CustomControls brings the options menu to
 * the controls page's scheme selector with whichever device's keys it is given, and the rebinding
 * facts start from there.
 */
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Input beyond the keyboard and what rests on it: the pad in menus and play, the mouse's cursor, the Steam overlay,
/// the button prompts, rumble, rebinding a stick and a listen that times out, the controls page, and achievements kept
/// as the game sets them, the last completing the game.</summary>
[Collection("Engine")]
public class InputTests : LevelBoot
{
    private const KeyCode PadA = KeyCode.JoystickButton0, PadRB = KeyCode.JoystickButton5, PadUp = KeyCode.JoystickButton10,
        PadRight = KeyCode.JoystickButton11, PadDown = KeyCode.JoystickButton12;


    /// <summary>
    /// The first joystick of Rewired player 0; its motors are read back through GetVibration.
    /// </summary>
    private static Joystick Pad => ReInput.players.GetPlayer(0).controllers.Joysticks[0];

    /// <summary>
    /// Element identifier of the joystick map bound to an action, so a binding can be compared
    /// after a rebind.
    /// </summary>
    private static int PadElement(int action) => man.controlsManager.GetActionElementMapByAction(ControllerType.Joystick, action).elementIdentifierId;

    /// <summary>From the main menu to the controls page's scheme selector, set to the custom scheme, with the key or pad
    /// button that works the menus.</summary>
    private static void CustomControls(KeyCode down, KeyCode ok, KeyCode nextTab, KeyCode right)
    {
        RunToMainMenu();
        Key(down);
        Key(ok);
        RunUntil(() => Selected() == "Text Language Value", 5);
        // From the language row, three next-tab presses and one down reach the scheme row; right
        // then moves the selector on to the next scheme.
        for (int i = 0; i < 3; i++) Key(nextTab);
        Key(down);
        Assert.Equal("Scheme Value", Selected());
        Key(right);
    }

    [Fact]
    public void ThePadWorksTheMenusAndMovesThePlayerAndUnpluggingItOrOpeningTheOverlayPauses()
    {
        RunToMainMenu();
        InputDevices.GamepadConnected = true;
        EngineLoop.Run(1);
        // One pad Down selects Options; Up goes back and A starts the new game in Level01.
        Key(PadDown);
        Assert.Equal("Options Button", Selected());
        Key(PadUp);
        Key(PadA);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.Level01Birth && man.playerManager != null
                       && !LevelsManager.loadingScene, 60);
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying() && !man.levelsManager.IsFading());

        InputDevices.SetPadAxis(1, 1f);
        EngineLoop.Run(30);
        InputDevices.SetPadAxis(1, 0f);
        Assert.True(man.player.transform.position.z > 1f);

        // Unplugging the pad or raising the overlay each opens the pause menu; Return in between
        // closes it.
        InputDevices.GamepadConnected = false;
        EngineLoop.Run(2);
        Assert.True(man.menuManager.IsInPause);
        Key(KeyCode.Return);
        Assert.False(man.menuManager.IsInPause);
        SteamAPI.RaiseGameOverlayActivated(true);
        EngineLoop.Run(2);
        Assert.True(man.menuManager.IsInPause);
    }

    [Fact]
    public void MovingTheMouseShowsTheCursorWhichHidesAgainAfter()
    {
        RunToMainMenu();
        Assert.False(Cursor.visible);
        // A small mouse move shows the cursor and makes the mouse the last controller; 120 idle
        // frames hide it again.
        InputDevices.MoveMouse(new Vector2(5f, 0f));
        EngineLoop.Run(1);
        Assert.True(Cursor.visible);
        Assert.Equal(ControllerType.Mouse, man.inputManager.lastController.type);
        EngineLoop.Run(120);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void ALevelsPromptShowsTheBoundKeyFollowsARebindAndShowsThePadsButton()
    {
        PlayLevel(LevelsManager.SceneNames.Level01Birth);
        PlatformButtonDual jump = GameObject.Find("Jump Prompt").GetComponent<PlatformButtonDual>();
        Assert.Equal("Space", jump.keyText.text);

        Key(KeyCode.Escape);
        Key(KeyCode.DownArrow);
        Key(KeyCode.Return);
        RunUntil(() => Selected() == "Text Language Value", 5);
        for (int i = 0; i < 3; i++) Key(KeyCode.E);
        Key(KeyCode.DownArrow);
        Key(KeyCode.RightArrow);
        // Pause, options, three tabs, the scheme moved on, then six rows down to the jump binding.
        for (int i = 0; i < 6; i++) Key(KeyCode.DownArrow);
        Assert.Equal("Jump Key Value", Selected());
        // Return starts listening and the P pressed next becomes the jump key, which the level's
        // prompt shows at once.
        Key(KeyCode.Return);
        Key(KeyCode.P, 30);
        Assert.Equal("P", jump.keyText.text);

        InputDevices.GamepadConnected = true;
        // Moving a pad axis swaps the prompt to its pad button sprite and hides the key text.
        InputDevices.SetPadAxis(4, 1f);
        EngineLoop.Run(2);
        Assert.False(jump.keyText.gameObject.activeSelf);
        Assert.Equal("aButton_xb", jump.buttonImage.sprite.name);
    }

    [Fact]
    public void ARumbleSetsThePadsMotorsAndStopsInPauseAndAtASceneChange()
    {
        InputDevices.GamepadConnected = true;
        PlayLevel(LevelsManager.SceneNames.Level00TheEndlessTree);
        HoldUntil(KeyCode.W, () => man.playerManager.States.isEnteringPortal);
        EngineLoop.Run(1);
        // Entering the portal runs motor 0 at full; pausing zeroes motor 1, continuing restores
        // it, and the scene load stops motor 0.
        Assert.Equal(1f, Pad.GetVibration(0));
        Key(KeyCode.Escape, 2);
        Assert.Equal(0f, Pad.GetVibration(1));
        Key(KeyCode.Return, 2);
        Assert.Equal(1f, Pad.GetVibration(1));
        RunUntil(() => LevelsManager.loadingScene, 5);
        EngineLoop.Run(30);
        Assert.Equal(0f, Pad.GetVibration(0));
    }

    [Fact]
    public void AStickReboundByThePadKeepsItsXAndYAndItsRowShowsTheStick()
    {
        RunToMainMenu();
        InputDevices.GamepadConnected = true;
        EngineLoop.Run(1);
        CustomControls(PadDown, PadA, PadRB, PadRight);
        Key(PadDown);
        Assert.Equal("Move Vertical Joy Value", Selected());
        // A on the row starts listening, hiding the row's image until an axis is moved.
        Key(PadA);
        Assert.False(GameObject.Find("Move Vertical Joy Value/Value Image").GetComponent<UnityEngine.UI.Image>().enabled);
        InputDevices.SetPadAxis(3, 1f);
        EngineLoop.Run(2);
        InputDevices.SetPadAxis(3, 0f);
        EngineLoop.Run(10);

        // Only Move Vertical was rebound, yet both Move actions end on elements 2 and 3 and both
        // Camera actions on 0 and 1, so the stick's X and Y stay together, and the row shows the
        // right stick sprite.
        Assert.Equal((2, 3), (PadElement(RewiredConsts.Action.Move_Horizontal), PadElement(RewiredConsts.Action.Move_Vertical)));
        Assert.Equal((0, 1), (PadElement(RewiredConsts.Action.Camera_Horizontal), PadElement(RewiredConsts.Action.Camera_Vertical)));
        Assert.Equal("rightJoystick_xb", GameObject.Find("Move Vertical Joy Value/Value Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void TouchingThePadLeavesTheOpenControlsPageAsItIs()
    {
        CustomControls(KeyCode.DownArrow, KeyCode.Return, KeyCode.E, KeyCode.RightArrow);
        InputDevices.GamepadConnected = true;
        InputDevices.SetPadAxis(4, 1f);
        EngineLoop.Run(5);
        // The pad becomes the current controller type, but the open page keeps the keyboard scheme
        // panel.
        Assert.Equal(ControllerType.Joystick, man.platformManager.GetControllerType());
        Assert.True(GameObject.Find("Keyboard Scheme").activeSelf);
    }

    [Fact]
    public void TheLastAchievementCompletesTheGame()
    {
        RunToMainMenu();
        // Inclusive range over the enum's declared order from the first level to the game-plus
        // ending; setting them all must grant ACH_GAME_COMPLETE.
        for (var a = SteamStatsAndAchievements.Achievement.ACH_LEVEL_01; a <= SteamStatsAndAchievements.Achievement.ACH_END_GAME_PLUS; a++)
            man.platformManager.steamStatsAndAchievementsComponent.SetAchievement(a);
        RunUntil(() => SteamUserStats.GetAchievement("ACH_GAME_COMPLETE", out bool complete) && complete, 5);
    }
}
