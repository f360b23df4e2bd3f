using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The end of the game: the last level's end leads through the yellow room, the ending and the credits back to
/// the main menu, with the game marked finished.</summary>
[Collection("Engine")]
public class EndingTests : Boot
{
    private static int Scene => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void TheLastLevelsEndLeadsThroughTheEndingAndCreditsToTheMainMenu()
    {
        RunToMainMenu();
        man.levelsManager.UnloadActiveSceneAndLoadScene((int)LevelsManager.SceneNames.Level05TheLongingOfTheStones, 2);
        RunUntil(() => Scene == 8 && man.playerManager != null && !LevelsManager.loadingScene, 60);

        GameObject end = SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == "Level End");
        end.GetComponent<EndTrigger>().ManageEndTrigger();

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
