/*
 * Saves progress through GameDataManager in the running game and checks what comes back after
 * Restart. SaveProgress sets a scene and a caught-items list, calls Save and waits until the final
 * file exists and the temporary file is gone. RestartAndLoad restarts and sets saveAsJson again
 * before the main menu loads the data. The other tests damage, delete or hand-write files in
 * SaveFolder and check which data the next start picks up.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Saving and loading the progress through GameDataManager, PlatformManager's queue and the PC engine.</summary>
[Collection("Engine")]
public class SavingTests : Boot
{
    private string SaveFile(string name) => Path.Combine(SaveFolder, name);

    private void SaveProgress(int scene, bool json)
    {
        RunToMainMenu();
        man.gameDataManager.saveAsJson = json;
        man.gameDataManager.gameData.currentScene = scene;
        man.gameDataManager.gameData.higherSceneVisited = scene;
        man.gameDataManager.gameData.levelGameStates[scene].initialized = true;
        man.gameDataManager.gameData.levelGameStates[scene].levelItemsCaught.AddRange(new[] { true, false });
        man.gameDataManager.Save();
        // The save counts as finished only when the temporary file has disappeared as well; a
        // restart during the write could otherwise find a partial file.
        RunUntil(() => File.Exists(SaveFile(man.gameDataManager.FileNameWithExtension())) && !File.Exists(SaveFile(PCGameDataEngine.tempFileName)));
        EngineLoop.Run(10);
    }

    private void RestartAndLoad(bool json)
    {
        Restart();
        EngineLoop.Run(1);
        // The format flag is set again one step into the restarted game and before the main menu,
        // so the load looks for the format that was saved.
        man.gameDataManager.saveAsJson = json;
        RunToMainMenu();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ProgressComesBackAfterARestart(bool json)
    {
        RunToMainMenu();
        // No gameData file exists at the start, so anything loaded later comes from this test's
        // own save.
        Assert.Empty(Directory.GetFiles(dataPath, "gameData*", SearchOption.AllDirectories));
        SaveProgress(5, json);

        RestartAndLoad(json);

        GameData data = man.gameDataManager.gameData;
        Assert.Equal(5, data.currentScene);
        Assert.Equal(5, data.higherSceneVisited);
        Assert.True(data.levelGameStates[5].initialized);
        Assert.Equal(new[] { true, false }, data.levelGameStates[5].levelItemsCaught);
    }

    [Fact]
    public void ADamagedSaveFallsBackToTheBackup()
    {
        SaveProgress(5, false);
        man.gameDataManager.gameData.currentScene = 6;
        man.gameDataManager.Save();
        RunUntil(() => File.Exists(SaveFile("gameData_b.dat")));
        EngineLoop.Run(10);
        // The second save produced the backup. Overwriting the main file with three bytes and then
        // loading scene 5 rather than 6 shows the load fell back to the backup, which holds the
        // earlier save.
        File.WriteAllBytes(SaveFile("gameData.dat"), new byte[] { 7, 1, 2 });

        RestartAndLoad(false);

        Assert.Equal(5, man.gameDataManager.gameData.currentScene);
    }

    [Fact]
    public void AJsonSaveWhoseMainFileIsGoneComesBackFromTheBackup()
    {
        SaveProgress(5, true);
        man.gameDataManager.gameData.currentScene = 6;
        man.gameDataManager.Save();
        RunUntil(() => File.Exists(SaveFile("gameData_b.json")));
        EngineLoop.Run(10);
        File.Delete(SaveFile("gameData.json"));

        RestartAndLoad(true);

        Assert.Equal(5, man.gameDataManager.gameData.currentScene);
    }

    [Fact]
    public void ASaveInTheOlderLayoutWithoutAVersionByteIsStillRead()
    {
        RunToMainMenu();
        var bytes = new System.Collections.Generic.List<byte>();
        // Writes an int most significant byte first, the legacy layout's order.
        void BigEndian(int value) => bytes.AddRange(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        // The file starts straight with the first big-endian int, with no version byte before it.
        // The two BitConverter ints follow the machine's order. The assertions below tie the
        // values to currentScene, finishedGame and lastPlayedLevel.
        BigEndian(5);
        BigEndian(-1);
        bytes.AddRange(new byte[] { 1, 0 });
        BigEndian(5);
        BigEndian(-1);
        bytes.AddRange(new byte[] { 0, 0 });
        bytes.AddRange(System.BitConverter.GetBytes(7));
        bytes.AddRange(System.BitConverter.GetBytes(-1));
        for (int list = 0; list < 5; list++) BigEndian(0);
        File.WriteAllBytes(SaveFile("gameData.dat"), bytes.ToArray());

        Restart();
        RunToMainMenu();

        GameData data = man.gameDataManager.gameData;
        Assert.Equal(5, data.currentScene);
        Assert.True(data.finishedGame);
        Assert.Equal(7, data.lastPlayedLevel);

        // Saving after loading the old layout and loading again after another restart shows the
        // file written at that point is itself read back.
        data.currentScene = 6;
        man.gameDataManager.Save();
        EngineLoop.Run(30);
        Restart();
        RunToMainMenu();
        Assert.Equal(6, man.gameDataManager.gameData.currentScene);
    }

    [Fact]
    public void ALevelSavedWithoutItsMiddleStoryFlagsStillFinishesLoading()
    {
        RunToMainMenu();
        GameData data = man.gameDataManager.gameData;
        int scene = (int)LevelsManager.SceneNames.Level01Birth;
        // The level is saved with seen cutscenes but an empty middle-story list. The wait requires
        // the scene plus both loading flags cleared, so a level load that never finished would
        // time out.
        data.yellowRoomSeenStoryCutscenes[0] = true;
        data.levelGameStates[scene].seenCutscenes.AddRange(new[] { true, true, true });
        SaveProgress(scene, false);
        RestartAndLoad(false);

        Key(KeyCode.Return);
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == scene && !LevelsManager.loadingScene && !man.gameDataManager.loadingLevelGameState, 20);
    }
}
