using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Starts the game from scene 0 in a fresh engine with its own data folder, as the host does; a test's fixture.</summary>
public abstract class Boot : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Boot()
    {
        Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, dataPath);
        Restart();
    }

    /// <summary>Every static of the game, the host and the stand-ins with its value before any launch.</summary>
    private static readonly (FieldInfo field, object value)[] initialStatics = InitialStatics();

    private static (FieldInfo, object)[] InitialStatics()
    {
        var statics = new System.Collections.Generic.List<(FieldInfo, object)>();
        foreach (Assembly assembly in new[] { typeof(GlobalManagers).Assembly, typeof(Host.Program).Assembly, typeof(EngineLoop).Assembly })
            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsGenericTypeDefinition) continue;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
            }
        return statics.ToArray();
    }

    /// <summary>A new launch of the program over the same data folder: a fresh engine, and every static back to its value
    /// before any launch (fresh empty collections), as in a new process.</summary>
    protected void Restart()
    {
        EngineLoop.Reset();
        foreach ((FieldInfo field, object value) in initialStatics)
        {
            object fresh = value;
            if (value is Array array) fresh = array.Clone();
            else if (value is System.Collections.ICollection collection && collection.Count == 0 && value.GetType().GetConstructor(Type.EmptyTypes) != null)
                fresh = Activator.CreateInstance(value.GetType());
            field.SetValue(null, fresh);
        }
        Host.Program.Start();
    }

    /// <summary>The account's save folder (persistentDataPath/steam id).</summary>
    protected string SaveFolder => Path.Combine(dataPath, SteamManager.GetSteamId());

    protected static void RunUntil(Func<bool> condition, int seconds = 30) => Assert.True(EngineLoop.RunUntil(condition, 60 * seconds));

    /// <summary>The name of the menu item selected now.</summary>
    protected static string Selected() => UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject?.name;

    /// <summary>Presses a key or pad button and lets the menus take it.</summary>
    protected static void Key(KeyCode key, int frames = 12)
    {
        InputDevices.Press(key);
        EngineLoop.Run(frames);
    }

    /// <summary>Runs until the main menu is up, the save is read and the screen has faded in, as a player would wait.</summary>
    protected static void RunToMainMenu()
        => RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)LevelsManager.SceneNames.MainMenu && man.gameDataManager.loadedFile
                          && !man.levelsManager.startScene && !man.levelsManager.IsFading());

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }
