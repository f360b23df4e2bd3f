/// <summary>
/// A platform's storage for the save data and the options file. PlatformManager queues requests
/// and hands them to the engine only while IsReady is true.
/// </summary>
public interface IGameDataEngine
{
    bool IsReady();

    bool PathsReady();

    void PreparePaths();

    void Save();

    void Load(bool forceLoad);

    void Delete();

    void SaveOptions();

    bool LoadOptions();

    void DeleteOptionsFile();
}
