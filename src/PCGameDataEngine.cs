/*
 * Keeps game progress and the options file in a folder named by the Steam ID, under Unity's
 * persistent data path. Loading reads the main save file first and then the backup. Binary data
 * goes through a version-byte check, a big-endian parse, a little-endian parse and finally a
 * legacy parse. Saving takes a GameData built from the live data. Update then moves through four
 * steps over later frames: serialize and write a temp file, read it back and compare it, then move
 * the old main file to backup and the temp file to main. PlatformManager checks isReady before
 * sending the next request, but the Save call clears isReady before the file steps run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class PCGameDataEngine : MonoBehaviour, IGameDataEngine
{
    /// <summary>
    /// Turned on by SafeSaveGamedataFile so that Update runs the save steps. Update turns it off
    /// once step has passed 3.
    /// </summary>
    bool savingFile;
    string basePath;
    string optionsFilename;
    /// <summary>
    /// Version byte written at the start of every binary save.
    /// </summary>
    public byte gamesaveVersion = 1;
    /// <summary>
    /// TryToLoadByVersion checks byte 0 of a file against this list. Any other value goes straight
    /// to the legacy parser.
    /// </summary>
    public readonly int[] acceptedSaveVersions = { 1 };
    public const string tempFileName = "gamedata.tmp";
    const float INITIAL_WAIT_FOR_LOAD = 1f;
    /// <summary>
    /// The binary save must fit in this fixed buffer. The write offset is a short.
    /// </summary>
    const short BUFFER_SIZE = 2000;

    bool dataCheckSuccessful;
    BinaryWriter bw;
    FileStream fs;
    /// <summary>
    /// Static and shared by every instance. Values 0 to 3 choose the save step that runs on the
    /// next Update, and 4 ends the save.
    /// </summary>
    static byte step = 0;
    /// <summary>
    /// Number of bytes serialized in the first step. SavingSecondStep writes exactly this many
    /// bytes.
    /// </summary>
    short position;
    private static PCGameDataEngine _instance;
    private bool isReady = true;
    /// <summary>
    /// Set true only when a binary load succeeds. The JSON load path never sets it.
    /// </summary>
    public static bool successfulFileLoad = false;

    byte[] bytes = new byte[BUFFER_SIZE];
    private GameData gamedataToSave;
    private GameData loadedGamedata = new GameData();
    /// <summary>
    /// Shared instance that LoadBinaryGamedata returns as its out value when the file does not
    /// exist.
    /// </summary>
    private GameData output = new GameData();
    private string filenameWithExtension;
    private string backupFilename;
    private string tempFilenameWithExtension;
    private bool jsonFormat;

    bool IGameDataEngine.IsReady()
    {
        return this.isReady;
    }

    void Awake()
    {
        // The first instance becomes the singleton. Any later one destroys its whole GameObject,
        // and TheresGamedataSaveFile relies on _instance being set here.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        isReady = true;
        // Resets the data when the level list is empty or too short for the current level index.
        // For example, with Count 3 and current level 3, the test 3 <= 3 is true, so
        // InitializeGameData runs.
        if (man.gameDataManager.gameData.levelGameStates.Count == 0 || man.gameDataManager.gameData.levelGameStates.Count <= man.levelsManager.GetCurrentLevel())
        {
            man.gameDataManager.InitializeGameData();
        }
        // A negative current level skips this check, so the list is never indexed at -1.
        if (man.levelsManager.GetCurrentLevel() >= 0 && !man.gameDataManager.gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].initialized)
        {
            man.gameDataManager.InitializeCurrentLevel();
        }
        StartCoroutine(LoadGameAndOptions());
    }

    private void Update()
    {
        if (savingFile)
        {
            if (step == 0)
            {
                this.SavingFirstStep();
            }
            else if (step == 1)
            {
                this.SavingSecondStep();
            }
            else if (step == 2)
            {
                this.SavingThirdStep();
            }
            else if (step == 3)
            {
                this.SavingForthStep();
            }
            else
            {
                savingFile = false;
            }
        }
    }

    /// <summary>
    /// Waits until Steam is initialized and at least one second of unscaled time has passed,
    /// because basePath needs the Steam ID. It then only raises requests through platformManager,
    /// and PlatformManager.Update carries them out later.
    /// </summary>
    IEnumerator LoadGameAndOptions()
    {
        float timer = 0f;
        while (!SteamManager.isInitialized() || timer < INITIAL_WAIT_FOR_LOAD)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        
        // Must run before any load request, because the Load and LoadOptions methods here read
        // basePath without setting it themselves.
        this.PreparePaths();
        
        if (!man.gameDataManager.doNotSave && !man.gameDataManager.loadedFile)
        {
            man.platformManager.Load();
        }
        
        if (!man.optionsManager.FileWasLoaded)
        {
            man.platformManager.LoadOptions();
        }
    }
    
    
    void IGameDataEngine.Delete()
    {
        this.isReady = false;
        // These paths use the per-account basePath that Load and Save use.
        this.PreparePaths();
        string filenameWithPath = Path.Combine(basePath, man.gameDataManager.FileNameWithExtension());
        string backupFilenameWithPath = Path.Combine(basePath, man.gameDataManager.BackupFileNameWithExtension());
        string tempFilenameWithPath = Path.Combine(basePath, tempFileName);

        // In-memory progress is reset only when the main file existed. The backup and temp files
        // are deleted on their own.
        if (File.Exists(filenameWithPath))
        {
            File.Delete(filenameWithPath);
            
            man.gameDataManager.gameData.currentScene = -1;
            man.gameDataManager.gameData.currentScenePlus = -1;
            man.gameDataManager.gameData.openOverworldRoads = new List<bool>();
            man.gameDataManager.gameData.openOverworldRoadsPlus = new List<bool>();
            man.gameDataManager.gameData.levelGameStates = null;
        }
        if (File.Exists(backupFilenameWithPath))
        {
            File.Delete(backupFilenameWithPath);
        }
        if (File.Exists(tempFilenameWithPath))
        {
            File.Delete(tempFilenameWithPath);
        }
        this.isReady = true;
    }

    void IGameDataEngine.Load(bool forceLoad)
    {
        // Clears the request flag that PlatformManager set. loadedFile is set true at the end even
        // if no file was found or parsed, so later non-forced loads do nothing.
        man.platformManager.load = false;
        this.isReady = false;

        if (!man.gameDataManager.loadedFile || forceLoad)
        {
            if (man.gameDataManager.gameData == null)
            {
                man.gameDataManager.InitializeGameData();
            }
            string filenameWithPath = man.gameDataManager.FileNameWithExtension();
            string backupFilenameWithPath = man.gameDataManager.BackupFileNameWithExtension();
            // When basePath is empty, the bare file names are used as relative paths.
            if (!string.IsNullOrEmpty(basePath))
            {
                filenameWithPath = Path.Combine(basePath, man.gameDataManager.FileNameWithExtension());
                backupFilenameWithPath = Path.Combine(basePath, man.gameDataManager.BackupFileNameWithExtension());
            }
            if (Directory.Exists(basePath))
            {
                if (File.Exists(filenameWithPath) || File.Exists(backupFilenameWithPath))
                {
                    if (man.gameDataManager.saveAsJson)
                    {
                        // The JSON path reads the main file when it exists, otherwise the backup.
                        man.gameDataManager.gameData = File.Exists(filenameWithPath) ? JsonUtility.FromJson<GameData>(File.ReadAllText(filenameWithPath)) : null;
                        if (man.gameDataManager.gameData == null)
                        {
                            man.gameDataManager.gameData = JsonUtility.FromJson<GameData>(File.ReadAllText(backupFilenameWithPath));
                        }
                    }
                    else
                    {
                        // If both attempts fail, gameData is still replaced by the out value from
                        // the last attempt, not left as it was.
                        if (!LoadBinaryGamedata(filenameWithPath, out man.gameDataManager.gameData))
                        {
                            if (LoadBinaryGamedata(backupFilenameWithPath, out man.gameDataManager.gameData))
                            {
                                successfulFileLoad = true;
                            }
                        }
                        else
                        {
                            successfulFileLoad = true;
                        }
                    }
                }
            }
        }
        this.isReady = true;
        man.gameDataManager.loadedFile = true;
    }

    private bool LoadBinaryGamedata(string filetoLoad, out GameData output)
    {
        bool success = false;
        // Gives the out parameter a value for the case where the file is missing, in which the
        // method returns false.
        output = this.output;
        if (File.Exists(filetoLoad))
        {
            byte[] bytesReaded;
            using (FileStream fileStream = new FileStream(filetoLoad, FileMode.Open, FileAccess.Read))
            {
                BinaryReader fileStreamReader = new BinaryReader(fileStream, Encoding.UTF8);
                // Reads the whole file into memory. All parsing happens on this array, not on the
                // stream.
                bytesReaded = fileStreamReader.ReadBytes((int)fileStream.Length);
                fileStreamReader.Close();
                fileStream.Close();

                success = TryToLoadByVersion(bytesReaded, out output);
            }
        }
        return success;

    }

    private bool TryToLoadByVersion(byte[] buffer, out GameData output)
    {
        // Byte 0 is read as the version. Legacy files have no version byte, so their first data
        // byte is checked here instead.
        byte gamesaveVersion = buffer[0];

        if (acceptedSaveVersions.ArrayContains(gamesaveVersion))
        {
            if (gamesaveVersion == 1)
            {
                
                try
                {
                    // Version 1 is tried as big-endian first, then as little-endian. If both
                    // throw, the whole buffer is parsed from offset 0 with the legacy layout.
                    LoadVersion1(buffer, out output, false);
                    return true;
                }
                catch (Exception)
                {
                    try
                    {
                        LoadVersion1(buffer, out output, true);
                        return true;
                    }
                    catch (Exception)
                    {
                        return TryToLoadLegacyGamedata(buffer, out output);
                    }

                }
            }
            // Reached only for an accepted version other than 1. With the list holding only 1,
            // this cannot happen yet.
            output = new GameData();
            return false;
        }
        else
        {
            
            return TryToLoadLegacyGamedata(buffer, out output);
            
        }
        
    }

    /// <summary>
    /// Field order must match what SavingFirstStep writes: two ints, two single-byte bools, two
    /// ints, two bools, two ints, the level states list and four bool lists. Reading starts after
    /// the version byte at index 0.
    /// </summary>
    void LoadVersion1(byte[] data, out GameData output, bool littleEndian = false)
    {
        output = new GameData();
        //currentScene
        int position = 1;
        output.currentScene = data.ReadInt(ref position, littleEndian);
        //currentScenePlus
        output.currentScenePlus = data.ReadInt(ref position, littleEndian);
        //finishedGame
        output.finishedGame = BitConverter.ToBoolean(data, position);
        // Each bool takes one byte, so the offset is advanced by hand. The ReadInt and list
        // readers advance it through ref.
        position++;
        //finishedGamePlus
        output.finishedGamePlus = BitConverter.ToBoolean(data, position);
        position++;
        //higherSceneVisited
        output.higherSceneVisited = data.ReadInt(ref position, littleEndian);
        //higherSceneVisitedPlus
        output.higherSceneVisitedPlus = data.ReadInt(ref position, littleEndian);
        //initialized
        output.initialized = true;
        //justFinishedGame
        output.justFinishedGame = BitConverter.ToBoolean(data, position);
        position++;
        //justFinishedGamePlus
        output.justFinishedGamePlus = BitConverter.ToBoolean(data, position);
        position++;
        //lastPlayedLevel
        output.lastPlayedLevel = data.ReadInt(ref position, littleEndian);
        //lastPlayedLevelPlus
        output.lastPlayedLevelPlus = data.ReadInt(ref position, littleEndian);
        //levelGameStates

        output.levelGameStates = data.ReadLevelGamestatesList(ref position, littleEndian);
        //openOverworldRoads
        output.openOverworldRoads = data.ReadBoolList(ref position, littleEndian);
        //openOverworldRoadsPlus
        output.openOverworldRoadsPlus = data.ReadBoolList(ref position, littleEndian);
        //yellowRoomSeenStoryCutscenes
        output.yellowRoomSeenStoryCutscenes = data.ReadBoolList(ref position, littleEndian);
        //yellowRoomSeenStoryCutscenesPlus
        output.yellowRoomSeenStoryCutscenesPlus = data.ReadBoolList(ref position, littleEndian);
    }
    
    
    /// <summary>
    /// Same field order as version 1, but with no version byte, so reading starts at 0. The ints
    /// are read with littleEndian true, except the lastPlayedLevel pair, which is read with false.
    /// </summary>
    bool TryToLoadLegacyGamedata(byte[] data, out GameData output)
    {
        output = new GameData();
        int position = 0;

        try
        {
            //currentScene
            output.currentScene = data.ReadInt(ref position, true);
            //currentScenePlus
            output.currentScenePlus = data.ReadInt(ref position, true);
            //finishedGame
            output.finishedGame = BitConverter.ToBoolean(data, position);
            position++;
            //finishedGamePlus
            output.finishedGamePlus = BitConverter.ToBoolean(data, position);
            position++;
            //higherSceneVisited
            output.higherSceneVisited = data.ReadInt(ref position, true);
            //higherSceneVisitedPlus
            output.higherSceneVisitedPlus = data.ReadInt(ref position, true);
            //initialized
            output.initialized = true;
            //justFinishedGame
            output.justFinishedGame = BitConverter.ToBoolean(data, position);
            position++;
            //justFinishedGamePlus
            output.justFinishedGamePlus = BitConverter.ToBoolean(data, position);
            position++;
            //lastPlayedLevel
            output.lastPlayedLevel = data.ReadInt(ref position, false);
            //lastPlayedLevelPlus
            output.lastPlayedLevelPlus = data.ReadInt(ref position, false);
            //levelGameStates

            output.levelGameStates = data.ReadLevelGamestatesList(ref position, true);
            //openOverworldRoads
            output.openOverworldRoads = data.ReadBoolList(ref position, true);
            //openOverworldRoadsPlus
            output.openOverworldRoadsPlus = data.ReadBoolList(ref position, true);
            //yellowRoomSeenStoryCutscenes
            output.yellowRoomSeenStoryCutscenes = data.ReadBoolList(ref position, true);
            //yellowRoomSeenStoryCutscenesPlus
            output.yellowRoomSeenStoryCutscenesPlus = data.ReadBoolList(ref position, true);
            return true;
        }
        catch (Exception)
        {
            // Any read exception returns false. The out value keeps whichever fields were filled
            // before the failure.
            return false;
        }


    }

    bool IGameDataEngine.PathsReady()
    {
        return true;
    }

    /// <summary>
    /// Only schedules the save. The file work runs in later Update frames, after isReady has
    /// already been set back to true below.
    /// </summary>
    void IGameDataEngine.Save()
    {
        man.platformManager.save = false;
        isReady = false;

        try
        {
            if (!man.gameDataManager.doNotSave)
            {
                PreparePaths();
                this.SafeSaveGamedataFile(man.gameDataManager.saveAsJson);
            }

        }
        catch (Exception)
        {
        }
        isReady = true;
    }

    void SafeSaveGamedataFile(bool jsonFormat)
    {
        // Bare names for now. SavingFirstStep replaces them with full paths when basePath is set.
        this.filenameWithExtension = man.gameDataManager.FileNameWithExtension();
        this.backupFilename = man.gameDataManager.BackupFileNameWithExtension();
        this.tempFilenameWithExtension = tempFileName;
        //Prepare steps
        step = 0;
        // The steps serialize and later compare this object, not the live gameData.
        gamedataToSave = new GameData(man.gameDataManager.gameData);
        this.jsonFormat = jsonFormat;
        savingFile = true;
    }

    void SavingFirstStep()
    {
        // Full paths are built in the first step so that every later step uses the same three
        // paths.
        if (!string.IsNullOrEmpty(basePath))
        {
            filenameWithExtension = Path.Combine(basePath, man.gameDataManager.FileNameWithExtension());
            backupFilename = Path.Combine(basePath, man.gameDataManager.BackupFileNameWithExtension());
            tempFilenameWithExtension = Path.Combine(basePath, tempFileName);
        }
        if (!Directory.Exists(basePath))
        {
            Directory.CreateDirectory(basePath);
        }
        if (jsonFormat)
        {
            // The JSON format writes the temp file here. SavingSecondStep writes a file only for
            // the binary format.
            string jsonToEncrypt = JsonUtility.ToJson(gamedataToSave, true);
            File.WriteAllText(tempFilenameWithExtension, jsonToEncrypt);
        }
        else
        {
            try
            {
                // Wipes the bytes left from an earlier save before the buffer is rebuilt.
                Array.Clear(bytes, 0, BUFFER_SIZE);
                position = 0;
                bytes[position] = gamesaveVersion;
                position += 1;
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.currentScene, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.currentScenePlus, ref position);
                bytes[position] = BitConverter.GetBytes(gamedataToSave.finishedGame)[0];
                // Writes the second bool at the offset after the first one. If position is p,
                // finishedGame goes to p, finishedGamePlus to p+1, and the next field starts at
                // p+2.
                bytes[position += 1] = BitConverter.GetBytes(gamedataToSave.finishedGamePlus)[0];
                position += 1;
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.higherSceneVisited, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.higherSceneVisitedPlus, ref position);
                bytes[position] = BitConverter.GetBytes(gamedataToSave.justFinishedGame)[0];
                bytes[position += 1] = BitConverter.GetBytes(gamedataToSave.justFinishedGamePlus)[0];
                position += 1;
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.lastPlayedLevel, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.lastPlayedLevelPlus, ref position);
                //LevelGamestates
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.levelGameStates, ref position);
                //OverworldBySceneOpenRoads
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.openOverworldRoads, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.openOverworldRoadsPlus, ref position);
                //YellowRoomStoryCutscenes
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.yellowRoomSeenStoryCutscenes, ref position);
                Extensions.WriteInBuffer(ref bytes, gamedataToSave.yellowRoomSeenStoryCutscenesPlus, ref position);
            }
            catch (Exception)
            {
            }
        }
        step++;
    }

    void SavingSecondStep()
    {
        if (!man.gameDataManager.saveAsJson)
        {
            // FileMode.Create truncates any existing temp file, and only the first position bytes
            // of the buffer are written.
            using (fs = new FileStream(tempFilenameWithExtension, FileMode.Create))
            {
                bw = new BinaryWriter(fs, Encoding.UTF8);
                bw.Write(bytes, 0, position);
            }
        }
        step++;
    }

    void SavingThirdStep()
    {
        // Reads the temp file back through the same loaders that Load uses and compares the result
        // with the GameData from the first step.
        this.dataCheckSuccessful = this.CheckGamedataInWrittenFile(this.tempFilenameWithExtension, gamedataToSave);
        
        step++;
    }

    void SavingForthStep()
    {
        // The order matters because File.Move fails if the target already exists. The old backup
        // is removed, main becomes backup, then temp becomes main.
        if (this.dataCheckSuccessful)
        {
            if (File.Exists(this.backupFilename))
            {
                File.Delete(this.backupFilename);
            }
            if (File.Exists(this.filenameWithExtension))
            {
                File.Move(this.filenameWithExtension, this.backupFilename);
            }
            if (File.Exists(this.tempFilenameWithExtension))
            {
                File.Move(this.tempFilenameWithExtension, this.filenameWithExtension);
            }
        }
        else
        {
            // On a failed check the temp file is discarded, and the main and backup files are left
            // as they were.
            File.Delete(this.tempFilenameWithExtension);
        }
        step++;
    }

    bool CheckGamedataInWrittenFile(string fileToCheckWithPath, GameData gamedataToCheck)
    {
        bool success = false;

        if (File.Exists(fileToCheckWithPath))
        {
            if (man.gameDataManager.saveAsJson)
            {
                // The next lines overwrite this assignment with the parsed JSON.
                this.loadedGamedata = this.output;
                string stringJson = File.ReadAllText(fileToCheckWithPath);
                loadedGamedata = JsonUtility.FromJson<GameData>(stringJson);
                success = gamedataToCheck.CompareGamedata(this.loadedGamedata);
            }
            else
            {
                // Goes through the full version fallback chain, so a file accepted only by the
                // legacy parser can still pass if the data matches.
                if (LoadBinaryGamedata(fileToCheckWithPath, out loadedGamedata))
                {
                    success = gamedataToCheck.CompareGamedata(loadedGamedata);
                }
            }
        }
        return success;
    }
    
    /// <summary>
    /// Writes the options text straight to its final path, with no temp file or backup. No try
    /// block is used, so I/O errors reach the caller.
    /// </summary>
    void IGameDataEngine.SaveOptions()
    {
        man.platformManager.saveOptions = false;
        PreparePaths();
        string stringToWrite = OptionsManager.optionsDictionary.ToString();
        string pathToSave = Path.Combine(basePath, optionsFilename);
        File.WriteAllText(pathToSave, stringToWrite);
    }

    bool IGameDataEngine.LoadOptions()
    {
        // Never set true, so the method always returns false.
        bool success = false;

        if (Directory.Exists(basePath))
        {
            if (File.Exists(Path.Combine(basePath, optionsFilename)))
            {
                string fileContent = File.ReadAllText(Path.Combine(basePath, optionsFilename));
                OptionsManager.optionsDictionary.FromString(fileContent);
                man.optionsManager.FileWasLoaded = true;
            }
        }
        // Runs even when no options file was found. DoPostLoadOptions also sets FileWasLoaded
        // true.
        man.platformManager.DoPostLoadOptions();
        return success;
    }
    
    public void PreparePaths()
    {
        // The per-account folder is created here if missing. The Load, LoadOptions and
        // DeleteOptionsFile methods depend on an earlier call having set basePath and
        // optionsFilename.
        basePath = Path.Combine(Application.persistentDataPath, SteamManager.GetSteamId());
        if (!Directory.Exists(basePath))
        {
            Directory.CreateDirectory(basePath);
        }
        optionsFilename = man.optionsManager.GetFileName();
    }

    void IGameDataEngine.DeleteOptionsFile()
    {
        // Uses the cached basePath and optionsFilename from the last PreparePaths call.
        if (Directory.Exists(basePath) && File.Exists(Path.Combine(basePath, optionsFilename)))
        {
            File.Delete(Path.Combine(basePath, optionsFilename));
        }
    }

    void IGameDataEngine.PreparePaths()
    {
        this.PreparePaths();
    }

    public static bool TheresGamedataSaveFile()
    {
        // Static, but it needs the instance stored by Awake and recomputes that instance's paths
        // before checking.
        _instance.PreparePaths();
        string gamedataFileName = Path.Combine(_instance.basePath, man.gameDataManager.FileNameWithExtension());
        string gamedataBackupFileName = Path.Combine(_instance.basePath, man.gameDataManager.BackupFileNameWithExtension());
        // Returns true if either the main file or the backup exists.
        return Directory.Exists(_instance.basePath) && (File.Exists(gamedataFileName) || File.Exists(gamedataBackupFileName));
    }
}
