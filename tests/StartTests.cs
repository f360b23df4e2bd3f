/*
 * Boots from scene 0 and drives the main menu with simulated key presses, checking the selected
 * button after each step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start: scene 0 boots the managers, the splash runs, and the main menu answers the keyboard.</summary>
[Collection("Engine")]
public class StartTests : Boot
{
    [Fact]
    public void TheGameStartsAtTheMainMenuAndItsButtonsAnswerTheKeys()
    {
        // Waits for both the menu scene and a selected button, so the first name read is not
        // empty.
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.MainMenu && Selected() != null);
        Assert.Equal("Start Game Button", Selected());

        InputDevices.Press(KeyCode.DownArrow);
        // The frames after each press let the event system move the selection before it is read.
        EngineLoop.Run(10);
        Assert.Equal("Options Button", Selected());
        InputDevices.Press(KeyCode.DownArrow);
        EngineLoop.Run(10);
        Assert.Equal("Exit Button", Selected());

        InputDevices.Press(KeyCode.Return);
        EngineLoop.Run(5);
        // Return on the exit button shows up as a quit request on EngineLoop.
        Assert.True(EngineLoop.QuitRequested);
    }
}
