/*
 * Registers each scene by its LevelsManager.SceneNames index and name with the method that builds
 * its objects: the global scene, splash screen and main menu, then each level index from
 * Level01Birth through LevelXCredits with the shared LevelScene builder.
 */
using UnityEngine.SceneManagement;
using static LevelsManager;

namespace Host
{
    /// <summary>The build scenes, by the indices of LevelsManager.SceneNames, each with the code that builds its objects.</summary>
    public static class BuildScenes
    {
        public static void Register()
        {
            SceneManager.AddBuildScene((int)SceneNames.GlobalScene, nameof(SceneNames.GlobalScene), GlobalScene.Build);
            SceneManager.AddBuildScene((int)SceneNames.SplashScreen, nameof(SceneNames.SplashScreen), SplashScene.Build);
            SceneManager.AddBuildScene((int)SceneNames.MainMenu, nameof(SceneNames.MainMenu), MainMenuScene.Build);
            for (int i = (int)SceneNames.Level01Birth; i <= (int)SceneNames.LevelXCredits; i++)
            {
                // Copied on each pass so that each lambda builds its own level; a lambda capturing
                // i would see the loop's final value.
                int index = i;
                SceneManager.AddBuildScene(index, ((SceneNames)index).ToString(), () => LevelScene.Build(index));
            }
        }
    }
}
