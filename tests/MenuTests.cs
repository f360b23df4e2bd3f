/*
 * Drives the running game with key presses and checks the menus through what the event system has
 * selected, the active scene, the number of loaded scenes and menu managers, and the main menu
 * levels manager's fader and audio. Each test reaches its starting point through PlayLevel or
 * RunToMainMenu. It then alternates key presses with engine runs until a condition holds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menus around the levels: the hub's levels panel in the pause menu, the main menu left idle or in use, and
/// the main menu's levels manager.</summary>
[Collection("Engine")]
public class MenuTests : LevelBoot
{
    [Fact]
    public void TheHubsLevelsPanelMovesOverTheVisitedLevelsAndLoadsTheChosenOne()
    {
        PlayLevel(LevelsManager.SceneNames.Level00TheEndlessTree);
        // Raising the highest visited scene before the panel opens lets the panel reach further
        // levels. Two presses move from Level Button 3 to Level Button 5, and one more leaves the
        // list for the Go Back button.
        man.gameDataManager.gameData.higherSceneVisited = (int)LevelsManager.SceneNames.Level02ShapesOfAMemory;
        Key(KeyCode.Escape);
        Key(KeyCode.DownArrow);
        Key(KeyCode.Return);
        Assert.Equal("Level Button 3", Selected());

        Key(KeyCode.DownArrow);
        Key(KeyCode.DownArrow);
        Assert.Equal("Level Button 5", Selected());
        Key(KeyCode.DownArrow);
        Assert.Equal("Levels Go Back Button", Selected());
        Key(KeyCode.UpArrow);
        Assert.Equal("Level Button 5", Selected());

        Key(KeyCode.Return);
        // The test waits for both the build index and a player manager, so the chosen level must
        // have loaded far enough to have a player, not just become the active scene.
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.Level02ShapesOfAMemory
                       && man.playerManager != null, 60);
    }

    [Fact]
    public void LeftIdleTheMainMenuGoesToTheSplashAndBackWithOneMenuLoaded()
    {
        RunToMainMenu();
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.SplashScreen, 40);
        // The second trip through the splash checks that returning does not stack a scene or a
        // MainMenuManager. There must still be exactly two scenes and exactly one manager.
        RunToMainMenu();
        EngineLoop.Run(300);
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Single(Object.FindObjectsOfType<MainMenuManager>());
    }

    [Fact]
    public void TheMainMenusLevelsManagerFadesItsFaderOutAndItsAudioIn()
    {
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.MainMenu);
        // The fade is checked one engine step after the menu becomes active, while the fader is
        // still partly opaque and the audio below full volume. The wait below then requires both
        // to reach their end values.
        EngineLoop.Run(1);
        MainMenuLevelsManager levels = Object.FindObjectOfType<MainMenuLevelsManager>();
        Assert.Equal(2, levels.loadedLevelIndex);
        Assert.True(levels.fader.color.a > 0f && levels.sceneAudio.volume < 1f);
        RunUntil(() => levels.fader.color.a == 0f && levels.sceneAudio.volume == 1f, 10);
    }

    [Fact]
    public void TheMenuKeysKeepTheMainMenuFromGoingIdle()
    {
        RunToMainMenu();
        MainMenuManager menu = Object.FindObjectOfType<MainMenuManager>();
        for (int i = 0; i < 27; i++) Key(i % 2 == 0 ? KeyCode.DownArrow : KeyCode.UpArrow, 90);
        // Unity's overloaded != reports a destroyed object as null. A menu unloaded by going idle
        // during the alternating Down and Up presses would therefore fail this check.
        Assert.True(menu != null);
    }

    [Fact]
    public void ASelectionAskedForWithoutAnEventSystemWaitsForOne()
    {
        RunToMainMenu();
        EventSystem events = EventSystem.current;
        Selectable target = man.mainMenuManager.optionsButtonSelectable;
        // The event system is disabled only around the request, so SelectWhenAllowed must hold the
        // target. The selection lands once the system is enabled again and a few steps have run.
        events.enabled = false;
        man.preventNullUISelection.SelectWhenAllowed(target);
        events.enabled = true;
        EngineLoop.Run(3);
        Assert.Equal(target.gameObject, EventSystem.current.currentSelectedGameObject);
    }
}
