using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The end of the game: the last level's end leads through the yellow room, the ending and the credits back to
/// the main menu, with the game marked finished.</summary>
[Collection("Engine")]
public class EndingTests : LevelBoot
{
    [Fact]
    public void TheLastLevelsEndLeadsThroughTheEndingAndCreditsToTheMainMenu()
    {
        PlayLevel(LevelsManager.SceneNames.Level05TheLongingOfTheStones);
        EndLevel();

        RunUntil(() => Scene == (int)LevelsManager.SceneNames.LevelXTheYellowRoom, 60);
        RunUntil(() => Scene == (int)LevelsManager.SceneNames.LevelXEnding, 60);
        RunUntil(() => Scene == (int)LevelsManager.SceneNames.LevelXCredits, 60);
        RunUntil(() => EventSystem.current.currentSelectedGameObject?.name == "OK Button", 60);

        InputDevices.Press(KeyCode.Return);
        RunUntil(() => Scene == (int)LevelsManager.SceneNames.MainMenu, 60);
        Assert.True(man.gameDataManager.gameData.finishedGame);
        EngineLoop.Run(5);
        Assert.NotNull(GameObject.Find("Start Game Plus Button"));
    }
}
