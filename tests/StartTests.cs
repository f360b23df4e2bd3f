using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start: scene 0 boots the managers, the splash runs, and the main menu answers the keyboard.</summary>
[Collection("Engine")]
public class StartTests : IDisposable
{
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public StartTests()
    {
        Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, dataPath);
        EngineLoop.Reset();
        Host.Program.Start();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    private static string Selected() => EventSystem.current?.currentSelectedGameObject?.name;

    [Fact]
    public void TheGameStartsAtTheMainMenuAndItsButtonsAnswerTheKeys()
    {
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 2 && Selected() != null, 60 * 30));
        Assert.Equal("Start Game Button", Selected());

        InputDevices.Press(KeyCode.DownArrow);
        EngineLoop.Run(10);
        Assert.Equal("Options Button", Selected());
        InputDevices.Press(KeyCode.DownArrow);
        EngineLoop.Run(10);
        Assert.Equal("Exit Button", Selected());

        InputDevices.Press(KeyCode.Return);
        EngineLoop.Run(5);
        Assert.True(EngineLoop.QuitRequested);
    }
}
