/*
 * Plays and manages the game's FMOD audio. Inspector-filled event paths are looked up by enum,
 * then either played as positioned one-shots or created as held instances. Those instances can
 * optionally go into a list that scene unloads stop and release and that can be paused as a group.
 * One level-music instance and a static ending-music instance are kept outside that list; the
 * ending instance forwards timeline markers through a static native callback to a registered
 * EndingMusicController, so CreateEndingMusicInstance must run before StartEndingMusicSequence. A
 * cave reverb snapshot is faded by a coroutine, and banks are loaded and unloaded per level by
 * scene build index, with the Longing of the Stones bank kept across Yellow Room and Ending
 * transitions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMOD.Studio;
using FMOD;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// A MonoBehaviour so that it can run the reverb fade coroutine and hook scene unloads; the public
/// struct fields below are filled in the inspector and hold the paths that the enum lookups return.
/// </summary>
public class FMODEventsManager : MonoBehaviour
{
    /// <summary>
    /// music backs the MusicEvent lookup and voice backs the VoiceEvent lookup.
    /// </summary>
    [HeaderAttribute("INTERNAL SFX")]
    public MusicFMODEvents music;
    public VoiceFMODEvents voice;
    public PlayerFMODEvents player;
    public ItemsAndSwitchesFMODEvents itemsAndSwitches;
    public MenuFMODEvents menus;

    /// <summary>
    /// Each of these groups backs part of the SFXEvent lookup; a path left blank makes the matching
    /// enum member play nothing.
    /// </summary>
    [HeaderAttribute("GENERAL GAMEPLAY SFX")]
    public GeneralFMODEvents general;
    public BirthFMODEvents birth;
    public TheEndlessTreeFMODEvents theEndlessTree;
    public ShapesOfAMemoryFMODEvents shapesOfAMemory;
    public DesertOfTheMindFMODEvents desertOfTheMind;
    public StructuredThoughtsFMODEvents structuredThoughts;
    public TheLongingOfTheStonesFMODEvents theLongingOfTheStones;
    public TheYellowRoomFMODEvents theYellowRoom;

    /// <summary>
    /// caveReverb is the snapshot that ChangeCaveReverbValue fades.
    /// </summary>
    [HeaderAttribute("Snapshots")]
    public SnapshotEvents snapshotEvents;

    /// <summary>
    /// Single handle for the current level music, written by CreateLevelMusicInstance and used by
    /// PlayLevelMusic and StopLevelMusic; a new create overwrites it, so only one level track is
    /// addressed at a time.
    /// </summary>
    private FMOD.Studio.EventInstance levelMusicInstance;

    /// <summary>
    /// Static, so the ending track's handle outlives any one manager across scene changes. It holds
    /// a default, unassigned handle until CreateEndingMusicInstance runs, which is why the methods
    /// that act on it check isValid first.
    /// </summary>
    private static FMOD.Studio.EventInstance endingMusicInstance = new FMOD.Studio.EventInstance();

    /// <summary>
    /// Static because BeatEventCallback is static and can reach the controller only through this
    /// field; null means incoming markers are dropped.
    /// </summary>
    private static EndingMusicController endingMusicController;
    /// <summary>
    /// Delegate handed to setCallback on the ending instance by EnableEventCallback.
    /// </summary>
    private FMOD.Studio.EVENT_CALLBACK eventCallback;

    // Snapshots
    private FMOD.Studio.EventInstance caveReverbSnapshotInstance;
    /// <summary>
    /// The running fade, kept so that a new ChangeCaveReverbValue call can stop it before starting
    /// another.
    /// </summary>
    private Coroutine caveReverbCoroutine;
    /// <summary>
    /// True while a fade runs; it is cleared by hand on cancel because a stopped coroutine never
    /// reaches its own reset at the end.
    /// </summary>
    private bool lerpingCaveReverb;

    #region Banks

    /// <summary>
    /// Bank file paths passed to FMODUnity.RuntimeManager.LoadBank and UnloadBank; the shared ones
    /// load on every level change, and the level ones are picked by LevelID.
    /// </summary>
    const string masterBankPath = "/Master Bank.bank";
    const string menuBankPath = "/Menu.bank";
    const string globalBankPath = "/Global.bank";
    const string environmentGlobalBankPath = "/Environment_Global.bank";
    const string characterBankPath = "/Character.bank";
    const string level00BankPath = "/Level_00_The_Endless_Tree.bank";
    const string level01BankPath = "/Level_01_Birth.bank";
    const string level02BankPath = "/Level_02_Shapes_of_a_Memory.bank";
    const string level03BankPath = "/Level_03_Desert_of_the_Mind.bank";
    const string level04BankPath = "/Level_04_Structured_Thoughts.bank";
    const string level05BankPath = "/Level_05_The_Longing_of_the_Stones.bank";
    const string levelXYellowRoomBankPath = "/Level_X_The_Yellow_Room.bank";
    const string levelXCreditsBankPath = "/Credits.bank";
    /// <summary>
    /// All three dialog banks are loaded on every level change, whatever the language.
    /// </summary>
    const string voiceEnBankPath = "/DialogEN.bank";
    const string voiceEsBankPath = "/DialogES.bank";
    const string voiceCatBankPath = "/DialogCAT.bank";
    #endregion

    #region DebugFunctions

    /// <summary>
    /// Visible in the inspector and cleared on every scene unload; nothing in this class adds to
    /// it.
    /// </summary>
    [HeaderAttribute("/// DEBUG ///")]
    public List<string> accumulatedEventModifiers = new List<string> (); // DEBUG
    #endregion

    /// <summary>
    /// Instances that callers asked to track. A scene unload stops them with no fade, releases them
    /// and empties the list, and SetPausedOnSFXInstancesList pauses them together. One-shots not
    /// flagged for tracking, the level music, the ending music and the reverb snapshot are never in
    /// it.
    /// </summary>
    private List<FMOD.Studio.EventInstance> sfxInstancesList = new List<FMOD.Studio.EventInstance>();

    #region Unity
    /// <summary>
    /// Removing before adding keeps exactly one subscription even if OnEnable runs again without a
    /// matching OnDisable, so the handler never fires twice for one unload.
    /// </summary>
    private void OnEnable()
    {
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    /// <summary>
    /// Unhooks the handler so a disabled or destroyed manager no longer reacts to scene unloads.
    /// </summary>
    private void OnDisable()
    {
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
    }

    /// <summary>
    /// Runs once for each unloaded scene. Order: clear debug state, cut every tracked SFX with no
    /// fade, stop the ending track unless the next load is the Yellow Room or Ending, then stop and
    /// release the level music with a fade-out. Tracked SFX end abruptly while the music is allowed
    /// to fade.
    /// </summary>
    private void OnSceneUnloaded(Scene scene)
    {
        accumulatedEventModifiers.Clear ();

        StopAndClearSFXInstancesList();

        CheckAndStopEndingMusic(scene);
        StopLevelMusic(true);
    }
    #endregion

    #region SFXInstancesList
    /// <summary>
    /// checkRepeated makes the add idempotent through Contains. Without it, adding the same
    /// instance twice stores two entries, and RemoveFromSFXInstancesList then takes out only the
    /// first.
    /// </summary>
    public void AddToSFXInstancesList (FMOD.Studio.EventInstance s, bool checkRepeated = false)
    {
        // Recreates the list if it is null so that adds still work; the other list methods simply
        // return in that case.
        if (sfxInstancesList == null)
        {
            sfxInstancesList = new List<FMOD.Studio.EventInstance>();
        }

        if (!checkRepeated || (checkRepeated && !sfxInstancesList.Contains(s)))
        {
            sfxInstancesList.Add(s);
        }
    }

    /// <summary>
    /// Only forgets the instance: it is neither stopped nor released, so the caller keeps that
    /// duty. List.Remove ignores an instance that is not in the list.
    /// </summary>
    public void RemoveFromSFXInstancesList (FMOD.Studio.EventInstance s)
    {
        if (sfxInstancesList == null)
        {
            return;
        }

        sfxInstancesList.Remove(s);
    }

    /// <summary>
    /// Stops with a fade by default, or immediately when stopImmediate is set, then releases and
    /// drops the instance from tracking. The stop and release run even if the instance was never
    /// tracked, but nothing runs at all when the list is null.
    /// </summary>
    public void StopAndRemoveSFXInstance (FMOD.Studio.EventInstance e, bool stopImmediate = false)
    {
        if (sfxInstancesList == null)
        {
            return;
        }

        FMOD.Studio.STOP_MODE fmodStopMode = FMOD.Studio.STOP_MODE.ALLOWFADEOUT;
        if (stopImmediate)
        {
            fmodStopMode = FMOD.Studio.STOP_MODE.IMMEDIATE;
        }

        e.stop(fmodStopMode);
        e.release();

        sfxInstancesList.Remove(e);
    }

    public void StopAndClearSFXInstancesList ()
    {
        if (sfxInstancesList == null)
        {
            return;
        }

        // Walks by index and clears once after the loop rather than removing inside it, so no
        // entry is skipped; a duplicated entry gets stopped and released once per copy.
        for (int i = 0; i < sfxInstancesList.Count; i++)
        {
            sfxInstancesList[i].stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            sfxInstancesList[i].release();
        }

        sfxInstancesList.Clear();
    }

    /// <summary>
    /// Pauses or resumes every tracked instance; untracked sounds keep playing, so anything that
    /// must pause with this call has to be added to the list.
    /// </summary>
    public void SetPausedOnSFXInstancesList (bool p)
    {
        if (sfxInstancesList == null)
        {
            return;
        }

        for (int i = 0; i < sfxInstancesList.Count; i++)
        {
            sfxInstancesList[i].setPaused(p);
        }
    }

    /// <summary>
    /// Returns the first tracked instance that is still valid and whose path matches. When none
    /// matches, Find returns a default EventInstance, so callers should test isValid. The isValid
    /// test skips released one-shots that have already finished and been freed. With prefix false,
    /// path must omit the leading seven characters that GetEventPath strips.
    /// </summary>
    public FMOD.Studio.EventInstance GetEventInstanceFromSFXList (string path, bool prefix = false)
    {
        return sfxInstancesList.Find(x => x.isValid() && GetEventPath(x, prefix).Equals(path));
    }
    #endregion

    #region GetEventUtils

    /// <summary>
    /// Reads the path from the instance's description and, unless prefix is true, drops its first
    /// seven characters; a 20-character path, for example, comes back as its last 13. A path
    /// shorter than seven characters makes Substring throw ArgumentOutOfRangeException.
    /// </summary>
    public string GetEventPath (FMOD.Studio.EventInstance e, bool prefix = false)
    {
        string fullEventPath;
        GetEventDescription(e).getPath(out fullEventPath);

        return prefix ? fullEventPath : fullEventPath.Substring(7);
    }

    /// <summary>
    /// Returns whatever getDescription writes into the out value; the FMOD result code is not
    /// checked here.
    /// </summary>
    private FMOD.Studio.EventDescription GetEventDescription(FMOD.Studio.EventInstance e)
    {
        FMOD.Studio.EventDescription eventDescription;
        e.getDescription(out eventDescription);
        return eventDescription;
    }

    /// <summary>
    /// Maps each MusicEvent to its inspector path. MusicEvent.None and any unlisted value give
    /// string.Empty, which every caller in this class treats as nothing to play.
    /// </summary>
    public string GetFMODEventStringFromEnum(MusicEvent levelName)
    {
        string stringToReturn = null;

        switch (levelName) {
            case MusicEvent.Level00TheEndlessTree01:
                stringToReturn = music.level00TheEndlessTree01;
                break;
            case MusicEvent.Level00TheEndlessTree02:
                stringToReturn = music.level00TheEndlessTree02;
                break;
            case MusicEvent.Level00TheEndlessTree03:
                stringToReturn = music.level00TheEndlessTree03;
                break;
            case MusicEvent.Level00TheEndlessTree04:
                stringToReturn = music.level00TheEndlessTree04;
                break;
            case MusicEvent.Level01Birth:
                stringToReturn = music.level01Birth;
                break;
            case MusicEvent.Level02ShapesOfAMemory:
                stringToReturn = music.level02ShapesOfAMemory;
                break;
            case MusicEvent.Level03DesertOfTheMind:
                stringToReturn = music.level03DesertOfTheMind;
                break;
            case MusicEvent.Level04StructuredThoughts:
                stringToReturn = music.level04StructuredThoughts;
                break;
            case MusicEvent.Level05TheLongingOfTheStones:
                stringToReturn = music.level05TheLongingOfTheStones;
                break;
            case MusicEvent.LevelXTheYellowRoom:
                stringToReturn = music.levelXTheYellowRoom;
                break;
            case MusicEvent.LevelXEnding:
                stringToReturn = music.levelXEnding;
                break;
            case MusicEvent.LevelXCredits:
                stringToReturn = music.levelXCredits;
                break;
            case MusicEvent.LevelXMainMenu:
                stringToReturn = music.levelXMainMenu;
                break;
            default:
                stringToReturn = string.Empty;
                break;
        }

        return stringToReturn;
    }

    /// <summary>
    /// Matches by enum member, not by number, so the gaps in SFXEvent's grouped values do not
    /// matter here. SFXEvent.None and GeneralEnterLevel have no case and fall through to
    /// string.Empty.
    /// </summary>
    public string GetFMODEventStringFromEnum(SFXEvent sfxName)
    {
        string stringToReturn = null;

        switch (sfxName) {
            case SFXEvent.BirthBridge:
                stringToReturn = birth.bridge;
                break;
            case SFXEvent.BirthPlayerInspire:
                stringToReturn = birth.playerInspire;
                break;
            case SFXEvent.BirthPlayerExhale:
                stringToReturn = birth.playerExhale;
                break;
            case SFXEvent.BirthPlayerHeartbeat:
                stringToReturn = birth.playerHeartbeat;
                break;
            case SFXEvent.BirthPlayerWaterLanding:
                stringToReturn = birth.waterLanding;
                break;
            case SFXEvent.BirthLake:
                stringToReturn = birth.lake;
                break;
            case SFXEvent.BirthEntrance:
                stringToReturn = birth.entrance;
                break;

            case SFXEvent.TheEndlessTreeEnvironment:
                stringToReturn = theEndlessTree.environment;
                break;
            case SFXEvent.TheEndlessTreeBranchDisappearing:
                stringToReturn = theEndlessTree.branchDisappearing;
                break;
            case SFXEvent.TheEndlessTreeMushroom:
                stringToReturn = theEndlessTree.mushroom;
                break;
            case SFXEvent.TheEndlessTreeCharacterAppearing:
                stringToReturn = theEndlessTree.characterAppearing;
                break;

            case SFXEvent.ShapesOfAMemoryBirds:
                stringToReturn = shapesOfAMemory.birds;
                break;

            case SFXEvent.DesertOfTheMindAcidLava:
                stringToReturn = desertOfTheMind.acidLava;
                break;
            case SFXEvent.DesertOfTheMindAcidBridge:
                stringToReturn = desertOfTheMind.acidBridge;
                break;

            case SFXEvent.StructuredThoughtsBirds:
                stringToReturn = structuredThoughts.birds;
                break;
            case SFXEvent.StructuredThoughtsBamboo:
                stringToReturn = structuredThoughts.bamboo;
                break;
            case SFXEvent.StructuredThoughtsLifter:
                stringToReturn = structuredThoughts.lifter;
                break;
            case SFXEvent.StructuredThoughtsBlock1:
                stringToReturn = structuredThoughts.block1;
                break;
            case SFXEvent.StructuredThoughtsBlock2:
                stringToReturn = structuredThoughts.block2;
                break;
            case SFXEvent.StructuredThoughtsBlock3:
                stringToReturn = structuredThoughts.block3;
                break;

            case SFXEvent.TheLongingOfTheStonesVoices:
                stringToReturn = theLongingOfTheStones.voices;
                break;
            case SFXEvent.TheLongingOfTheStonesGrillWind:
                stringToReturn = theLongingOfTheStones.grillWind;
                break;
            case SFXEvent.TheLongingOfTheStonesBridgeLeft:
                stringToReturn = theLongingOfTheStones.bridgeLeft;
                break;
            case SFXEvent.TheLongingOfTheStonesBridgeRight:
                stringToReturn = theLongingOfTheStones.bridgeRight;
                break;
            case SFXEvent.TheLongingOfTheStonesFallingBridge:
                stringToReturn = theLongingOfTheStones.fallingBridge;
                break;
            case SFXEvent.TheLongingOfTheStonesFallingBridgeOut:
                stringToReturn = theLongingOfTheStones.fallingBridgeOut;
                break;

            case SFXEvent.TheYellowRoomThunder:
                stringToReturn = theYellowRoom.thunder;
                break;
            case SFXEvent.TheYellowRoomDoor:
                stringToReturn = theYellowRoom.door;
                break;
            case SFXEvent.TheYellowRoomStep:
                stringToReturn = theYellowRoom.step;
                break;

            case SFXEvent.GeneralPortal:
                stringToReturn = general.portal;
                break;
            case SFXEvent.GeneralEnterPortal:
                stringToReturn = general.enterPortal;
                break;
            case SFXEvent.GeneralStoneMovement:
                stringToReturn = general.stoneMovement;
                break;
            case SFXEvent.GeneralPlatformMovement:
                stringToReturn = general.platformMovement;
                break;
            case SFXEvent.GeneralBridge:
                stringToReturn = general.bridge;
                break;
            case SFXEvent.GeneralSea:
                stringToReturn = general.sea;
                break;
            case SFXEvent.GeneralWind:
                stringToReturn = general.wind;
                break;
            case SFXEvent.GeneralWind3D:
                stringToReturn = general.wind3d;
                break;
            case SFXEvent.GeneralBushWind:
                stringToReturn = general.bushWind;
                break;
            case SFXEvent.GeneralLeaf:
                stringToReturn = general.leaf;
                break;
            case SFXEvent.GeneralWaterfall:
                stringToReturn = general.waterfall;
                break;
            case SFXEvent.GeneralMovingCube:
                stringToReturn = general.movingCube;
                break;
            default:
                stringToReturn = string.Empty;
                break;
        }

        return stringToReturn;
    }

    /// <summary>
    /// Covers every named VoiceEvent member one to one; VoiceEvent.None gives string.Empty, which
    /// PlayOneShotEvent(VoiceEvent) skips.
    /// </summary>
    public string GetFMODEventStringFromEnum(VoiceEvent voiceName)
    {
        string stringToReturn = null;

        switch (voiceName)
        {
            case VoiceEvent.Story01Birth01:
                stringToReturn = voice.story01Birth01;
                break;
            case VoiceEvent.Story01Birth02:
                stringToReturn = voice.story01Birth02;
                break;
            case VoiceEvent.Story01Birth03:
                stringToReturn = voice.story01Birth03;
                break;
            case VoiceEvent.Story01Birth04:
                stringToReturn = voice.story01Birth04;
                break;
            case VoiceEvent.Story01Birth05:
                stringToReturn = voice.story01Birth05;
                break;

            case VoiceEvent.Story02TheEndlessTree01:
                stringToReturn = voice.story02TheEndlessTree01;
                break;
            case VoiceEvent.Story02TheEndlessTree02:
                stringToReturn = voice.story02TheEndlessTree02;
                break;
            case VoiceEvent.Story02TheEndlessTree03:
                stringToReturn = voice.story02TheEndlessTree03;
                break;
            case VoiceEvent.Story02TheEndlessTree04:
                stringToReturn = voice.story02TheEndlessTree04;
                break;

            case VoiceEvent.Story03ShapesOfAMemory01:
                stringToReturn = voice.story03ShapesOfAMemory01;
                break;
            case VoiceEvent.Story03ShapesOfAMemory02:
                stringToReturn = voice.story03ShapesOfAMemory02;
                break;
            case VoiceEvent.Story03ShapesOfAMemory03:
                stringToReturn = voice.story03ShapesOfAMemory03;
                break;

            case VoiceEvent.Story04DesertOfTheMind01:
                stringToReturn = voice.story04DesertOfTheMind01;
                break;
            case VoiceEvent.Story04DesertOfTheMind02:
                stringToReturn = voice.story04DesertOfTheMind02;
                break;
            case VoiceEvent.Story04DesertOfTheMind03:
                stringToReturn = voice.story04DesertOfTheMind03;
                break;

            case VoiceEvent.Story05StructuredThoughts01:
                stringToReturn = voice.story05StructuredThoughts01;
                break;
            case VoiceEvent.Story05StructuredThoughts02:
                stringToReturn = voice.story05StructuredThoughts02;
                break;
            case VoiceEvent.Story05StructuredThoughts03:
                stringToReturn = voice.story05StructuredThoughts03;
                break;
            case VoiceEvent.Story05StructuredThoughts04:
                stringToReturn = voice.story05StructuredThoughts04;
                break;

            case VoiceEvent.Story06TheLongindOfTheStones01:
                stringToReturn = voice.story06TheLongindOfTheStones01;
                break;
            case VoiceEvent.Story06TheLongindOfTheStones02:
                stringToReturn = voice.story06TheLongindOfTheStones02;
                break;
            case VoiceEvent.Story06TheLongindOfTheStones03:
                stringToReturn = voice.story06TheLongindOfTheStones03;
                break;
            case VoiceEvent.Story06TheLongindOfTheStones04:
                stringToReturn = voice.story06TheLongindOfTheStones04;
                break;

            case VoiceEvent.Story07Ending01:
                stringToReturn = voice.story07Ending01;
                break;
            default:
                stringToReturn = string.Empty;
                break;
        }

        return stringToReturn;
    }

    #endregion GetEventUtils

    #region Play&InitFunctions

    /// <summary>
    /// Fire-and-forget flow: look up the description, create an instance, place it at pos, start it
    /// and release it at once, so FMOD frees it when playback ends and no caller has to. Any
    /// failure (an empty path, getEvent not returning OK, an invalid instance) just returns with
    /// nothing played.
    /// </summary>
    public void PlayOneShotEvent (string fmodEventPath, Vector3 pos, bool addToSFXInstancesList = false)
    {
        if (string.IsNullOrEmpty (fmodEventPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(fmodEventPath, out eventDescription);
        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            FMOD.Studio.EventInstance eventInstance;
            eventDescription.createInstance(out eventInstance);
            if (eventInstance.isValid())
            {
                // The position is set before start so the event's first output already uses pos.
                eventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(pos));
                eventInstance.start();
                
                // Releasing right after start is what makes this a one-shot: the handle stays
                // usable while the sound plays, then becomes invalid once it finishes.
                eventInstance.release ();

                // Tracking after release lets a scene unload or StopAndRemoveSFXInstance cut the
                // sound early. If the sound ends on its own, its entry stays in the list with an
                // invalid handle until it is removed or cleared.
                if (addToSFXInstancesList)
                {
                    AddToSFXInstancesList(eventInstance);
                }
            }
        }
    }

    /// <summary>
    /// Same flow as the string overload, with the path taken from the MusicEvent lookup. It has no
    /// tracking option, so these instances are neither paused by SetPausedOnSFXInstancesList nor
    /// cut on scene unload.
    /// </summary>
    public void PlayOneShotEvent (MusicEvent m, Vector3 pos)
    {
        string musicPath = GetFMODEventStringFromEnum(m);

        if (string.IsNullOrEmpty(musicPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(musicPath, out eventDescription);
        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            FMOD.Studio.EventInstance eventInstance;
            eventDescription.createInstance(out eventInstance);
            if (eventInstance.isValid())
            {
                eventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(pos));
                eventInstance.start();
                eventInstance.release();
            }
        }
    }

    /// <summary>
    /// SFX counterpart of the string overload; tracking is off unless requested.
    /// </summary>
    public void PlayOneShotEvent (SFXEvent s, Vector3 pos, bool addToSFXInstancesList = false)
    {
        string sfxPath = GetFMODEventStringFromEnum(s);

        if (string.IsNullOrEmpty(sfxPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(sfxPath, out eventDescription);
        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            FMOD.Studio.EventInstance eventInstance;
            eventDescription.createInstance(out eventInstance);
            if (eventInstance.isValid())
            {
                eventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(pos));
                eventInstance.start();

                eventInstance.release();

                if (addToSFXInstancesList)
                {
                    AddToSFXInstancesList(eventInstance);
                }
            }
        }
    }

    /// <summary>
    /// Voice lines play as untracked one-shots, so pausing the tracked list leaves them running.
    /// </summary>
    public void PlayOneShotEvent (VoiceEvent v, Vector3 pos)
    {
        string voicePath = GetFMODEventStringFromEnum(v);

        if (string.IsNullOrEmpty(voicePath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(voicePath, out eventDescription);
        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            FMOD.Studio.EventInstance eventInstance;
            eventDescription.createInstance(out eventInstance);
            if (eventInstance.isValid())
            {
                eventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(pos));
                eventInstance.start();
                eventInstance.release();
            }
        }
    }

    /// <summary>
    /// Like PlayOneShotEvent, but writes the new instance into the caller's variable so it can be
    /// stopped, paused or queried later; tracking defaults to on here. If the path is empty or
    /// getEvent fails, the caller's variable keeps its old value.
    /// </summary>
    public void PlayOneShotEventAndReturnInstance(string fmodEventPath, Vector3 pos, ref FMOD.Studio.EventInstance audioEventInstance, bool addToSFXInstancesList = true, bool isPaused = false)
    {
        if (string.IsNullOrEmpty(fmodEventPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(fmodEventPath, out eventDescription);
        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            eventDescription.createInstance(out audioEventInstance);
            if (audioEventInstance.isValid())
            {
                audioEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(pos));
                // Pausing before start lets a caller create the sound silent and resume it later,
                // either directly with setPaused(false) or through
                // SetPausedOnSFXInstancesList(false).
                audioEventInstance.setPaused(isPaused);
                audioEventInstance.start();
                // Released as soon as it starts, so the caller's handle becomes invalid once
                // playback ends; test isValid before using it again.
                audioEventInstance.release();

                if (addToSFXInstancesList)
                {
                    AddToSFXInstancesList(audioEventInstance);
                }
            }
        }
    }

    /// <summary>
    /// Enum version of the method above without the paused option, so the instance always starts
    /// playing at once.
    /// </summary>
    public void PlayOneShotEventAndReturnInstance(SFXEvent s, Vector3 pos, ref FMOD.Studio.EventInstance audioEventInstance, bool addToSFXInstancesList = true)
    {
        string sfxPath = GetFMODEventStringFromEnum(s);

        if (string.IsNullOrEmpty(sfxPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(sfxPath, out eventDescription);
        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            eventDescription.createInstance(out audioEventInstance);
            if (audioEventInstance.isValid())
            {
                audioEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(pos));
                audioEventInstance.start();
                audioEventInstance.release();

                if (addToSFXInstancesList)
                {
                    AddToSFXInstancesList(audioEventInstance);
                }
            }
        }
    }

    /// <summary>
    /// Creates and positions the instance but neither starts nor releases it: the caller starts it,
    /// and it lives on after playback until something releases it. StopAndRemoveSFXInstance does
    /// that, as does the scene-unload clear when the instance is tracked.
    /// </summary>
    public void InitSFXInstance(SFXEvent s, Vector3 pos, ref FMOD.Studio.EventInstance inst, bool addToSFXInstancesList = true)
    {
        string sfxPath = GetFMODEventStringFromEnum(s);

        if (string.IsNullOrEmpty(sfxPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(sfxPath, out eventDescription);
        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            eventDescription.createInstance(out inst);
            inst.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(pos));

            if (addToSFXInstancesList)
            {
                AddToSFXInstancesList(inst);
            }
        }
    }

    /// <summary>
    /// Prepares the player group's fallToVoid sound with no position, no start and no release; the
    /// caller decides when to start it and owns its release.
    /// </summary>
    public void InitializeFallToVoidInstance(ref FMOD.Studio.EventInstance audioEventInstance, bool addToSFXInstancesList = true)
    {
        string fallToVoidPath = man.fmodEventsManager.player.fallToVoid;

        if (string.IsNullOrEmpty(fallToVoidPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(fallToVoidPath, out eventDescription);

        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            eventDescription.createInstance(out audioEventInstance);
            if (audioEventInstance.isValid())
            {
                if (addToSFXInstancesList)
                {
                    AddToSFXInstancesList(audioEventInstance);
                }
            }
        }
    }

    /// <summary>
    /// Same setup as the fall-to-void instance, but for a path the caller supplies; an empty path
    /// leaves the caller's variable untouched.
    /// </summary>
    public void InitializeMovementInstance(string movementSound, ref FMOD.Studio.EventInstance audioEventInstance, bool addToSFXInstancesList = true)
    {
        string movementPath = movementSound;

        if (string.IsNullOrEmpty(movementPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(movementPath, out eventDescription);

        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            eventDescription.createInstance(out audioEventInstance);
            if (audioEventInstance.isValid())
            {
                if (addToSFXInstancesList)
                {
                    AddToSFXInstancesList(audioEventInstance);
                }
            }
        }
    }

    /// <summary>
    /// Creates the level music instance into the shared field and starts it when play is true. The
    /// field is overwritten even if it held a live instance, so stopping a previous track is left
    /// to StopLevelMusic. If getEvent fails, the field keeps its old handle.
    /// </summary>
    public void CreateLevelMusicInstance (MusicEvent m, bool play = false)
    {
        string musicPath = GetFMODEventStringFromEnum(m);

        if (string.IsNullOrEmpty(musicPath))
        {
            return;
        }

        FMOD.Studio.EventDescription eventDescription;
        FMOD.RESULT eventResult = FMODUnity.RuntimeManager.StudioSystem.getEvent(musicPath, out eventDescription);
        if (eventResult.Equals(FMOD.RESULT.OK))
        {
            eventDescription.createInstance(out levelMusicInstance);

            if (play)
            {
                PlayLevelMusic();
            }
        }
    }

    /// <summary>
    /// The handle may be invalid if no music was created, or if the music was released and has
    /// since stopped.
    /// </summary>
    public FMOD.Studio.EventInstance GetLevelMusicInstance ()
    {
        return levelMusicInstance;
    }

    /// <summary>
    /// Start and release together: the music keeps playing, and FMOD frees it once it stops, which
    /// StopLevelMusic then triggers.
    /// </summary>
    public void PlayLevelMusic ()
    {
        if (levelMusicInstance.isValid())
        {
            levelMusicInstance.start();
            levelMusicInstance.release();
        }
    }

    /// <summary>
    /// Cuts immediately by default; the scene-unload handler passes true to get a fade. Nothing
    /// happens when no valid instance is stored.
    /// </summary>
    public void StopLevelMusic (bool allowFadeOut = false)
    {
        if (levelMusicInstance.isValid())
        {
            levelMusicInstance.stop(allowFadeOut ? FMOD.Studio.STOP_MODE.ALLOWFADEOUT : FMOD.Studio.STOP_MODE.IMMEDIATE);
            levelMusicInstance.release();
        }
    }
    #endregion Play&InitFunctions

    #region EndingFunctions

    /// <summary>
    /// Builds the ending track from music.levelXEnding into the static field and returns it without
    /// starting it. This has to run before StartEndingMusicSequence, whose callback hookup needs a
    /// valid instance.
    /// </summary>
    public FMOD.Studio.EventInstance CreateEndingMusicInstance()
    {
        endingMusicInstance = FMODUnity.RuntimeManager.CreateInstance(music.levelXEnding);

        return endingMusicInstance;
    }

    public FMOD.Studio.EventInstance GetEndingMusicInstance()
    {
        return endingMusicInstance;
    }

    /// <summary>
    /// Registers the controller that receives timeline markers; a later call replaces it.
    /// </summary>
    public void SetEndingMusicController(EndingMusicController contr)
    {
        endingMusicController = contr;
    }

    /// <summary>
    /// Clears the controller only if it is the one registered, so removal by a stale controller
    /// cannot drop a newer one; marker callbacks are detached at the same time.
    /// </summary>
    public void RemoveMusicController(EndingMusicController contr)
    {
        if (endingMusicController == contr)
        {
            endingMusicController = null;
            DisableEventCallback();
        }
    }

    public EndingMusicController GetEndingMusicController()
    {
        return endingMusicController;
    }

    /// <summary>
    /// Builds the delegate and then attaches it for TIMELINE_MARKER only; if there is no valid
    /// ending instance yet, nothing is attached.
    /// </summary>
    public void StartEndingMusicSequence()
    {
        InitEventCallback();
        EnableEventCallback();
    }

    /// <summary>
    /// Detaches the marker callback first so no marker reaches the controller during the fade, then
    /// releases the ending track and stops it with a fade-out.
    /// </summary>
    public void FinishEndingMusicSequence()
    {
        DisableEventCallback();

        if (endingMusicInstance.isValid())
        {
            endingMusicInstance.release();
            endingMusicInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    /// <summary>
    /// Called on scene unload. Unless IsLoadingYellowroomOrEnding reports true, a starting or
    /// playing ending track is cut with no fade and released; other playback states, such as one
    /// already stopping, are left alone.
    /// </summary>
    private void CheckAndStopEndingMusic(Scene lastScene)
    {
        if (!man.levelsManager.IsLoadingYellowroomOrEnding() && endingMusicInstance.isValid())
        {
            FMOD.Studio.PLAYBACK_STATE state;
            endingMusicInstance.getPlaybackState(out state);
            if (state.Equals(FMOD.Studio.PLAYBACK_STATE.STARTING) || state.Equals(FMOD.Studio.PLAYBACK_STATE.PLAYING))
            {
                endingMusicInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                endingMusicInstance.release();
            }
        }
    }

    /// <summary>
    /// Storing the delegate in a field keeps it referenced, so it is not garbage-collected while
    /// FMOD's native side can still call it.
    /// </summary>
    private void InitEventCallback()
    {
        eventCallback = new FMOD.Studio.EVENT_CALLBACK(BeatEventCallback);
    }

    private void EnableEventCallback()
    {
        if (endingMusicInstance.isValid())
        {
            endingMusicInstance.setCallback(eventCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
    }

    /// <summary>
    /// Passing null detaches the marker callback from the ending instance.
    /// </summary>
    private void DisableEventCallback()
    {
        if (endingMusicInstance.isValid())
        {
            endingMusicInstance.setCallback(null, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
    }

    /// <summary>
    /// Static and marked MonoPInvokeCallback so FMOD's native code can call it on AOT platforms
    /// such as IL2CPP. Being static, it cannot touch instance members, which is why the controller
    /// it reaches is held in a static field.
    /// </summary>
    [AOT.MonoPInvokeCallback(typeof(FMOD.Studio.EVENT_CALLBACK))]
    static FMOD.RESULT BeatEventCallback(FMOD.Studio.EVENT_CALLBACK_TYPE type, FMOD.Studio.EventInstance instance, IntPtr parameterPtr)
    {
        if (type == FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
        {
            // parameterPtr points at a native TIMELINE_MARKER_PROPERTIES only for marker
            // callbacks, which is why the copy into the managed struct happens inside this type
            // check.
            var parameter = (FMOD.Studio.TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameterPtr, typeof(FMOD.Studio.TIMELINE_MARKER_PROPERTIES));

            OnMarkerCallback(parameter);
        }
        // Returns OK for every callback type so FMOD carries on normally.
        return FMOD.RESULT.OK;
    }

    /// <summary>
    /// Forwards the marker to the registered controller, or drops it when none is set, for example
    /// after RemoveMusicController.
    /// </summary>
    private static void OnMarkerCallback(FMOD.Studio.TIMELINE_MARKER_PROPERTIES param)
    {
        if (endingMusicController != null)
        {
            endingMusicController.ProcessEventCallback(param);
        }
    }
    #endregion Ending

    #region SnapshotsFunctions

    /// <summary>
    /// Creates and starts the snapshot and then sets its volume to 0, so a later fade rises from
    /// silence rather than starting at the snapshot's default volume. A blank caveReverb path
    /// leaves the field untouched.
    /// </summary>
    public void InitCaveReverbSnapshot ()
    {
        if (!string.IsNullOrEmpty(snapshotEvents.caveReverb))
        {
            caveReverbSnapshotInstance = FMODUnity.RuntimeManager.CreateInstance(snapshotEvents.caveReverb);

            if (caveReverbSnapshotInstance.isValid())
            {
                caveReverbSnapshotInstance.start();

                SetCaveReverbSnapshotVolume(0f);
            }
        }
    }

    /// <summary>
    /// Fades the snapshot out and releases it; the fade coroutine calls this when it ends at
    /// exactly 0.
    /// </summary>
    public void StopCaveReverbSnapshot ()
    {
        caveReverbSnapshotInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        caveReverbSnapshotInstance.release();
    }

    /// <summary>
    /// Creates the snapshot on first use, then restarts the fade. Any running fade is stopped first
    /// so two coroutines never write the volume at once. The new fade starts from the current
    /// volume with speed 1, which takes about one second of unscaled time.
    /// </summary>
    public void ChangeCaveReverbValue (float newValue)
    {
        if (!caveReverbSnapshotInstance.isValid ())
        {
            InitCaveReverbSnapshot();
        }

        // Start lerping
        if (caveReverbSnapshotInstance.isValid())
        {
            if (caveReverbCoroutine != null)
            {
                StopCoroutine(caveReverbCoroutine);
                caveReverbCoroutine = null;
                lerpingCaveReverb = false;
            }

            caveReverbCoroutine = StartCoroutine(LerpCaveReverbSnapshotVolume(newValue, 1f));
        }
    }

    /// <summary>
    /// Moves the snapshot volume from its current value to val over about 1/speed seconds of
    /// unscaled time, so it keeps running when Time.timeScale is 0. Example: going from 0.2 to 1 at
    /// speed 1, t reaches 0.5 after about half a second and the volume is then 0.6. Each frame's
    /// step is capped at Time.maximumDeltaTime, so a long stall advances t only by that cap.
    /// </summary>
    IEnumerator LerpCaveReverbSnapshotVolume(float val, float speed = 1f)
    {
        lerpingCaveReverb = true;

        float finalVolume = val;
        // Reading the live volume means a fade interrupted halfway resumes from wherever it was
        // left.
        caveReverbSnapshotInstance.getVolume(out float initialVolume, out _);
        float currentVolume;

        // A zero or negative speed would never advance t, and the loop would run forever, so it
        // falls back to 1.
        if (speed <= 0f)
        {
            speed = 1f;
        }

        float t = 0f;
        while (t < 1f)
        {
            currentVolume = Mathf.Lerp(initialVolume, finalVolume, t);

            SetCaveReverbSnapshotVolume (currentVolume);

            t += speed * (Time.unscaledDeltaTime > Time.maximumDeltaTime ? Time.maximumDeltaTime : Time.unscaledDeltaTime);

            yield return null;
        }
        // The loop exits once t reaches 1, before any Lerp has produced val itself, so the target
        // is written explicitly.
        currentVolume = finalVolume;
        SetCaveReverbSnapshotVolume(currentVolume);

        // Only an exact zero stops the snapshot; a fade to 0.0001 leaves it running at that
        // volume.
        if (finalVolume.Equals(0f))
        {
            StopCaveReverbSnapshot();
        }

        lerpingCaveReverb = false;
    }

    /// <summary>
    /// Clamps to the range 0 to 1 before setVolume, so callers may pass unchecked values; for
    /// example 1.4 is written as 1 and -0.5 as 0.
    /// </summary>
    private void SetCaveReverbSnapshotVolume(float vol)
    {
        if (vol < 0f)
        {
            vol = 0f;
        }

        if (vol > 1f)
        {
            vol = 1f;
        }

        caveReverbSnapshotInstance.setVolume(vol);
    }
    #endregion Snapshots

    #region LoadingUnloadingFMODBanksAndSamples
    /// <summary>
    /// Loads the shared banks, all three dialog banks and then the target level's bank, each with
    /// sample data and each followed by a wait, so this call blocks until every bank is ready. A
    /// level value with no case gets only the shared and dialog banks.
    /// </summary>
    public void LoadFMODBanksAndSamples (int previousLevel, int level)
    {
        LoadFMODBank(masterBankPath);
        LoadFMODBank(menuBankPath);
        LoadFMODBank(globalBankPath);
        LoadFMODBank(environmentGlobalBankPath);
        LoadFMODBank(characterBankPath);

        LoadFMODBank(voiceEnBankPath);
        LoadFMODBank(voiceEsBankPath);
        LoadFMODBank(voiceCatBankPath);

        string levelMusicBankToLoad = null;
        string lastLevelMusicBankToLoad = null;

        switch (level)
        {
            case (int)LevelID.TheEndlessTree:
                levelMusicBankToLoad = level00BankPath;
                break;
            case (int)LevelID.Birth:
                levelMusicBankToLoad = level01BankPath;
                break;
            case (int)LevelID.ShapesOfAMemory:
                levelMusicBankToLoad = level02BankPath;
                break;
            case (int)LevelID.DesertOfTheMind:
                levelMusicBankToLoad = level03BankPath;
                break;
            case (int)LevelID.StructuredThoughts:
                levelMusicBankToLoad = level04BankPath;
                break;
            // Ending shares the Longing of the Stones bank, so that bank must be loaded for either
            // level; the Yellow Room hands on the one it kept, which is not loaded a second time.
            case (int)LevelID.TheLongingOfTheStones:
            case (int)LevelID.Ending:
                if (!FMODUnity.RuntimeManager.HasBankLoaded(level05BankPath))
                {
                    levelMusicBankToLoad = level05BankPath;
                }
                break;
            // Entering the Yellow Room with a negative previousLevel also loads the Longing of the
            // Stones bank, ahead of the Yellow Room bank; with any other previousLevel only the
            // Yellow Room bank loads here. Example: previousLevel -1 loads Level_05 and then
            // Level_X_The_Yellow_Room.
            case (int)LevelID.TheYellowRoom:
                levelMusicBankToLoad = levelXYellowRoomBankPath;
                if (previousLevel < 0)
                {
                    lastLevelMusicBankToLoad = level05BankPath;
                }
                break;
            case (int)LevelID.Credits:
                levelMusicBankToLoad = levelXCreditsBankPath;
                break;
        }

        if (!string.IsNullOrEmpty(lastLevelMusicBankToLoad))
        {
            LoadFMODBank(lastLevelMusicBankToLoad);
        }

        if (!string.IsNullOrEmpty(levelMusicBankToLoad))
        {
            LoadFMODBank(levelMusicBankToLoad);
        }
    }

    /// <summary>
    /// A failed load is logged through Debug.LogException and does not stop the caller's remaining
    /// loads. WaitForAllLoads then blocks until the pending loads, sample data included, are
    /// complete.
    /// </summary>
    private void LoadFMODBank (string bankPath)
    {
        try
        {
            FMODUnity.RuntimeManager.LoadBank(bankPath, true);
        }
        catch (FMODUnity.BankLoadException e)
        {
            UnityEngine.Debug.LogException(e);
        }

        FMODUnity.RuntimeManager.WaitForAllLoads();
    }

    /// <summary>
    /// Unloads at most the current level's bank; shared and dialog banks stay loaded. Example:
    /// currentLevel TheLongingOfTheStones with nextLevel TheYellowRoom unloads nothing, while any
    /// other nextLevel unloads Level_05. Leaving Ending always unloads Level_05, and leaving the
    /// Yellow Room unloads only the Yellow Room bank.
    /// </summary>
    public void UnloadFMODBankAndSampleData (int currentLevel, int nextLevel)
    {
        string levelMusicBankToLoad = null;

        switch (currentLevel)
        {
            case (int)LevelID.TheEndlessTree:
                levelMusicBankToLoad = level00BankPath;
                break;
            case (int)LevelID.Birth:
                levelMusicBankToLoad = level01BankPath;
                break;
            case (int)LevelID.ShapesOfAMemory:
                levelMusicBankToLoad = level02BankPath;
                break;
            case (int)LevelID.DesertOfTheMind:
                levelMusicBankToLoad = level03BankPath;
                break;
            case (int)LevelID.StructuredThoughts:
                levelMusicBankToLoad = level04BankPath;
                break;
            case (int)LevelID.TheLongingOfTheStones:
                if (!nextLevel.Equals ((int)LevelID.TheYellowRoom))
                {                 
                    levelMusicBankToLoad = level05BankPath;
                }
                break;
            case (int)LevelID.Ending:
                levelMusicBankToLoad = level05BankPath;
                break;
            case (int)LevelID.TheYellowRoom:
                levelMusicBankToLoad = levelXYellowRoomBankPath;
                break;
            case (int)LevelID.Credits:
                levelMusicBankToLoad = levelXCreditsBankPath;
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(levelMusicBankToLoad))
        {
            FMODUnity.RuntimeManager.UnloadBank(levelMusicBankToLoad);
        }
    }
    #endregion LoadingUnloadingFMODBanksAndSamples

    #region FMODEvents

    public enum TypeOfEvent
    {
        None,
        Music,
        SFX,
        Voice
    }

    /// <summary>
    /// Levels that own a bank, by scene build index (the values of LevelsManager.SceneNames).
    /// </summary>
    public enum LevelID
    {
        /// <summary>
        /// Declaration order has no effect because each value comes from SceneNames. If two scene
        /// values were equal, the switches over these cases would fail to compile with duplicate
        /// case labels.
        /// </summary>
        Birth = (int)LevelsManager.SceneNames.Level01Birth,
        TheEndlessTree = (int)LevelsManager.SceneNames.Level00TheEndlessTree,
        ShapesOfAMemory = (int)LevelsManager.SceneNames.Level02ShapesOfAMemory,
        DesertOfTheMind = (int)LevelsManager.SceneNames.Level03DesertOfTheMind,
        StructuredThoughts = (int)LevelsManager.SceneNames.Level04StructuredThoughts,
        TheLongingOfTheStones = (int)LevelsManager.SceneNames.Level05TheLongingOfTheStones,
        TheYellowRoom = (int)LevelsManager.SceneNames.LevelXTheYellowRoom,
        Ending = (int)LevelsManager.SceneNames.LevelXEnding,
        Credits = (int)LevelsManager.SceneNames.LevelXCredits
    }

    /// <summary>
    /// Serializable so Unity shows the group in the inspector, where EventRef gives each string an
    /// FMOD event picker. A field left empty reaches the play methods as an empty path, which they
    /// skip.
    /// </summary>
    [Serializable]
    public struct MusicFMODEvents
    {
        [FMODUnity.EventRef]
        public string level00TheEndlessTree01;
        [FMODUnity.EventRef]
        public string level00TheEndlessTree02;
        [FMODUnity.EventRef]
        public string level00TheEndlessTree03;
        [FMODUnity.EventRef]
        public string level00TheEndlessTree04;
        [FMODUnity.EventRef]
        public string level01Birth;
        [FMODUnity.EventRef]
        public string level02ShapesOfAMemory;
        [FMODUnity.EventRef]
        public string level03DesertOfTheMind;
        [FMODUnity.EventRef]
        public string level04StructuredThoughts;
        [FMODUnity.EventRef]
        public string level05TheLongingOfTheStones;
        [FMODUnity.EventRef]
        public string levelXTheYellowRoom;
        [FMODUnity.EventRef]
        public string levelXEnding;
        [FMODUnity.EventRef]
        public string levelXCredits;
        [FMODUnity.EventRef]
        public string levelXMainMenu;
    }

    /// <summary>
    /// fallToVoid is the path InitializeFallToVoidInstance reads; the walk, run and landing groups
    /// each hold one field per surface.
    /// </summary>
    [Serializable]
    public struct PlayerFMODEvents
    {
        [FMODUnity.EventRef]
        public string jump;
        [FMODUnity.EventRef]
        public string respawn;
        [FMODUnity.EventRef]
        public string fallToVoid;
        [FMODUnity.EventRef]
        public string deathVoid;
        [FMODUnity.EventRef]
        public string deathPoison;

        [FMODUnity.EventRef]
        public string stepWalkGround;
        [FMODUnity.EventRef]
        public string stepWalkWater;
        [FMODUnity.EventRef]
        public string stepWalkWaterInside;
        [FMODUnity.EventRef]
        public string stepWalkStone;
        [FMODUnity.EventRef]
        public string stepWalkWood;
        [FMODUnity.EventRef]
        public string stepWalkDirt;
        [FMODUnity.EventRef]
        public string stepWalkTilesBig;
        [FMODUnity.EventRef]
        public string stepWalkTilesSmall;
        [FMODUnity.EventRef]
        public string stepWalkGlass;
        [FMODUnity.EventRef]
        public string stepWalkMud;
        [FMODUnity.EventRef]
        public string stepWalkGrass;
        [FMODUnity.EventRef]
        public string stepWalkPolishedStone;
        [FMODUnity.EventRef]
        public string stepWalkSwitch;
        [FMODUnity.EventRef]
        public string stepWalkCube;
        [FMODUnity.EventRef]
        public string stepWalkMetal;

        [FMODUnity.EventRef]
        public string stepRunGround;
        [FMODUnity.EventRef]
        public string stepRunWater;
        [FMODUnity.EventRef]
        public string stepRunWaterInside;
        [FMODUnity.EventRef]
        public string stepRunStone;
        [FMODUnity.EventRef]
        public string stepRunWood;
        [FMODUnity.EventRef]
        public string stepRunDirt;
        [FMODUnity.EventRef]
        public string stepRunTilesBig;
        [FMODUnity.EventRef]
        public string stepRunTilesSmall;
        [FMODUnity.EventRef]
        public string stepRunGlass;
        [FMODUnity.EventRef]
        public string stepRunMud;
        [FMODUnity.EventRef]
        public string stepRunGrass;
        [FMODUnity.EventRef]
        public string stepRunPolishedStone;
        [FMODUnity.EventRef]
        public string stepRunSwitch;
        [FMODUnity.EventRef]
        public string stepRunCube;
        [FMODUnity.EventRef]
        public string stepRunMetal;

        [FMODUnity.EventRef]
        public string landingGround;
        [FMODUnity.EventRef]
        public string landingWater;
        [FMODUnity.EventRef]
        public string landingStone;
        [FMODUnity.EventRef]
        public string landingWood;
        [FMODUnity.EventRef]
        public string landingDirt;
        [FMODUnity.EventRef]
        public string landingTilesBig;
        [FMODUnity.EventRef]
        public string landingTilesSmall;
        [FMODUnity.EventRef]
        public string landingGlass;
        [FMODUnity.EventRef]
        public string landingMud;
        [FMODUnity.EventRef]
        public string landingGrass;
        [FMODUnity.EventRef]
        public string landingPolishedStone;
        [FMODUnity.EventRef]
        public string landingSwitch;
        [FMODUnity.EventRef]
        public string landingCube;
        [FMODUnity.EventRef]       
        public string landingMetal;

        [FMODUnity.EventRef]
        public string insideBushBig;
        [FMODUnity.EventRef]
        public string insideBushSmall;
    }

    [Serializable]
    public struct ItemsAndSwitchesFMODEvents
    {
        [FMODUnity.EventRef]
        public string itemCollect;
        [FMODUnity.EventRef]
        public string switchOn;
        [FMODUnity.EventRef]
        public string switchOff;
        [FMODUnity.EventRef]
        public string switchSystemOk;
        [FMODUnity.EventRef]
        public string switchSystemOff;
    }

    [Serializable]
    public struct MenuFMODEvents
    {
        [FMODUnity.EventRef]
        public string OK;
        [FMODUnity.EventRef]
        public string cancel;
        [FMODUnity.EventRef]
        public string moveUp;
        [FMODUnity.EventRef]
        public string moveDown;
        [FMODUnity.EventRef]
        public string categoryMoveLeft;
        [FMODUnity.EventRef]
        public string categoryMoveRight;
        [FMODUnity.EventRef]
        public string optionMoveUp;
        [FMODUnity.EventRef]
        public string optionMoveDown;
        [FMODUnity.EventRef]
        public string optionChangeRight;
        [FMODUnity.EventRef]
        public string optionChangeLeft;
        [FMODUnity.EventRef]
        public string pause;
        [FMODUnity.EventRef]
        public string continueFromPause;
    }

    /// <summary>
    /// Paths for the General SFXEvent members; GeneralEnterLevel has no field here, matching its
    /// missing lookup case.
    /// </summary>
    [Serializable]
    public struct GeneralFMODEvents
    {
        [FMODUnity.EventRef]
        public string portal;
        [FMODUnity.EventRef]
        public string enterPortal;
        [FMODUnity.EventRef]
        public string bridge;
        [FMODUnity.EventRef]
        public string stoneMovement;
        [FMODUnity.EventRef]
        public string platformMovement;
        [FMODUnity.EventRef]
        public string sea;
        [FMODUnity.EventRef]
        public string wind;
        [FMODUnity.EventRef]
        public string wind3d;
        [FMODUnity.EventRef]
        public string bushWind;
        [FMODUnity.EventRef]
        public string leaf;
        [FMODUnity.EventRef]
        public string waterfall;
        [FMODUnity.EventRef]
        public string movingCube;
    }

    /// <summary>
    /// The field order differs from the Birth enum order, which does not matter because the lookup
    /// matches by name.
    /// </summary>
    [Serializable]
    public struct BirthFMODEvents {
        [FMODUnity.EventRef]
        public string bridge;
        [FMODUnity.EventRef]
        public string playerInspire;
        [FMODUnity.EventRef]
        public string playerExhale;
        [FMODUnity.EventRef]
        public string playerHeartbeat;
        [FMODUnity.EventRef]
        public string waterLanding;
        [FMODUnity.EventRef]
        public string lake;
        [FMODUnity.EventRef]
        public string entrance;
    }

    [Serializable]
    public struct TheEndlessTreeFMODEvents {
        [FMODUnity.EventRef]
        public string environment;
        [FMODUnity.EventRef]
        public string branchDisappearing;
        [FMODUnity.EventRef]
        public string characterAppearing;
        [FMODUnity.EventRef]
        public string mushroom;
    }

    [Serializable]
    public struct ShapesOfAMemoryFMODEvents {
        [FMODUnity.EventRef]
        public string birds;
    }

    [Serializable]
    public struct DesertOfTheMindFMODEvents {
        [FMODUnity.EventRef]
        public string acidLava;
        [FMODUnity.EventRef]
        public string acidBridge;
    }

    [Serializable]
    public struct StructuredThoughtsFMODEvents {
        [FMODUnity.EventRef]
        public string birds;
        [FMODUnity.EventRef]
        public string bamboo;
        [FMODUnity.EventRef]
        public string lifter;
        [FMODUnity.EventRef]
        public string block1;
        [FMODUnity.EventRef]
        public string block2;
        [FMODUnity.EventRef]
        public string block3;
    }

    [Serializable]
    public struct TheLongingOfTheStonesFMODEvents {
        [FMODUnity.EventRef]
        public string voices;
        [FMODUnity.EventRef]
        public string grillWind;
        [FMODUnity.EventRef]
        public string bridgeLeft;
        [FMODUnity.EventRef]
        public string bridgeRight;
        [FMODUnity.EventRef]
        public string fallingBridge;
        [FMODUnity.EventRef]
        public string fallingBridgeOut;
    }

    [Serializable]
    public struct TheYellowRoomFMODEvents {
        [FMODUnity.EventRef]
        public string thunder;
        [FMODUnity.EventRef]
        public string door;
        [FMODUnity.EventRef]
        public string step;
    }

    /// <summary>
    /// If caveReverb is empty, InitCaveReverbSnapshot does nothing, and ChangeCaveReverbValue then
    /// starts no fade because the instance stays invalid.
    /// </summary>
    [Serializable]
    public struct SnapshotEvents {
        [FMODUnity.EventRef]
        public string caveReverb;
        [FMODUnity.EventRef]
        public string reverbControl;
    }

    /// <summary>
    /// None is 0, the default for an unset enum field, and looks up as an empty path.
    /// </summary>
    public enum MusicEvent
    {
        None,
        Level00TheEndlessTree01,
        Level00TheEndlessTree02,
        Level00TheEndlessTree03,
        Level00TheEndlessTree04,
        Level01Birth,
        Level02ShapesOfAMemory,
        Level03DesertOfTheMind,
        Level04StructuredThoughts,
        Level05TheLongingOfTheStones,
        LevelXTheYellowRoom,
        LevelXEnding,
        LevelXCredits,
        LevelXMainMenu
    }

    /// <summary>
    /// Values are grouped in hundreds per level, for example Birth 101 to 107, The Endless Tree 201
    /// and 203 to 205, and General 1001 to 1012 plus 1015. The lookup switches by member, so the
    /// gaps and the explicit 1015 change no mapping.
    /// </summary>
    public enum SFXEvent
    {
        None,

        // Birth (1XX)
        BirthBridge = 101,
        BirthPlayerInspire,
        BirthPlayerExhale,
        BirthPlayerHeartbeat,
        BirthPlayerWaterLanding,
        BirthEntrance,
        BirthLake,

        // The Endless Tree (2XX)
        TheEndlessTreeEnvironment = 201,
        TheEndlessTreeBranchDisappearing = 203,
        TheEndlessTreeMushroom,
        TheEndlessTreeCharacterAppearing,

        // Shapes of a Memory (3XX)
        ShapesOfAMemoryBirds = 302,

        // Desert of the Mind (4XX)
        DesertOfTheMindAcidLava = 404,
        DesertOfTheMindAcidBridge,

        // Structured Thoughts (5XX)
        StructuredThoughtsBirds = 501,
        StructuredThoughtsLifter,
        StructuredThoughtsBlock1,
        StructuredThoughtsBlock2,
        StructuredThoughtsBlock3,
        StructuredThoughtsBamboo,

        // The Longing of the Stones (6XX)
        TheLongingOfTheStonesVoices = 600,
        TheLongingOfTheStonesGrillWind,
        TheLongingOfTheStonesBridgeLeft,
        TheLongingOfTheStonesBridgeRight,
        TheLongingOfTheStonesFallingBridge,
        TheLongingOfTheStonesFallingBridgeOut,

        // The Yellow Room (7XX)
        TheYellowRoomThunder = 701,
        TheYellowRoomDoor,
        TheYellowRoomStep,

        // General (10XX)
        GeneralBridge = 1001,
        GeneralStoneMovement,
        GeneralPortal,
        GeneralEnterPortal,
        GeneralEnterLevel,
        GeneralSea,
        GeneralWind,
        GeneralWaterfall,
        GeneralBushWind,
        GeneralLeaf,
        GeneralPlatformMovement,
        GeneralWind3D,
        GeneralMovingCube = 1015
    }

    /// <summary>
    /// The tens digit follows the story number and the units digit the line within it, so
    /// Story04DesertOfTheMind02 is 42; None stays 0.
    /// </summary>
    public enum VoiceEvent
    {
        None,

        // 01
        Story01Birth01 = 11,
        Story01Birth02,
        Story01Birth03,
        Story01Birth04,
        Story01Birth05,

        // 02 Letter
        Story02TheEndlessTree01 = 21,
        Story02TheEndlessTree02,
        Story02TheEndlessTree03,
        Story02TheEndlessTree04,

        // 03 The Globe
        Story03ShapesOfAMemory01 = 31,
        Story03ShapesOfAMemory02,
        Story03ShapesOfAMemory03,

        // 04 Desert Letter
        Story04DesertOfTheMind01 = 41,
        Story04DesertOfTheMind02,
        Story04DesertOfTheMind03,

        // 05 Bamboo wall
        Story05StructuredThoughts01 = 51,
        Story05StructuredThoughts02,
        Story05StructuredThoughts03,
        Story05StructuredThoughts04,

        // 06 Last letter from home
        Story06TheLongindOfTheStones01 = 61,
        Story06TheLongindOfTheStones02,
        Story06TheLongindOfTheStones03,
        Story06TheLongindOfTheStones04,

        // 07 Ending
        Story07Ending01 = 71,
    }
    #endregion FMODEvents

    #region Structure
    [Serializable]
    public struct VoiceFMODEvents {
        [FMODUnity.EventRef]
        public string story01Birth01;
        [FMODUnity.EventRef]
        public string story01Birth02;
        [FMODUnity.EventRef]
        public string story01Birth03;
        [FMODUnity.EventRef]
        public string story01Birth04;
        [FMODUnity.EventRef]
        public string story01Birth05;

        [FMODUnity.EventRef]
        public string story02TheEndlessTree01;
        [FMODUnity.EventRef]
        public string story02TheEndlessTree02;
        [FMODUnity.EventRef]
        public string story02TheEndlessTree03;
        [FMODUnity.EventRef]
        public string story02TheEndlessTree04;

        [FMODUnity.EventRef]
        public string story03ShapesOfAMemory01;
        [FMODUnity.EventRef]
        public string story03ShapesOfAMemory02;
        [FMODUnity.EventRef]
        public string story03ShapesOfAMemory03;

        [FMODUnity.EventRef]
        public string story04DesertOfTheMind01;
        [FMODUnity.EventRef]
        public string story04DesertOfTheMind02;
        [FMODUnity.EventRef]
        public string story04DesertOfTheMind03;

        [FMODUnity.EventRef]
        public string story05StructuredThoughts01;
        [FMODUnity.EventRef]
        public string story05StructuredThoughts02;
        [FMODUnity.EventRef]
        public string story05StructuredThoughts03;
        [FMODUnity.EventRef]
        public string story05StructuredThoughts04;

        [FMODUnity.EventRef]
        public string story06TheLongindOfTheStones01;
        [FMODUnity.EventRef]
        public string story06TheLongindOfTheStones02;
        [FMODUnity.EventRef]
        public string story06TheLongindOfTheStones03;
        [FMODUnity.EventRef]
        public string story06TheLongindOfTheStones04;

        [FMODUnity.EventRef]
        public string story07Ending01;
    }
    #endregion Structure
}
