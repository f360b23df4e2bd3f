using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Playing: a new game from the main menu reaches the first level, where the player walks, jumps and pauses.</summary>
[Collection("Engine")]
public class LevelTests : Boot
{
    private void NewGame()
    {
        RunToMainMenu();
        InputDevices.Press(KeyCode.Return);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.Level01Birth
                       && man.playerManager != null && !LevelsManager.loadingScene, 60);
    }

    private static void Hold(KeyCode key, int frames)
    {
        InputDevices.SetKey(key, true);
        EngineLoop.Run(frames);
        InputDevices.SetKey(key, false);
        EngineLoop.Run(1);
    }

    [Fact]
    public void ANewGameReachesTheFirstLevelWhereThePlayerWalksAndJumps()
    {
        NewGame();
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying());
        Vector3 start = man.player.transform.position;

        Hold(KeyCode.W, 30);
        Assert.True((man.player.transform.position - start).magnitude > 1f);

        float ground = man.player.transform.position.y;
        InputDevices.Press(KeyCode.Space);
        EngineLoop.Run(10);
        Assert.True(man.player.transform.position.y > ground + 0.5f);
        RunUntil(() => man.playerManager.States.isGrounded, 5);
        Assert.Equal(ground, man.player.transform.position.y, 2);
    }

    [Fact]
    public void PauseStopsTimeAndTheMainMenuThenOffersToContinueTheLevel()
    {
        NewGame();
        InputDevices.Press(KeyCode.Escape);
        EngineLoop.Run(12);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Continue PauseButton", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        InputDevices.Press(KeyCode.Return);
        EngineLoop.Run(12);
        Assert.Equal(1f, Time.timeScale);

        InputDevices.Press(KeyCode.Escape);
        EngineLoop.Run(12);
        for (int i = 0; i < 4; i++)
        {
            InputDevices.Press(KeyCode.DownArrow);
            EngineLoop.Run(12);
        }
        Assert.Equal("Main Menu PauseButton", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        InputDevices.Press(KeyCode.Return);
        RunToMainMenu();
        Assert.Equal("Continue", GameObject.Find("Start Game Button").GetComponentInChildren<UnityEngine.UI.Text>().text);

        InputDevices.Press(KeyCode.Return);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.Level01Birth && man.playerManager != null, 60);
    }

    /// <summary>Holds W until the player is past z.</summary>
    private static void WalkTo(float z)
    {
        InputDevices.SetKey(KeyCode.W, true);
        RunUntil(() => man.player.transform.position.z >= z, 10);
        InputDevices.SetKey(KeyCode.W, false);
        EngineLoop.Run(30);
    }

    [Fact]
    public void TheItemOnTheSwitchOpensTheEndWhichLeadsToTheOverworld()
    {
        NewGame();
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying());
        LevelGameState level = man.gameDataManager.gameData.levelGameStates[3];

        WalkTo(5f);
        Assert.True(level.levelItemsCaught[0]);
        InputDevices.Press(KeyCode.E);
        RunUntil(() => GameObject.Find("Level End") != null, 10);
        RunUntil(() => level.switchesSystems[0].switchElements[0] == 0, 5);

        WalkTo(8f);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.Level00TheEndlessTree && man.playerManager != null, 60);
        Assert.True(man.gameDataManager.gameData.levelGameStates[3].finishedLevel);
        RunUntil(() => Steamworks.SteamUserStats.GetAchievement("ACH_LEVEL_01", out bool achieved) && achieved, 10);
    }

    /// <summary>Holds a key until the condition holds, then lets go.</summary>
    private static void HoldUntil(KeyCode key, System.Func<bool> condition)
    {
        InputDevices.SetKey(key, true);
        RunUntil(condition, 10);
        InputDevices.SetKey(key, false);
    }

    [Fact]
    public void DyingInPoisonReturnsThePlayerToTheLastCheckpoint()
    {
        NewGame();
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying());
        WalkTo(2f);
        Assert.Equal(1, man.gameDataManager.gameData.levelGameStates[3].lastSafeSpawner);
        RunUntil(() => PCGameDataEngine.TheresGamedataSaveFile(), 5);

        HoldUntil(KeyCode.D, () => man.playerManager.States.isDead);
        RunUntil(() => !man.playerManager.States.isDead, 10);
        Assert.True((man.player.transform.position - new Vector3(0f, 0f, 2f)).magnitude < 0.01f);
        WalkTo(3f);
    }

    [Fact]
    public void TheEnemyPatrolsThenWakesAtThePlayerAndKillsIt()
    {
        RunToMainMenu();
        man.levelsManager.UnloadActiveSceneAndLoadScene((int)LevelsManager.SceneNames.Level02ShapesOfAMemory, 2);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == 5 && man.playerManager != null && !LevelsManager.loadingScene, 60);
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying() && !man.levelsManager.IsFading());
        Transform enemy = GameObject.Find("Enemy").transform;
        float start = enemy.position.z;
        RunUntil(() => Mathf.Abs(enemy.position.z - start) > 1f, 5);

        HoldUntil(KeyCode.A, () => man.player.transform.position.x <= -6f);
        RunUntil(() => man.playerManager.States.isDisabledByEnemy, 5);
        RunUntil(() => man.playerManager.States.isDead, 10);
        RunUntil(() => !man.playerManager.States.isDead, 10);
        Assert.True(man.player.transform.position.magnitude < 0.01f);
    }
}
