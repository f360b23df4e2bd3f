public partial class GameDataManager
{
    /// <summary>
    /// Appends empty, uninitialized level states until the current level has one, for data made
    /// before that level's index existed (for example, a save written with fewer build levels).
    /// </summary>
    private void ManageLevelAdded()
    {
        while (gameData.levelGameStates.Count <= man.levelsManager.GetCurrentLevel())
        {
            gameData.levelGameStates.Add(new LevelGameState());
        }
    }
}
