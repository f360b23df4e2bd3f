/*
 * Holds the player's save state: overworld road flags, yellow room story cutscene flags, scene
 * markers, end-of-game flags and one LevelGameState per level slot. Most fields come in pairs, and
 * the accessors read man.gameDataManager.playingGamePlus to choose the Plus or the normal copy.
 * levelGameStates keeps both halves in a single list, split at
 * LevelsManager.FIRST_PLUS_LEVEL_INDEX. A LevelGameState holds per-level cutscene, item, spawner
 * and switch state, and each SwitchSystem is a list of ints. The Equals overrides let
 * Extensions.CompareList compare whole saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameData
{
    /// <summary>
    /// Set to true at the end of the parameterless constructor once the lists are built, and
    /// carried over by the copy constructor.
    /// </summary>
    public bool initialized;

    public List<bool> openOverworldRoads;
    public List<bool> openOverworldRoadsPlus;
    public List<bool> yellowRoomSeenStoryCutscenes;
    public List<bool> yellowRoomSeenStoryCutscenesPlus;

    public int currentScene;
    public int currentScenePlus;

    public const int defaultFirstLevel = 3;

    /// <summary>
    /// Both start at -1 and are read through GetHigherSceneVisited for the current mode.
    /// </summary>
    public int higherSceneVisited = -1;
    public int higherSceneVisitedPlus = -1;

    public int lastPlayedLevel = -1;
    public int lastPlayedLevelPlus = -1;

    /// <summary>
    /// Sized to twice the build level count, with the normal slots and the Plus slots sharing this
    /// one list.
    /// </summary>
    public List<LevelGameState> levelGameStates;

    public bool finishedGame;
    public bool finishedGamePlus;

    public bool justFinishedGame;
    public bool justFinishedGamePlus;

    /// <summary>
    /// Builds empty data only when man.levelsManager exists. Otherwise every list stays null and
    /// initialized stays false. initialized still holds its default false here, so only the manager
    /// check decides. With a build level count of 5, each road list gets 5 false entries, both
    /// yellow room lists get STORYCUTSCENES entries, and levelGameStates gets 10 states.
    /// </summary>
    public GameData()
    {
        if (initialized == false && man.levelsManager != null)
        {
            //Generate list of bools for overworld roads
            int buildLevels = man.levelsManager.BuildLevelCount();

            openOverworldRoads = new List<bool>(buildLevels);
            openOverworldRoadsPlus = new List<bool>(man.levelsManager.BuildLevelCount());

            //It generates N bool elements, were N is the levels that are in the build scene order minus the main menu
            for (int i = 0; i < man.levelsManager.BuildLevelCount(); i++)
            {
                openOverworldRoads.Add(false);
                openOverworldRoadsPlus.Add(false);
            }

            // -1 marks that no current scene is set yet in either mode.
            currentScene = -1;
            currentScenePlus = -1;

            InitializeYellowRoomCutscenes(YellowRoomManager.STORYCUTSCENES);


            // Each slot comes from the parameterless LevelGameState constructor, so it has empty
            // lists and initialized false until InitializeLevelGameState sizes it.
            levelGameStates = new List<LevelGameState>(man.levelsManager.BuildLevelCount() * 2);

            for (int i = 0; i < man.levelsManager.BuildLevelCount() * 2; i++)
            {
                LevelGameState levelGameState = new LevelGameState();
                levelGameStates.Add(levelGameState);
            }

            initialized = true;
        }
    }
    /// <summary>
    /// The bool lists are copied into new lists. levelGameStates is a new list that holds the same
    /// LevelGameState objects, so editing an entry through the clone also changes the source.
    /// cloneFrom and its lists must not be null.
    /// </summary>
    public GameData(GameData cloneFrom)
    {
        initialized = cloneFrom.initialized;
        openOverworldRoads = new List<bool>(cloneFrom.openOverworldRoads);

        openOverworldRoadsPlus = new List<bool>(cloneFrom.openOverworldRoadsPlus);
        yellowRoomSeenStoryCutscenes = new List<bool>(cloneFrom.yellowRoomSeenStoryCutscenes);
        yellowRoomSeenStoryCutscenesPlus = new List<bool>(cloneFrom.yellowRoomSeenStoryCutscenesPlus);

        currentScene = cloneFrom.currentScene;
        currentScenePlus = cloneFrom.currentScenePlus;
        levelGameStates = new List<LevelGameState>(cloneFrom.levelGameStates);
        higherSceneVisited = cloneFrom.higherSceneVisited;
        higherSceneVisitedPlus = cloneFrom.higherSceneVisitedPlus;
        lastPlayedLevel = cloneFrom.lastPlayedLevel;
        lastPlayedLevelPlus = cloneFrom.lastPlayedLevelPlus;

        finishedGame = cloneFrom.finishedGame;
        finishedGamePlus = cloneFrom.finishedGamePlus;
        justFinishedGame = cloneFrom.justFinishedGame;
        justFinishedGamePlus = cloneFrom.justFinishedGamePlus;
    }

    /// <summary>
    /// True only when every field matches. Lists are compared by length and then in order through
    /// Extensions.CompareList, which uses LevelGameState.Equals for the level states. A null
    /// argument gives false.
    /// </summary>
    public bool CompareGamedata(GameData toCompare)
    {
        if (this != null && toCompare != null)
        {
            return (initialized == toCompare.initialized && Extensions.CompareList(openOverworldRoads, toCompare.openOverworldRoads) && Extensions.CompareList(openOverworldRoadsPlus, toCompare.openOverworldRoadsPlus) && Extensions.CompareList(yellowRoomSeenStoryCutscenes, toCompare.yellowRoomSeenStoryCutscenes) && Extensions.CompareList(yellowRoomSeenStoryCutscenesPlus, toCompare.yellowRoomSeenStoryCutscenesPlus) && currentScene == toCompare.currentScene && currentScenePlus == toCompare.currentScenePlus && Extensions.CompareList(levelGameStates, toCompare.levelGameStates) && higherSceneVisited == toCompare.higherSceneVisited && higherSceneVisitedPlus == toCompare.higherSceneVisitedPlus && lastPlayedLevel == toCompare.lastPlayedLevel && lastPlayedLevelPlus == toCompare.lastPlayedLevelPlus && finishedGame == toCompare.finishedGame && finishedGamePlus == toCompare.finishedGamePlus && justFinishedGame == toCompare.justFinishedGame && justFinishedGamePlus == toCompare.justFinishedGamePlus);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears seen cutscenes and caught items, sets the spawner back to 0 and writes -1 into every
    /// switch element in place. seenMiddleStoryCutscenes, finishedLevel and initialized are left as
    /// they are. levelIndex must be a valid index.
    /// </summary>
    public void ResetLevelGameState(int levelIndex)
    {
        for (int i = 0; i < levelGameStates[levelIndex].seenCutscenes.Count; i++)
        {
            levelGameStates[levelIndex].seenCutscenes[i] = false;
        }

        for (int i = 0; i < levelGameStates[levelIndex].levelItemsCaught.Count; i++)
        {
            levelGameStates[levelIndex].levelItemsCaught[i] = false;
        }

        levelGameStates[levelIndex].lastSafeSpawner = 0; //HARCODEADO

        for (int i = 0; i < levelGameStates[levelIndex].switchesSystems.Count; i++)
        {
            for (int j = 0; j < levelGameStates[levelIndex].switchesSystems[i].switchElements.Count; j++)
            {
                levelGameStates[levelIndex].switchesSystems[i].switchElements[j] = -1;
            }
        }
    }

    /// <summary>
    /// Always reports the saved scene. The spawner and level state are added only when the saved
    /// level index falls inside levelGameStates, so a -1 or out-of-range index shows just the
    /// scene.
    /// </summary>
    public override string ToString()
    {
        string toReturn = "LEVEL:" + man.gameDataManager.GetSavedScene();

        if (man.gameDataManager.GetSavedLevel() < levelGameStates.Count && man.gameDataManager.GetSavedLevel() > -1)
        {
            toReturn += " SPAWNPOINT:" + levelGameStates[man.gameDataManager.GetSavedLevel()].lastSafeSpawner;
            toReturn += "\n LeveState:" + levelGameStates[man.gameDataManager.GetSavedLevel()].ToString();
        }

        return toReturn;
    }

    /// <summary>
    /// Replaces both yellow room lists with storiesCount false entries, dropping any earlier
    /// progress.
    /// </summary>
    public void InitializeYellowRoomCutscenes(int storiesCount)
    {
        yellowRoomSeenStoryCutscenesPlus = new List<bool>(storiesCount);
        for (int i = 0; i < storiesCount; i++)
        {
            yellowRoomSeenStoryCutscenesPlus.Add(false);
        }

        yellowRoomSeenStoryCutscenes = new List<bool>(storiesCount);
        for (int i = 0; i < storiesCount; i++)
        {
            yellowRoomSeenStoryCutscenes.Add(false);
        }
    }

    /// <summary>
    /// Writes to the list for the current mode, and index must exist in that list.
    /// </summary>
    public void SetSeenYellowRoomCutscene(int index, bool newState)
    {
        if (man.gameDataManager.playingGamePlus)
        {
            yellowRoomSeenStoryCutscenesPlus[index] = newState;
        }
        else
        {
            yellowRoomSeenStoryCutscenes[index] = newState;

        }
    }

    /// <summary>
    /// A null or empty list for the current mode reads as not seen instead of throwing, but a
    /// non-empty list still needs levelIndex to be in range.
    /// </summary>
    public bool GetSeenYellowRoomCutscene(int levelIndex)
    {
        if (man.gameDataManager.playingGamePlus)
        {
            if (yellowRoomSeenStoryCutscenesPlus == null || yellowRoomSeenStoryCutscenesPlus.Count == 0)
            {
                return false;
            }
            else
            {
                return yellowRoomSeenStoryCutscenesPlus[levelIndex];
            }
        }
        else
        {
            if (yellowRoomSeenStoryCutscenes == null || yellowRoomSeenStoryCutscenes.Count == 0)
            {
                return false;
            }
            else
            {
                return yellowRoomSeenStoryCutscenes[levelIndex];
            }
        }
    }
    public bool YellowRoomHasBeenSeen(int levelIndex)
    {
        return GetSeenYellowRoomCutscene(levelIndex);
    }

    /// <summary>
    /// Reads from man.gameDataManager.gameData rather than from this instance, so on a copy it
    /// returns the managed save's value.
    /// </summary>
    public int GetHigherSceneVisited()
    {
        if (man.gameDataManager.playingGamePlus)
        {
            return man.gameDataManager.gameData.higherSceneVisitedPlus;
        }
        else
        {
            return man.gameDataManager.gameData.higherSceneVisited;
        }
    }

    /// <summary>
    /// Scans only the half of levelGameStates that belongs to the current mode and keeps the
    /// highest finished index. In Plus mode the result is relative to FIRST_PLUS_LEVEL_INDEX: if
    /// that were 10 and slots 10 and 12 were finished, 12 minus 10 gives 2. If no level is
    /// finished, the result is -1.
    /// </summary>
    public int GetHigherSceneCompleted()
    {
        int higherFinishedScene = -1;
        if (man.gameDataManager.playingGamePlus)
        {
            for (int i = LevelsManager.FIRST_PLUS_LEVEL_INDEX; i < levelGameStates.Count; i++)
            {
                if (levelGameStates[i].finishedLevel)
                {
                    if (i > higherFinishedScene)
                    {
                        higherFinishedScene = i;
                    }
                }
            }
            // If no replay level is finished, -1 is kept.
            if (higherFinishedScene != -1)
            {
                higherFinishedScene -= LevelsManager.FIRST_PLUS_LEVEL_INDEX;
            }
        }
        else
        {
            for (int i = 0; i < LevelsManager.FIRST_PLUS_LEVEL_INDEX; i++)
            {
                if (levelGameStates[i].finishedLevel)
                {
                    if (i > higherFinishedScene)
                    {
                        higherFinishedScene = i;
                    }
                }
            }
        }

        return higherFinishedScene;
    }

    /// <summary>
    /// This method and SetJustFinishedGame each use the flag for the mode that playingGamePlus
    /// selects at the time of the call.
    /// </summary>
    public bool JustFinishedGame()
    {
        if (man.gameDataManager.playingGamePlus)
        {
            return justFinishedGamePlus;
        }
        else
        {
            return justFinishedGame;
        }
    }

    public void SetJustFinishedGame(bool newValue)
    {
        if (man.gameDataManager.playingGamePlus)
        {
            justFinishedGamePlus = newValue;
        }
        else
        {
            justFinishedGame = newValue;
        }
    }


    /// <summary>
    /// Returns false for an index outside levelGameStates. ResetInitialized clears the flag, but
    /// its Reset ends in InitializeLevelGameState, which sets initialized back to true. The
    /// cutscene and item lists are rebuilt as false and the switch elements are left at -1.
    /// </summary>
    public bool ReinitializeLevel(int level)
    {
        //Check if value is gameok
        if (level < 0 || level >= levelGameStates.Count)
        {
            return false;
        }
        else
        {
            levelGameStates[level].ResetInitialized();
            return true;
        }
    }
}

[Serializable]
public class LevelGameState
{
    public bool initialized;
    public List<bool> seenCutscenes;    // false value it doesn't mean that it hasn't been seen, means that it doesn't have been initialiced yet
    public List<bool> levelItemsCaught;

    public int lastSafeSpawner;
    public List<SwitchSystem> switchesSystems;

    public List<bool> seenMiddleStoryCutscenes;

    public bool finishedLevel;

    /// <summary>
    /// Leaves initialized false with empty lists. GameData fills its slots this way, and the binary
    /// reader builds uninitialized entries this way.
    /// </summary>
    public LevelGameState()
    {
        seenCutscenes = new List<bool>();
        levelItemsCaught = new List<bool>();
        switchesSystems = new List<SwitchSystem>();
        seenMiddleStoryCutscenes = new List<bool>();
    }

    /// <summary>
    /// Builds a ready state. Story cutscene and item flags start false. The switch systems are
    /// copied element by element into new objects, so later edits do not reach the template. Middle
    /// cutscenes get middleCutscenes false entries.
    /// </summary>
    public LevelGameState(int storyCutscenes, int switchItemPartCount, List<SwitchSystem> switchSystems, int middleCutscenes)
    {
        lastSafeSpawner = 0;

        seenCutscenes = new List<bool>(storyCutscenes);
        for (int i = 0; i < storyCutscenes; i++)
        {
            seenCutscenes.Add(false);
        }

        levelItemsCaught = new List<bool>(switchItemPartCount);
        for (int i = 0; i < switchItemPartCount; i++)
        {
            levelItemsCaught.Add(false);
        }

        switchesSystems = new List<SwitchSystem>();
        for (int i = 0; i < switchSystems.Count; i++)
        {
            SwitchSystem newSwitchSystem = new SwitchSystem();

            for (int j = 0; j < switchSystems[i].switchElements.Count; j++)
            {
                newSwitchSystem.switchElements.Add(switchSystems[i].switchElements[j]);
            }

            switchesSystems.Add(newSwitchSystem);
        }

        seenMiddleStoryCutscenes = new List<bool>();
        for (int i = 0; i < middleCutscenes; i++)
        {
            seenMiddleStoryCutscenes.Add(false);
        }

        initialized = true;
    }

    /// <summary>
    /// Compares initialized, the spawner and the finished flag, then each list by length and by
    /// element, stopping at the first difference. obj is cast without a type check, so it must be a
    /// non-null LevelGameState.
    /// </summary>
    public override bool Equals(object obj)
    {
        bool isEqual = (initialized == (((LevelGameState)obj).initialized));
        if (isEqual)
        {
            isEqual = (lastSafeSpawner == ((LevelGameState)obj).lastSafeSpawner);
            if (isEqual)
            {
                isEqual = (finishedLevel == ((LevelGameState)obj).finishedLevel);
                if (isEqual)
                {
                    isEqual = (seenCutscenes.Count == ((LevelGameState)obj).seenCutscenes.Count);
                    if (isEqual)
                    {
                        for (int i = 0; i < seenCutscenes.Count; i++)
                        {
                            if (seenCutscenes[i] != ((LevelGameState)obj).seenCutscenes[i])
                            {
                                isEqual = false;
                                break;
                            }
                        }

                        if (isEqual)
                        {
                            isEqual = (levelItemsCaught.Count == ((LevelGameState)obj).levelItemsCaught.Count);
                            if (isEqual)
                            {
                                for (int i = 0; i < levelItemsCaught.Count; i++)
                                {
                                    if (!levelItemsCaught[i].Equals(((LevelGameState)obj).levelItemsCaught[i]))
                                    {
                                        isEqual = false;
                                        break;
                                    }
                                }


                                if (isEqual)
                                {
                                    isEqual = (switchesSystems.Count == ((LevelGameState)obj).switchesSystems.Count);
                                    if (isEqual)
                                    {
                                        for (int i = 0; i < switchesSystems.Count; i++)
                                        {
                                            // Uses SwitchSystem.Equals, so switch states are
                                            // compared by their ints.
                                            if (!switchesSystems[i].Equals(((LevelGameState)obj).switchesSystems[i]))
                                            {
                                                isEqual = false;
                                                break;
                                            }
                                        }

                                        if (isEqual)
                                        {
                                            isEqual = (seenMiddleStoryCutscenes.Count == ((LevelGameState)obj).seenMiddleStoryCutscenes.Count);
                                            if (isEqual)
                                            {
                                                for (int i = 0; i < seenMiddleStoryCutscenes.Count; i++)
                                                {
                                                    if (!seenMiddleStoryCutscenes[i].Equals(((LevelGameState)obj).seenMiddleStoryCutscenes[i]))
                                                    {
                                                        isEqual = false;
                                                        break;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

        }

        return isEqual;

    }
    /// <summary>
    /// Works like the sizing constructor but leaves seenMiddleStoryCutscenes and finishedLevel
    /// untouched. Reset passes in its own switchesSystems. After the field is replaced, the
    /// parameter still refers to the old list, so the copy reads the old values.
    /// </summary>
    public void InitializeLevelGameState(int storyCutscenes, int switchItemPartCount, List<SwitchSystem> switchSystems)
    {
        seenCutscenes = new List<bool>();
        for (int i = 0; i < storyCutscenes; i++)
        {
            seenCutscenes.Add(false);
        }
        levelItemsCaught = new List<bool>();
        for (int i = 0; i < switchItemPartCount; i++)
        {
            levelItemsCaught.Add(false);
        }

        lastSafeSpawner = 0;

        switchesSystems = new List<SwitchSystem>();
        for (int i = 0; i < switchSystems.Count; i++)
        {
            SwitchSystem newSwitchSystem = new SwitchSystem();

            for (int j = 0; j < switchSystems[i].switchElements.Count; j++)
            {
                newSwitchSystem.switchElements.Add(switchSystems[i].switchElements[j]);
            }

            switchesSystems.Add(newSwitchSystem);
        }

        initialized = true;
    }

    /// <summary>
    /// Sets every switch element to -1 first, so InitializeLevelGameState copies -1 values into the
    /// fresh switch systems. The sizes of the other lists are taken from their current counts.
    /// </summary>
    public void Reset()
    {


        for (int i = 0; i < switchesSystems.Count; i++)
        {
            for (int j = 0; j < switchesSystems[i].switchElements.Count; j++)
            {
                switchesSystems[i].switchElements[j] = -1;
            }
        }
        InitializeLevelGameState(seenCutscenes.Count, levelItemsCaught.Count, switchesSystems);
    }

    /// <summary>
    /// Lists the seen cutscenes by index only when the state is initialized.
    /// </summary>
    public override string ToString()
    {
        string str;
        if (initialized)
        {
            str = "Is initiliazed. Seen Cutscenes:\n";
            for (int i = 0; i < seenCutscenes.Count; i++)
            {
                str += i + " " + seenCutscenes[i] + "\n";
            }
        }
        else
        {
            str = "Not initialized. ";
        }

        return str;
    }

    public void ResetInitialized()
    {
        initialized = false;
        Reset();
    }
}

[Serializable]
public class SwitchSystem
{
    /// <summary>
    /// Each reset writes -1 into every slot.
    /// </summary>
    public List<int> switchElements;

    public SwitchSystem()
    {
        switchElements = new List<int>();
    }

    /// <summary>
    /// Equal when the lengths match and every int matches; the loop does not stop early, but the
    /// result is the same. obj must be a non-null SwitchSystem.
    /// </summary>
    public override bool Equals(object obj)
    {
        bool returnable = true;
        if (switchElements.Count == ((SwitchSystem)obj).switchElements.Count)
        {
            for (int i = 0; i < switchElements.Count; i++)
            {
                if (switchElements[i] != ((SwitchSystem)obj).switchElements[i])
                {
                    returnable = false;
                }
            }
        }
        else
        {
            returnable = false;
        }

        return returnable;
    }
}
