using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Boot, then into a level: a new game or a level loaded from the main menu, and the player's keys held for frames.</summary>
public abstract class LevelBoot : Boot
{
    protected static int Scene => SceneManager.GetActiveScene().buildIndex;

    protected void NewGame()
    {
        RunToMainMenu();
        InputDevices.Press(KeyCode.Return);
        RunUntil(() => Scene == (int)LevelsManager.SceneNames.Level01Birth && man.playerManager != null && !LevelsManager.loadingScene, 60);
    }

    protected static void Hold(KeyCode key, int frames)
    {
        InputDevices.SetKey(key, true);
        EngineLoop.Run(frames);
        InputDevices.SetKey(key, false);
        EngineLoop.Run(1);
    }

    /// <summary>A new game, with the player standing in the first level once its intro is over.</summary>
    protected void Play()
    {
        NewGame();
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying() && !man.levelsManager.IsFading());
    }

    /// <summary>A level loaded from the main menu, with the player standing in it once its intro is over.</summary>
    protected void PlayLevel(LevelsManager.SceneNames level)
    {
        RunToMainMenu();
        man.levelsManager.UnloadActiveSceneAndLoadScene((int)level, (int)LevelsManager.SceneNames.MainMenu);
        RunUntil(() => Scene == (int)level && man.playerManager != null && !LevelsManager.loadingScene, 60);
        RunUntil(() => man.playerManager.States.isGrounded && !man.cutsceneManager.GetAStoryCutsceneIsPlaying() && !man.levelsManager.IsFading());
    }

    /// <summary>The level's end as the player reaching it sets it off.</summary>
    protected static void EndLevel()
        => SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == "Level End").GetComponent<EndTrigger>().ManageEndTrigger();

    /// <summary>Holds a key until the condition holds, then lets go.</summary>
    protected static void HoldUntil(KeyCode key, System.Func<bool> condition)
    {
        InputDevices.SetKey(key, true);
        RunUntil(condition, 10);
        InputDevices.SetKey(key, false);
    }

    /// <summary>Holds W until the player is past z.</summary>
    protected static void WalkTo(float z)
    {
        InputDevices.SetKey(KeyCode.W, true);
        RunUntil(() => man.player.transform.position.z >= z, 10);
        InputDevices.SetKey(KeyCode.W, false);
        EngineLoop.Run(30);
    }

    /// <summary>The paths of the FMOD events played so far.</summary>
    protected static IEnumerable<string> Played()
        => FMODUnity.RuntimeManager.CreatedInstances.Select(i => i.getDescription(out FMOD.Studio.EventDescription d) == FMOD.RESULT.OK && d.getPath(out string p) == FMOD.RESULT.OK ? p : null);
}
