using System.IO;
using UnityEngine;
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
        RunUntil(() => File.Exists(SaveFile(man.gameDataManager.FileNameWithExtension())) && !File.Exists(SaveFile(PCGameDataEngine.tempFileName)));
        EngineLoop.Run(10);
    }

    private void RestartAndLoad(bool json)
    {
        Restart();
        EngineLoop.Run(1);
        man.gameDataManager.saveAsJson = json;
        RunToMainMenu();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ProgressComesBackAfterARestart(bool json)
    {
        RunToMainMenu();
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
        File.WriteAllBytes(SaveFile("gameData.dat"), new byte[] { 7, 1, 2 });

        RestartAndLoad(false);

        Assert.Equal(5, man.gameDataManager.gameData.currentScene);
    }
}
