/*
 * Keeps every player option as a string in one shared static dictionary and turns those strings
 * into live settings on the audio, camera, rumble, controls, quality and screen managers. The
 * platform layer saves and loads the dictionary. Each Apply method updates its field, pushes the
 * value to the owning manager, writes the dictionary entry and calls ThrowOptionsChangedEvent,
 * which notifies listeners and may save. Awake builds default entries when the dictionary is
 * missing. Start, unless OptionsFilePreferred is set, turns saving on and applies every entry.
 * Loaded bytes come back through ReadFromBuffer, which parses them into the dictionary and
 * re-applies everything through SetOptions.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System;
using System.IO;
using System.Text;

/// <summary>
/// The public fields mirror the values currently applied. WriteToBuffer serializes the dictionary
/// itself, not these fields.
/// </summary>
public class OptionsManager : MonoBehaviour
{
    /// <summary>
    /// Set from the dictionary by the language Apply methods. NextLanguageText and
    /// NextLanguageVoice change these fields without touching the dictionary.
    /// </summary>
    [Header("LANGUAGE")]
    public LocalizationManager.TextLanguage savedLanguageText;
    public LocalizationManager.VoiceLanguage savedLanguageVoice;
    public bool subtitlesAreOn;

    /// <summary>
    /// Name of the options file. DeleteOptionsFileForBuild joins it with the persistent data path,
    /// and GetFileName returns it.
    /// </summary>
    private static string fileName = "GameOptions.txt";

    /// <summary>
    /// Written under OPTION_VERSION_KEY by CheckOptionsVersion once a file without that key has
    /// been migrated.
    /// </summary>
    private const byte OPTIONS_VERSION = 1;    

    public const byte DEFAULT_TEXT_LANG = 0;
    private const byte DEFAULT_VOICE_LANG = 0;

    private const bool DEFAULT_SUBTITLES = true;
    /// <summary>
    /// Default subtitle size index 5 points at the middle entry of the eleven in SUBS_ANCHORS.
    /// </summary>
    private const byte DEFAULT_SUBS_SIZE = 5;

    private const bool DEFAULT_FULLSCREEN = true;
    /// <summary>
    /// The defaults are framerate index 0 with VSync index 1. ApplyMaxFramerate and ApplyVSync
    /// switch one off when the other is set above 0.
    /// </summary>
    private const byte DEFAULT_MAX_FRAMERATE_INDEX = 0;
    private const byte DEFAULT_VSYNC_INDEX = 1;
    private const byte DEFAULT_CONTROL_SCHEME = 0;

    private const float DEFAULT_MASTER_VOLUME = 0.8f;
    private const float DEFAULT_MUSIC_VOLUME = 0.8f;
    private const float DEFAULT_EFFECTS_VOLUME = 0.8f;
    private const float DEFAULT_VOICE_VOLUME = 0.8f;

    private const byte DEFAULT_PLAYER_MOVEMENT_MODE = 0;
    private const bool DEFAULT_CAMERA_INVERT_HORIZONTAL = false;
    private const bool DEFAULT_CAMERA_INVERT_VERTICAL = false;
    private const float DEFAULT_CAMERA_SPEED = 1f;
    private const float DEFAULT_RUMBLE_INTENSITY = 1f;

    public const byte CUSTOM_SCHEME_INDEX = 1;

    /// <summary>
    /// Dictionary keys. Every stored value is a string: ints and bytes through ToString, bools as
    /// bool.ToString and floats through float.ToString, each read back with the matching Parse
    /// call.
    /// </summary>
    private const string OPTION_VERSION_KEY = "options_version";
    private const string RESOLUTION_INDEX_KEY = "saved_Resolution_Index";
    private const string FULLSCREEN_KEY = "fullscreen";
    private const string MAX_FRAMERATE_KEY = "maxFramerate";
    private const string VERTICAL_SYNC_KEY = "VSync";
    private const string PLATFORM_INTERFACE_KEY = "platform_interface";
    private const string CONTROL_SCHEME_KEY = "control_scheme";
    private const string CONTROL_SCHEME_SINGLE_JOYCON_KEY = "control_scheme_singleJoycon";
    private const string LANGUAGE_TEXT_KEY = "text_language";
    private const string LANGUAGE_VOICE_KEY = "voice_language";
    private const string SUBTITLES_ARE_ON_KEY = "show_subtitles";
    private const string SUBTITLES_SIZE_KEY = "subtitles_size";
    private const string PLAYER_MOVEMENT_DEFAULT_MODE_KEY = "player_movement_default_mode";
    private const string INVERT_CAMERA_X_KEY = "camera_invert_horizontal";
    private const string INVERT_CAMERA_Y_KEY = "camera_invert_vertical";
    private const string CAMERA_SPEED_KEY = "camera_speed";
    private const string RUMBLE_INTENSITY_KEY = "rumble_intensity";
    private const string MASTER_VOLUME_KEY = "master_volume";
    private const string MUSIC_VOLUME_KEY = "music_volume";
    private const string SFX_VOLUME_KEY = "sfx_volume";
    private const string VOICE_VOLUME_KEY = "voice_volume";

    private int[] resolutionSteps;

    /// <summary>
    /// Index into SUBS_ANCHORS, stored as a float. ApplySubtitlesSize compares it with
    /// Mathf.Approximately and receives it as a boxed float.
    /// </summary>
    private float subtitleSizeIndex;

    /// <summary>
    /// savedResolutionIndex is not used directly as a Screen.resolutions index. SetResolution and
    /// ChangeFullscreen first map it through resolutionOption.GetRawIndexResolution.
    /// </summary>
    [Header("VIDEO")]
    public int savedResolutionIndex;
    public ResolutionOption resolutionOption;

    public bool fullscreen = true;

    /// <summary>
    /// Raw Screen.resolutions indexes, one per distinct width and height, filled by
    /// GenerateAcceptedResolutions.
    /// </summary>
    private List<int> offeredResolutionsIndexes;

    /// <summary>
    /// Subtitle heights as fractions of the window height, indexed by subtitle size 0 to 10.
    /// GetSubtitleSize multiplies the chosen entry by WindowHeight. The default index 5 gives 0.04,
    /// so 43 pixels on a 1080-pixel-high window (43.2 rounded).
    /// </summary>
    public readonly float[] SUBS_ANCHORS = new float[11] { 0.03f, 0.032f, 0.034f, 0.036f, 0.038f, 0.04f, 0.042f, 0.045f, 0.048f, 0.051f, 0.054f };

    [Header("GAME")]
    public int myPlayerMovementMode;
    public bool invertX;
    public bool invertY;
    public PlatformButtonsManager.PlatformType platformInterface;

    /// <summary>
    /// The 1 set on these volume fields is replaced by the 0.8 dictionary default once
    /// ApplyAudioOptions runs on a fresh dictionary.
    /// </summary>
    [Header("AUDIO")]
    [Range(0f, 1f)]
    public float savedMasterVolume = 1f;
    [Range(0f, 1f)]
    public float savedMusicVolume = 1f;
    [Range(0f, 1f)]
    public float savedSFXVolume = 1f;
    [Range(0f, 1f)]
    public float savedVoiceVolume = 1f;
    /// <summary>
    /// The range only bounds the inspector slider. ApplyCameraSpeed stores any float it is given.
    /// </summary>
    [Range(0.5f, 1.5f)]
    public float cameraSpeed = 1f;
    public float masterRumble = 1f;
    /// <summary>
    /// Rumble that SetAndSaveRumbleAndTest plays right after storing a new intensity.
    /// </summary>
    public RumbleManager.RumbleTypes myRumbleTypeForTest = RumbleManager.RumbleTypes.TestRumble;

    /// <summary>
    /// When set, Start skips its apply-and-save pass. GetTextOptionDictionaryValue then loads the
    /// file on the first read while FileWasLoaded is still false.
    /// </summary>
    [Header("/// DEBUG ///")]
    public bool OptionsFilePreferred;

    /// <summary>
    /// Static, so every OptionsManager instance reads and writes the same dictionary until
    /// InitializeOptionsDictionary replaces it.
    /// </summary>
    public static SerializableOptionData optionsDictionary;

    [Header("/// FONTS ///")]
    [SerializeField] private Font splashscreenFont;
    [SerializeField] private Font defaultFont;
    [SerializeField] private Font subsFont;
    [SerializeField] private Font russianFont;
    [SerializeField] private Font chineseFont;
    [SerializeField] private Font chineseSubsFont;
    [SerializeField] private Font japaneseFont;
    [SerializeField] private Font japaneseSubsFont;
    [SerializeField] private Font koreanFont;
    [SerializeField] private Font koreanSubsFont;

    /// <summary>
    /// This class only reads the flag, in GetTextOptionDictionaryValue and ApplyOptionsDictionary.
    /// </summary>
    private bool fileWasLoaded = false;
    public bool FileWasLoaded
    {
        get
        {
            return fileWasLoaded;
        }
        set
        {
            fileWasLoaded = value;
        }
    }

    /// <summary>
    /// True from Awake until the end of Start.
    /// </summary>
    public bool starting = true;

    /// <summary>
    /// deleteOptionFile works as a one-shot inspector button: OnValidate deletes the options file
    /// and clears the toggle.
    /// </summary>
    [Header("CLEAN")]
    public bool deleteOptionFile = false;
    /// <summary>
    /// Holds the decoded text only while ReadFromBuffer parses it. It is emptied afterwards, and
    /// also when the buffer is null.
    /// </summary>
    public string read;

    [Header("Script links")]
    public bool retFirstLaunch = false;

    /// <summary>
    /// There are two scheme slots: one for IsSingleJoycon mode and one for every other mode.
    /// GetControlScheme picks between them on each call.
    /// </summary>
    private int controlSchemeSingleJoycon = DEFAULT_CONTROL_SCHEME;
    private int controlScheme = DEFAULT_CONTROL_SCHEME;

    private static int oldWidth;
    /// <summary>
    /// Set by SetRawResolution and consumed by ThrowOptionsChangedEvent, which fires
    /// ChangedResolutionOption once and then clears it.
    /// </summary>
    private bool resolutionChanged;
    /// <summary>
    /// Once Start sets this flag, ThrowOptionsChangedEvent and SetOptions save on every call,
    /// whatever their save argument says.
    /// </summary>
    private bool saveOptions;

    private bool firstLaunch;
    /// <summary>
    /// While true, ThrowOptionsChangedEvent still fires its events but skips saving. This class
    /// never changes the flag.
    /// </summary>
    public bool postLoad;

    /// <summary>
    /// Raised on every ThrowOptionsChangedEvent call, so a full SetOptions pass raises it once for
    /// each value it applies.
    /// </summary>
    public event System.Action ChangedValueOnOptions;
    public event System.Action ChangedShowSubtitlesOption;
    public event Action<float> ChangedSubtitlesSizeOption;
    /// <summary>
    /// Receives the width passed to ThrowOptionsChangedEvent, which SetRawResolution sets to the
    /// width it just applied.
    /// </summary>
    public event Action<int> ChangedResolutionOption;

    public event System.Action ChangedInterfaceSpritesOption;

    /// <summary>
    /// Runs in the editor whenever an inspector value changes. The event pass does not force a
    /// save, but it still saves once saveOptions is on.
    /// </summary>
    private void OnValidate()
    {
        if (deleteOptionFile)
        {
            DeleteOptionsFile();
            deleteOptionFile = false;
        }

        ThrowOptionsChangedEvent(false);
    }

    private void Awake()
    {
        starting = true;

        if (optionsDictionary == null)
        {
            // Skipped when the static dictionary already exists, so values held from an earlier
            // instance are not reset here.
            InitializeOptionsDictionary();
        }

        // setup platform stuff
        if (man.platformManager.platformGameDataEngine == null)
        {
            // Created on demand so PreparePaths below has an engine to call.
            man.platformManager.AssignPlatformEngine();
        }

        man.platformManager.platformGameDataEngine.PreparePaths();
        // finished setup platform stuff

        GenerateAcceptedResolutions();
    }

    // Start is called before the first frame update
    void Start()
    {
        // With OptionsFilePreferred set, nothing is applied here. Otherwise the values already in
        // the dictionary, normally the defaults built in Awake, are applied and saved.
        if (OptionsFilePreferred)
        {
        }
        else
        {
            // firstLaunch is set before SetOptions, so the first argument there is always true and
            // the resolution gets applied. ApplyOptionsDictionary later reads the same flag.
            firstLaunch = true;
            SetSaveProgress(!man.gameDataManager.doNotSave && !man.levelsManager.StartedLevelFromEditor);
            // Set before SetOptions so that this call, and every later options change, saves.
            saveOptions = true;
            // The save argument is false, but saveOptions was just set, so SetOptions still saves
            // at its end.
            SetOptions(firstLaunch || OptionsFilePreferred || man.platformButtonsManager.GetBuildPlatform().Equals(PlatformButtonsManager.PlatformType.KEYBOARD), false);
        }

        starting = false;
    }

    /// <summary>
    /// Deletes the file straight from Application.persistentDataPath without going through
    /// platformManager, and needs no instance.
    /// </summary>
    public static void DeleteOptionsFileForBuild()
    {
        string optionsPath = System.IO.Path.Combine(Application.persistentDataPath, fileName);

        if (System.IO.File.Exists(optionsPath))
        {
            System.IO.File.Delete(optionsPath);
            Debug.Log("<color=yellow>Options file deleted from: </color>" + Application.persistentDataPath);
        }
    }

    /// <summary>
    /// Goes through the platform layer, unlike DeleteOptionsFileForBuild. The in-memory dictionary
    /// is left as it is.
    /// </summary>
    public void DeleteOptionsFile()
    {
        man.platformManager.DeleteOptions();
    }

    /// <summary>
    /// Rebuilds every default, discarding current values, and re-applies them without touching the
    /// resolution. SetOptions saves only if saveOptions is on.
    /// </summary>
    public void ResetOptions()
    {
        InitializeOptionsDictionary(true);
        SetOptions();
    }

    public void SaveOptions()
    {
        man.platformManager.SaveOptions();
    }

    public void LoadOptionsData()
    {
        man.platformManager.LoadOptions();
    }

    /// <summary>
    /// Rebuilds only when the dictionary is null, empty or force is true, so a loaded dictionary is
    /// kept. Each group initializer writes its defaults. The controls and language ones also push
    /// values to other managers while building.
    /// </summary>
    public void InitializeOptionsDictionary(bool force = false)
    {
        if (optionsDictionary == null || optionsDictionary.serializableDictionary.Count == 0 || force)
        {
            optionsDictionary = new SerializableOptionData();

            InitializeVideoOptions();
            InitializeAudioOptions();
            InitializeGameOptions();
            InitializeDataOptions();
            InitializeControlsOptions();
            InitializeLanguageOptions();

            // Re-applies gameDataManager's current no-save state, which stays off while the level
            // was started from the editor.
            SetSaveProgress(!man.gameDataManager.doNotSave && !man.levelsManager.StartedLevelFromEditor);
            ThrowOptionsChangedEvent(false);

        }
    }

    /// <summary>
    /// Meant for a dictionary that was just loaded. A file that lacks OPTION_VERSION_KEY is
    /// converted, then stamped with OPTIONS_VERSION. A file that already has the key is left
    /// untouched, whatever number it holds.
    /// </summary>
    public void CheckOptionsVersion()
    {
        if (!optionsDictionary.serializableDictionary.ContainsKey(OPTION_VERSION_KEY))
        {
            // if it doesn't contain the option the option file come form version 0
            // version 0 didn't have the option_version key
            UpdateVersionFromNoKeyToVersion1();
            optionsDictionary.serializableDictionary.Add(OPTION_VERSION_KEY, OPTIONS_VERSION.ToString());
        }
    }

    private void UpdateVersionFromNoKeyToVersion1()
    {
        // An old VSync value of 1 or 2 becomes framerate index 0 with VSync 1. Otherwise the old
        // framerate value moves up by one with VSync 0; for example, a stored "2" becomes index 3.
        // That branch expects MAX_FRAMERATE_KEY to hold an integer string. SetMaxFramerate saves
        // its result.
        if (optionsDictionary.serializableDictionary.ContainsKey(VERTICAL_SYNC_KEY) &&
            (optionsDictionary.serializableDictionary[VERTICAL_SYNC_KEY] == "1" ||
             optionsDictionary.serializableDictionary[VERTICAL_SYNC_KEY] == "2"))
        {
            SetMaxFramerate(0);
            ApplyVSync(1, false);
        }
        else
        {
            SetMaxFramerate(1 + int.Parse(optionsDictionary.serializableDictionary[MAX_FRAMERATE_KEY]));
            ApplyVSync(0, false);
        }
    }
    /// <summary>
    /// Writes no dictionary entries; the save-progress choice lives in gameDataManager.doNotSave.
    /// </summary>
    private void InitializeDataOptions()
    {
    }
    private void InitializeVideoOptions()
    {
        // Defaults to the last index of Screen.resolutions. SetVideoOptions clamps a stored index
        // again when the list is shorter.
        optionsDictionary.serializableDictionary[RESOLUTION_INDEX_KEY] = (Screen.resolutions.Length - 1).ToString();
        optionsDictionary.serializableDictionary[FULLSCREEN_KEY] = DEFAULT_FULLSCREEN.ToString();
        optionsDictionary.serializableDictionary[MAX_FRAMERATE_KEY] = DEFAULT_MAX_FRAMERATE_INDEX.ToString();
        optionsDictionary.serializableDictionary[VERTICAL_SYNC_KEY] = DEFAULT_VSYNC_INDEX.ToString();

        // Lets at most one frame queue ahead. It is set here only and never stored in the
        // dictionary.
        QualitySettings.maxQueuedFrames = 1;
    }

    private void InitializeControlsOptions()
    {
        // Both branches end up storing the build platform's enum value as an integer string.
        if (man.platformButtonsManager.GetBuildPlatform().Equals(PlatformButtonsManager.PlatformType.KEYBOARD))
        {
            optionsDictionary.serializableDictionary[PLATFORM_INTERFACE_KEY] = ((int)PlatformButtonsManager.PlatformType.KEYBOARD).ToString();
        }
        else
        {
            optionsDictionary.serializableDictionary[PLATFORM_INTERFACE_KEY] = ((int)man.platformButtonsManager.GetBuildPlatform()).ToString();
        }

        optionsDictionary.serializableDictionary[CONTROL_SCHEME_KEY] = DEFAULT_CONTROL_SCHEME.ToString();
        optionsDictionary.serializableDictionary[CONTROL_SCHEME_SINGLE_JOYCON_KEY] = DEFAULT_CONTROL_SCHEME.ToString();
        man.controlsManager.LoadDefaults();
    }

    private void InitializeLanguageOptions()
    {
        // Text follows the system language. Voice follows it only for Spanish and Catalan; every
        // other language gets voice language 0.
        int sysLanguage = GetSystemLanguage();

        optionsDictionary.serializableDictionary[LANGUAGE_TEXT_KEY] = sysLanguage.ToString();

        if (sysLanguage == (int)LocalizationManager.TextLanguage.Spanish)
        {
            optionsDictionary.serializableDictionary[LANGUAGE_VOICE_KEY] = ((int)LocalizationManager.VoiceLanguage.Spanish).ToString();
        }
        else if (sysLanguage == (int)LocalizationManager.TextLanguage.Catalan)
        {
            optionsDictionary.serializableDictionary[LANGUAGE_VOICE_KEY] = ((int)LocalizationManager.VoiceLanguage.Catalan).ToString();
        }
        else
        {            
            optionsDictionary.serializableDictionary[LANGUAGE_VOICE_KEY] = DEFAULT_VOICE_LANG.ToString();
        }

        optionsDictionary.serializableDictionary[SUBTITLES_ARE_ON_KEY] = DEFAULT_SUBTITLES.ToString();
        optionsDictionary.serializableDictionary[SUBTITLES_SIZE_KEY] = DEFAULT_SUBS_SIZE.ToString();

        // Pushes text and voice into their fields right away. The subtitle values stay only in the
        // dictionary until ApplyLanguageOptions runs.
        ApplySavedLanguageText((int.Parse(optionsDictionary.serializableDictionary[LANGUAGE_TEXT_KEY])), false);
        ApplySavedLanguageVoice(((LocalizationManager.VoiceLanguage)int.Parse(optionsDictionary.serializableDictionary[LANGUAGE_VOICE_KEY])), false);
    }

    private void InitializeGameOptions()
    {
        optionsDictionary.serializableDictionary[PLAYER_MOVEMENT_DEFAULT_MODE_KEY] = DEFAULT_PLAYER_MOVEMENT_MODE.ToString();
        optionsDictionary.serializableDictionary[INVERT_CAMERA_X_KEY] = DEFAULT_CAMERA_INVERT_HORIZONTAL.ToString();
        optionsDictionary.serializableDictionary[INVERT_CAMERA_Y_KEY] = DEFAULT_CAMERA_INVERT_VERTICAL.ToString();
        optionsDictionary.serializableDictionary[CAMERA_SPEED_KEY] = DEFAULT_CAMERA_SPEED.ToString();
        optionsDictionary.serializableDictionary[RUMBLE_INTENSITY_KEY] = DEFAULT_RUMBLE_INTENSITY.ToString();
    }
    private void InitializeAudioOptions()
    {
        optionsDictionary.serializableDictionary[MASTER_VOLUME_KEY] = DEFAULT_MASTER_VOLUME.ToString();
        optionsDictionary.serializableDictionary[MUSIC_VOLUME_KEY] = DEFAULT_MUSIC_VOLUME.ToString();
        optionsDictionary.serializableDictionary[SFX_VOLUME_KEY] = DEFAULT_EFFECTS_VOLUME.ToString();
        optionsDictionary.serializableDictionary[VOICE_VOLUME_KEY] = DEFAULT_VOICE_VOLUME.ToString();
    }

    /// <summary>
    /// Unlike InitializeLanguageOptions, this ignores the system language and uses the fixed
    /// defaults, then applies all four language values, subtitles included.
    /// </summary>
    public void ResetLanguageOptions()
    {
        optionsDictionary.serializableDictionary[LANGUAGE_TEXT_KEY] = DEFAULT_TEXT_LANG.ToString();
        optionsDictionary.serializableDictionary[LANGUAGE_VOICE_KEY] = DEFAULT_VOICE_LANG.ToString();
        optionsDictionary.serializableDictionary[SUBTITLES_ARE_ON_KEY] = DEFAULT_SUBTITLES.ToString();
        optionsDictionary.serializableDictionary[SUBTITLES_SIZE_KEY] = DEFAULT_SUBS_SIZE.ToString();

        ApplyLanguageOptions(false);


        ThrowOptionsChangedEvent();
    }

    /// <summary>
    /// Maps the system language to a TextLanguage value as an int. Any language without a case,
    /// including traditional Chinese, falls back to DEFAULT_TEXT_LANG.
    /// </summary>
    private int GetSystemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                return (int)LocalizationManager.TextLanguage.Russian;
            case SystemLanguage.English:
                return (int)LocalizationManager.TextLanguage.English;
            case SystemLanguage.Japanese:
                return (int)LocalizationManager.TextLanguage.Japanese;
            case SystemLanguage.Korean:
                return (int)LocalizationManager.TextLanguage.Korean;
            case SystemLanguage.ChineseSimplified:
                return (int)LocalizationManager.TextLanguage.SimplifiedChinese;
            case SystemLanguage.Spanish:
                return (int)LocalizationManager.TextLanguage.Spanish;
            case SystemLanguage.French:
                return (int)LocalizationManager.TextLanguage.French;
            case SystemLanguage.German:
                return (int)LocalizationManager.TextLanguage.German;
            case SystemLanguage.Catalan:
                return (int)LocalizationManager.TextLanguage.Catalan;
            case SystemLanguage.Italian:
                return (int)LocalizationManager.TextLanguage.Italian;
            default:
                return DEFAULT_TEXT_LANG;
        }
    }
    /// <summary>
    /// Uses the same defaults as InitializeVideoOptions, but also applies the resolution, framerate
    /// and VSync. maxQueuedFrames is not touched.
    /// </summary>
    public void ResetVideoOptions()
    {
        optionsDictionary.serializableDictionary[RESOLUTION_INDEX_KEY] = (Screen.resolutions.Length - 1).ToString();
        optionsDictionary.serializableDictionary[FULLSCREEN_KEY] = DEFAULT_FULLSCREEN.ToString();
        optionsDictionary.serializableDictionary[MAX_FRAMERATE_KEY] = DEFAULT_MAX_FRAMERATE_INDEX.ToString();
        optionsDictionary.serializableDictionary[VERTICAL_SYNC_KEY] = DEFAULT_VSYNC_INDEX.ToString();

        SetVideoOptions();
        ApplyQualityOptions(false);

        ThrowOptionsChangedEvent();

    }

    /// <summary>
    /// Each group reset rewrites its defaults, re-applies the group with save false, then fires the
    /// change event, which saves by default.
    /// </summary>
    public void ResetAudioOptions()
    {
        InitializeAudioOptions();
        ApplyAudioOptions(false);
        ThrowOptionsChangedEvent();
    }

    public void ResetGameOptions()
    {
        InitializeGameOptions();
        ApplyGameOptions(false);
        ThrowOptionsChangedEvent();
    }

    public void ResetDataOptions()
    {
        InitializeDataOptions();
        ApplyDataOptions();
        ThrowOptionsChangedEvent();
    }

    /// <summary>
    /// InitializeControlsOptions also calls controlsManager.LoadDefaults before the scheme is
    /// re-applied.
    /// </summary>
    public void ResetControlsOptions()
    {
        InitializeControlsOptions();
        ApplyControlsOptions(false);
        ThrowOptionsChangedEvent();
    }

    /// <summary>
    /// Re-applies every group from the dictionary in a fixed order with save false, then saves once
    /// at the end if saving is on or requested. The resolution is touched only when setResolution
    /// is true, because that path calls Screen.SetResolution.
    /// </summary>
    private void SetOptions(bool setResolution = false, bool save = false)
    {
        if (setResolution)
        {
            SetVideoOptions();
        }
        ApplyQualityOptions(false);
        ApplyLanguageOptions(false);
        ApplyAudioOptions(false);
        ApplyControlsOptions(false);
        ApplyGameOptions(false);
        ApplyDataOptions();

        if (saveOptions || save)
        {
            SaveOptions();
        }
    }

    /// <summary>
    /// Does nothing without a stored resolution index. An index at or past
    /// Screen.resolutions.Length falls back to the last entry; for example, a stored 12 on a
    /// display with 8 modes uses 7.
    /// </summary>
    private void SetVideoOptions()
    {
        if (optionsDictionary.serializableDictionary.ContainsKey(RESOLUTION_INDEX_KEY))
        {
            if (int.Parse(optionsDictionary.serializableDictionary[RESOLUTION_INDEX_KEY]) < Screen.resolutions.Length)
            {
                SetResolution(
                int.Parse(optionsDictionary.serializableDictionary[RESOLUTION_INDEX_KEY]),
                bool.Parse(optionsDictionary.serializableDictionary[FULLSCREEN_KEY]));
            }
            else
            {
                SetResolution(Screen.resolutions.Length - 1,
                    bool.Parse(optionsDictionary.serializableDictionary[FULLSCREEN_KEY]));
            }
        }
    }

    /// <summary>
    /// Framerate goes first. With MAX "3" and VSync "1" stored, ApplyMaxFramerate switches VSync
    /// off and rewrites its entry to "0", so the VSync step then reads 0 and the cap of index 3
    /// stays.
    /// </summary>
    private void ApplyQualityOptions(bool save)
    {

        if (optionsDictionary.serializableDictionary.ContainsKey(MAX_FRAMERATE_KEY))
        {
            ApplyMaxFramerate(optionsDictionary.serializableDictionary[MAX_FRAMERATE_KEY], save);
        }
        if (optionsDictionary.serializableDictionary.ContainsKey(VERTICAL_SYNC_KEY))
        {
            ApplyVSync(optionsDictionary.serializableDictionary[VERTICAL_SYNC_KEY], save);
        }
    }

    /// <summary>
    /// Reads the slot for the current mode. The last ApplyScheme call repeats the scheme because
    /// ApplyControlScheme does nothing when the value is unchanged.
    /// </summary>
    private void ApplyControlsOptions(bool save)
    {
        ApplyPlatformInterface(int.Parse(optionsDictionary.serializableDictionary[PLATFORM_INTERFACE_KEY]), save);
        ApplyControlScheme((man.platformManager.IsSingleJoycon()) ? int.Parse(optionsDictionary.serializableDictionary[CONTROL_SCHEME_SINGLE_JOYCON_KEY]) : int.Parse(optionsDictionary.serializableDictionary[CONTROL_SCHEME_KEY]), save);
        man.controlsManager.ApplyScheme(GetControlScheme());
    }

    /// <summary>
    /// Each stored volume string must parse as a float. Each call also pushes its level into
    /// audioManager.
    /// </summary>
    private void ApplyAudioOptions(bool save)
    {
        ApplyMasterVolume(float.Parse(optionsDictionary.serializableDictionary[MASTER_VOLUME_KEY]), save);
        ApplyMusicVolume(float.Parse(optionsDictionary.serializableDictionary[MUSIC_VOLUME_KEY]), save);
        ApplySFXVolume(float.Parse(optionsDictionary.serializableDictionary[SFX_VOLUME_KEY]), save);
        ApplyVoiceVolume(float.Parse(optionsDictionary.serializableDictionary[VOICE_VOLUME_KEY]), save);
    }

    private void ApplyLanguageOptions(bool save)
    {
        ApplySavedLanguageText(int.Parse(optionsDictionary.serializableDictionary[LANGUAGE_TEXT_KEY]), save);
        ApplySavedLanguageVoice((LocalizationManager.VoiceLanguage)int.Parse(optionsDictionary.serializableDictionary[LANGUAGE_VOICE_KEY]), save);
        ApplyShowSubtitles(bool.Parse(optionsDictionary.serializableDictionary[SUBTITLES_ARE_ON_KEY]), save);
        ApplySubtitlesSize(float.Parse(optionsDictionary.serializableDictionary[SUBTITLES_SIZE_KEY]), save);
    }

    private void ApplyGameOptions(bool save)
    {
        ApplyPlayerMovementMode(int.Parse(optionsDictionary.serializableDictionary[PLAYER_MOVEMENT_DEFAULT_MODE_KEY]), save);
        ApplyInvertX(bool.Parse(optionsDictionary.serializableDictionary[INVERT_CAMERA_X_KEY]), save);
        ApplyInvertY(bool.Parse(optionsDictionary.serializableDictionary[INVERT_CAMERA_Y_KEY]), save);
        ApplyCameraSpeed(float.Parse(optionsDictionary.serializableDictionary[CAMERA_SPEED_KEY]), save);
        ApplyRumbleIntensity(float.Parse(optionsDictionary.serializableDictionary[RUMBLE_INTENSITY_KEY]), save);
    }

    /// <summary>
    /// Re-applies the current save state rather than a stored option. Once doNotSave is true, it
    /// stays true through this call.
    /// </summary>
    private void ApplyDataOptions()
    {
        SetSaveProgress(!man.gameDataManager.doNotSave && !man.levelsManager.StartedLevelFromEditor);
    }

    /// <summary>
    /// Sets gameDataManager.doNotSave to the opposite of saveProgress. When a "Scene Managers"
    /// object exists, it also hides the menu dialogue and, if the event system has a selection,
    /// reselects a menu element through OnSelectPointerClear.
    /// </summary>
    public void SetSaveProgress(bool saveProgress)
    {
        man.gameDataManager.doNotSave = !saveProgress;

        GameObject sceneManager;

        if (sceneManager = GameObject.Find("Scene Managers"))
        {
            man.menuManager.HideDialogue();

            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetType().Equals(typeof(LevelsManager)))
                {
                    man.menuManager.levelsPanelButton.linkedPanel.transform.parent.GetComponent<OnSelectPointerClear>().Select();
                }
                else if (man.menuManager.selectedGameObject.activeSelf && man.menuManager.selectedGameObject.activeInHierarchy)
                {
                    man.menuManager.selectedGameObject.GetComponent<OnSelectPointerClear>().Select();
                }
            }
        }
    }

    public bool GetSubtitlesAreOn()
    {
        return subtitlesAreOn;
    }

    public void DeleteSavedProgress()
    {
        man.gameDataManager.Delete();
    }

    /// <summary>
    /// Fires every subscribed event on each call, whatever changed. The subtitle-size and
    /// resolution events fire only when their flag is set. The size flag is cleared only if a size
    /// listener exists; the resolution flag is cleared either way. Saving follows saveOptions or
    /// save, unless postLoad is set.
    /// </summary>
    public void ThrowOptionsChangedEvent(bool save = true, int newScreenWidth = 0)
    {
        if (ChangedValueOnOptions != null)
        {
            ChangedValueOnOptions();
        }

        // Fires on every call, even when the subtitle toggle did not change.
        if (ChangedShowSubtitlesOption != null)
        {
            ChangedShowSubtitlesOption();
        }

        if (ChangedSubtitlesSizeOption != null)
        {
            if (subtitleSizeChanged)
            {
                ChangedSubtitlesSizeOption(GetSubtitleSize());
                subtitleSizeChanged = false;
            }
        }

        if (ChangedInterfaceSpritesOption != null)
        {
            ChangedInterfaceSpritesOption();
        }

        if (resolutionChanged)
        {
            if (ChangedResolutionOption != null)
            {
                // The resolution listener receives the new screen width.
                ChangedResolutionOption(newScreenWidth);
            }

            resolutionChanged = false;
        }        

        if (saveOptions || save)
        {
            if (!postLoad)
            {
                SaveOptions();
            }
        }
    }

    /// <summary>
    /// Steps the text language and wraps to English after the last enum value. Only the field
    /// changes; the dictionary entry is not updated here.
    /// </summary>
    public void NextLanguageText()
    {
        savedLanguageText++;
        if ((int)savedLanguageText >= (System.Enum.GetNames(typeof(LocalizationManager.TextLanguage)).Length))
        {
            savedLanguageText = LocalizationManager.TextLanguage.English;
        }

        ThrowOptionsChangedEvent();
    }

    /// <summary>
    /// Same wrap as NextLanguageText, back to English voice after the last value.
    /// </summary>
    public void NextLanguageVoice()
    {
        savedLanguageVoice++;
        if ((int)savedLanguageVoice >= (System.Enum.GetNames(typeof(LocalizationManager.VoiceLanguage)).Length))
        {
            savedLanguageVoice = LocalizationManager.VoiceLanguage.English;
        }

        ThrowOptionsChangedEvent();
    }

    public LocalizationManager.TextLanguage GetSavedLanguageText()
    {
        return savedLanguageText;
    }

    public LocalizationManager.VoiceLanguage GetSavedLanguageVoice()
    {
        return savedLanguageVoice;
    }

    /// <summary>
    /// Writes any key with a raw string value, then re-applies all options, touching the resolution
    /// only for the fullscreen or resolution-index key. The value must parse as the type that key's
    /// Apply call expects.
    /// </summary>
    public void ApplyTextLanguageOption(string option, string value)
    {
        optionsDictionary.serializableDictionary[option] = value;

        SetOptions(option.Equals(FULLSCREEN_KEY) || option.Equals(RESOLUTION_INDEX_KEY));
    }

    /// <summary>
    /// Returns the stored string for a key, or an empty string for an unknown key. It first loads
    /// the file when OptionsFilePreferred is set and nothing was loaded yet, and builds defaults if
    /// the dictionary is still empty.
    /// </summary>
    public string GetTextOptionDictionaryValue(string option)
    {
        if (!FileWasLoaded && OptionsFilePreferred)
        {
            LoadOptionsData();
        }

        if (optionsDictionary == null || optionsDictionary.serializableDictionary == null || optionsDictionary.serializableDictionary.Count == 0)
        {
            man.optionsManager.InitializeOptionsDictionary();
        }

        if (optionsDictionary.serializableDictionary.ContainsKey(option))
        {
            return optionsDictionary.serializableDictionary[option];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The SetAndSave wrappers pass save true. The Apply forms are called with false when options
    /// are re-applied from the dictionary.
    /// </summary>
    public void SetAndSaveSavedLanguageText(object lang)
    {
        ApplySavedLanguageText(lang, true);
    }

    /// <summary>
    /// lang must box an int or a TextLanguage; the dictionary stores its integer value.
    /// </summary>
    public void ApplySavedLanguageText(object lang, bool save)
    {
        savedLanguageText = (LocalizationManager.TextLanguage)lang;

        optionsDictionary.serializableDictionary[LANGUAGE_TEXT_KEY] = ((int)lang).ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void SetAndSaveSavedLanguageVoice(object lang)
    {
        ApplySavedLanguageVoice(lang, true);
    }
    public void ApplySavedLanguageVoice(object lang, bool save)
    {
        savedLanguageVoice = (LocalizationManager.VoiceLanguage)lang;
        optionsDictionary.serializableDictionary[LANGUAGE_VOICE_KEY] = ((int)lang).ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void SetAndSaveShowSubtitles(object areOn)
    {
        ApplyShowSubtitles(areOn, true);
    }

    /// <summary>
    /// areOn must box a bool. The dictionary keeps bool.ToString, which bool.Parse reads back in
    /// ApplyLanguageOptions.
    /// </summary>
    public void ApplyShowSubtitles(object areOn, bool save)
    {
        subtitlesAreOn = (bool)areOn;
        optionsDictionary.serializableDictionary[SUBTITLES_ARE_ON_KEY] = areOn.ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void SetAndSaveSubtitlesSize(object newIndex)
    {
        ApplySubtitlesSize(newIndex, true);
    }

    bool subtitleSizeChanged = false;

    /// <summary>
    /// newIndex must box a float. A value equal to the current index within Mathf.Approximately
    /// does nothing, so it fires no event and does not save. Otherwise the flag makes
    /// ThrowOptionsChangedEvent send the new pixel size.
    /// </summary>
    public void ApplySubtitlesSize(object newIndex, bool save)
    {
        if (!Mathf.Approximately((float)newIndex, subtitleSizeIndex))
        {
            subtitleSizeIndex = (float)newIndex;
            optionsDictionary.serializableDictionary[SUBTITLES_SIZE_KEY] = subtitleSizeIndex.ToString();
            subtitleSizeChanged = true;

            ThrowOptionsChangedEvent(save);
        }
    }

    public float GetSubtitlesSizeIndex()
    {
        return subtitleSizeIndex;
    }

    /// <summary>
    /// Clamps the index to 0 through SUBS_ANCHORS.Length - 1. With 11 steps, raising it from 10
    /// gives 11, which is set back to 10. The result is applied without saving.
    /// </summary>
    public void IncreaseSubtitleSize()
    {
        float newIndex = subtitleSizeIndex + 1;

        if (newIndex >= SUBS_ANCHORS.Length)
        {
            newIndex = byte.Parse((SUBS_ANCHORS.Length - 1).ToString());
        }
        else if (newIndex < 0)
        {
            newIndex = 0;
        }

        ApplySubtitlesSize(newIndex, false);
    }

    /// <summary>
    /// Mirrors IncreaseSubtitleSize. From 0 it computes -1, which is clamped back to 0, and the
    /// result is applied without saving.
    /// </summary>
    public void DecreaseSubtitleSize()
    {
        float newIndex = subtitleSizeIndex - 1;

        if (newIndex >= SUBS_ANCHORS.Length)
        {
            newIndex = byte.Parse((SUBS_ANCHORS.Length - 1).ToString());
        }
        else if (newIndex < 0)
        {
            newIndex = 0;
        }

        ApplySubtitlesSize(newIndex, false);
    }

    /// <summary>
    /// Same effect as ApplyMasterVolume with save true, written out in full instead of calling it.
    /// </summary>
    public void SetAndSaveMasterVolume(object newVolume)
    {
        savedMasterVolume = (float)newVolume;

        man.audioManager.ChangeMasterVolume(savedMasterVolume);

        optionsDictionary.serializableDictionary[MASTER_VOLUME_KEY] = newVolume.ToString();
        ThrowOptionsChangedEvent();
    }

    /// <summary>
    /// newVolume must box a float. audioManager receives it before the dictionary entry is written.
    /// </summary>
    public void ApplyMasterVolume(object newVolume, bool save)
    {
        savedMasterVolume = (float)newVolume;

        man.audioManager.ChangeMasterVolume(savedMasterVolume);

        optionsDictionary.serializableDictionary[MASTER_VOLUME_KEY] = newVolume.ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void SetAndSaveMusicVolume(object newVolume)
    {
        ApplyMusicVolume(newVolume, true);
    }

    public void ApplyMusicVolume(object newVolume, bool save)
    {
        savedMusicVolume = (float)newVolume;

        man.audioManager.ChangeMusicVolume(savedMusicVolume);

        optionsDictionary.serializableDictionary[MUSIC_VOLUME_KEY] = newVolume.ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void SetAndSaveSFXVolume(object newVolume)
    {
        ApplySFXVolume(newVolume, true);
    }

    public void SetAndSaveVoiceVolume(object newVolume)
    {
        ApplyVoiceVolume(newVolume, true);
    }

    public void ApplySFXVolume(object newVolume, bool save)
    {
        savedSFXVolume = (float)newVolume;

        man.audioManager.ChangeSFXVolume(savedSFXVolume);

        optionsDictionary.serializableDictionary[SFX_VOLUME_KEY] = newVolume.ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void ApplyVoiceVolume(object newVolume, bool save)
    {
        savedVoiceVolume = (float)newVolume;

        man.audioManager.ChangeVoiceVolume(savedVoiceVolume);

        optionsDictionary.serializableDictionary[VOICE_VOLUME_KEY] = newVolume.ToString();
        ThrowOptionsChangedEvent(save);
    }

    public float GetSavedMasterVolume()
    {
        return savedMasterVolume;
    }

    public float GetSavedMusicVolume()
    {
        return savedMusicVolume;
    }

    public float GetSavedSFXVolume()
    {
        return savedSFXVolume;
    }

    /// <summary>
    /// Steps by 0.1 and clamps to 0 through 1; for example, 0.95 becomes 1.05 and is set to 1.
    /// Every volume step saves at once.
    /// </summary>
    public void IncreaseMasterVolume()
    {
        float newVolume = savedMasterVolume + 0.1f;
        if (newVolume > 1f)
        {
            newVolume = 1;
        }
        else if (newVolume < 0)
        {
            newVolume = 0;
        }


        ApplyMasterVolume(newVolume, true);
    }

    /// <summary>
    /// Stepping down from 0.05 gives -0.05, which is clamped to 0.
    /// </summary>
    public void DecreaseMasterVolume()
    {
        float newVolume = savedMasterVolume - 0.1f;
        if (newVolume > 1f)
        {
            newVolume = 1;
        }
        else if (newVolume < 0)
        {
            newVolume = 0;
        }

        ApplyMasterVolume(newVolume, true);
    }

    public void IncreaseMusicVolume()
    {
        float newVolume = savedMusicVolume + 0.1f;
        if (newVolume > 1f)
        {
            newVolume = 1;
        }
        else if (newVolume < 0)
        {
            newVolume = 0;
        }


        ApplyMusicVolume(newVolume, true);
    }

    public void DecreaseMusicVolume()
    {
        float newVolume = savedMusicVolume - 0.1f;
        if (newVolume > 1f)
        {
            newVolume = 1;
        }
        else if (newVolume < 0)
        {
            newVolume = 0;
        }

        ApplyMusicVolume(newVolume, true);
    }

    public void IncreaseSFXVolume()
    {
        float newVolume = savedSFXVolume + 0.1f;
        if (newVolume > 1f)
        {
            newVolume = 1;
        }
        else if (newVolume < 0)
        {
            newVolume = 0;
        }

        ApplySFXVolume(newVolume, true);
    }

    public void DecreaseSFXVolume()
    {
        float newVolume = savedSFXVolume - 0.1f;
        if (newVolume > 1f)
        {
            newVolume = 1;
        }
        else if (newVolume < 0)
        {
            newVolume = 0;
        }

        ApplySFXVolume(newVolume, true);
    }

    /// <summary>
    /// Moves one entry up and stops at the last index instead of wrapping.
    /// </summary>
    public void NextResolution(bool fullscreen)
    {
        savedResolutionIndex++;
        if (savedResolutionIndex >= Screen.resolutions.Length)
        {
            savedResolutionIndex = Screen.resolutions.Length - 1;
        }

        SetResolution(savedResolutionIndex, fullscreen);
        optionsDictionary.serializableDictionary[RESOLUTION_INDEX_KEY] = savedResolutionIndex.ToString();
        ThrowOptionsChangedEvent();
    }

    /// <summary>
    /// Keeps the current fullscreen flag. SetFullscreenOnly does the reverse and keeps the current
    /// resolution index.
    /// </summary>
    public void SetResolutionOnly(object resIndex)
    {
        savedResolutionIndex = (int)resIndex;

        SetResolution(savedResolutionIndex, fullscreen);
    }

    public void SetFullscreenOnly(object isFullscreen)
    {
        SetResolution(savedResolutionIndex, (bool)isFullscreen);
    }

    /// <summary>
    /// Maps the stored index to a raw Screen.resolutions index. It stores and applies the change
    /// only when that raw index is below the list length; otherwise the call changes nothing.
    /// </summary>
    private void SetResolution(int newResolutionIndex, bool fullscreen)
    {
        int rawIndex = resolutionOption.GetRawIndexResolution(newResolutionIndex);
        
        if (Screen.resolutions.Length > 0 && rawIndex < Screen.resolutions.Length)
        {
            savedResolutionIndex = newResolutionIndex;
            optionsDictionary.serializableDictionary[RESOLUTION_INDEX_KEY] = newResolutionIndex.ToString();
            optionsDictionary.serializableDictionary[FULLSCREEN_KEY] = fullscreen.ToString();

            SetRawResolution(rawIndex, fullscreen);
        }
    }

    /// <summary>
    /// Sets this.fullscreen and applies width, height and refresh rate through
    /// Screen.SetResolution. It then raises the resolution event with the new width and saves. If
    /// reading the entry or applying it throws, the exception is caught and no event is raised from
    /// here.
    /// </summary>
    private void SetRawResolution(int newRawResolutionIndex, bool fullscreen)
    {
        if (newRawResolutionIndex < Screen.resolutions.Length)
        {
            this.fullscreen = fullscreen;

            int width = 0, height = 0, refreshRate = 0;

            try
            {
                width = Screen.resolutions[newRawResolutionIndex].width;
                height = Screen.resolutions[newRawResolutionIndex].height;
                refreshRate = Screen.resolutions[newRawResolutionIndex].refreshRate;

                Screen.SetResolution(width, height, fullscreen, refreshRate);
                resolutionChanged = true;
                ThrowOptionsChangedEvent(true, width);
            }
            catch (Exception)
            {
            }

        }
    }

    /// <summary>
    /// Builds one raw index per distinct width and height, keeping the entry with the highest
    /// refresh rate. For example, with 1280x720@60, 1920x1080@60 and 1920x1080@144 at indexes 0 to
    /// 2, the list becomes [0, 2]: index 2 replaces index 1 because 144 is higher. Order follows
    /// the first appearance of each size.
    /// </summary>
    private void GenerateAcceptedResolutions()
    {
        // generate resolution list
        offeredResolutionsIndexes = new List<int>();

        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            bool ignoreResolution = false;

            for (int j = 0; j < offeredResolutionsIndexes.Count; j++)
            {
                if (Screen.resolutions[i].width == Screen.resolutions[offeredResolutionsIndexes[j]].width &&
                    Screen.resolutions[i].height == Screen.resolutions[offeredResolutionsIndexes[j]].height)
                {
                    ignoreResolution = true;

                    if (Screen.resolutions[i].refreshRate > Screen.resolutions[offeredResolutionsIndexes[j]].refreshRate)
                    {
                        offeredResolutionsIndexes[j] = i;
                        j = 0;
                    }
                }
            }

            if (!ignoreResolution)
            {
                offeredResolutionsIndexes.Add(i);
            }
        }

    }

    /// <summary>
    /// Rebuilds the list on each call so it matches the current Screen.resolutions.
    /// </summary>
    public List<int> GetAcceptedResolutions()
    {
        GenerateAcceptedResolutions();
        return offeredResolutionsIndexes;
    }

    /// <summary>
    /// Toggles fullscreen at the current size, passing no refresh rate. It does not set
    /// resolutionChanged, so ChangedResolutionOption does not fire.
    /// </summary>
    public void ChangeFullscreen()
    {
        // Maps savedResolutionIndex to the raw Screen.resolutions index, as SetResolution does.
        Resolution actualResolution = Screen.resolutions[resolutionOption.GetRawIndexResolution(savedResolutionIndex)];

        int width = actualResolution.width;
        int height = actualResolution.height;
        fullscreen = !fullscreen;

        Screen.SetResolution(width, height, fullscreen);

        optionsDictionary.serializableDictionary[FULLSCREEN_KEY] = fullscreen.ToString();
        ThrowOptionsChangedEvent();
    }

    /// <summary>
    /// Reports the display's current resolution in fullscreen and the window size otherwise.
    /// GetSubtitleSize scales by the height version.
    /// </summary>
    public int WindowWidth()
    {
        if (Screen.fullScreen)
        {
            return Screen.currentResolution.width;
        }

        return Screen.width;
    }
    public int WindowHeight()
    {
        if (Screen.fullScreen)
        {
            return Screen.currentResolution.height;
        }

        return Screen.height;
    }

    public void SetAndSaveInvertX(object newValue)
    {
        ApplyInvertX(newValue, true);
    }

    /// <summary>
    /// newValue must box a bool. cameraManager gets it before the dictionary entry is written.
    /// </summary>
    public void ApplyInvertX(object newValue, bool save)
    {
        invertX = (bool)newValue;

        man.cameraManager.SetCameraUserInvertX(invertX);

        optionsDictionary.serializableDictionary[INVERT_CAMERA_X_KEY] = invertX.ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void SetAndSaveInvertY(object newValue)
    {
        ApplyInvertY(newValue, true);
    }

    public void ApplyInvertY(object newValue, bool save)
    {
        invertY = (bool)newValue;

        man.cameraManager.SetCameraUserInvertY(invertY);

        optionsDictionary.serializableDictionary[INVERT_CAMERA_Y_KEY] = invertY.ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void SetAndSaveCameraSpeed(object newSpeed)
    {
        ApplyCameraSpeed(newSpeed, true);
    }

    public void ApplyCameraSpeed(object newSpeed, bool save)
    {
        cameraSpeed = (float)newSpeed;

        man.cameraManager.SetCameraUserSpeed(cameraSpeed);

        optionsDictionary.serializableDictionary[CAMERA_SPEED_KEY] = cameraSpeed.ToString();
        ThrowOptionsChangedEvent(save);
    }

    /// <summary>
    /// Takes a float directly, unlike the other Apply methods, and also sets rumbleManager's master
    /// level.
    /// </summary>
    public void ApplyRumbleIntensity(float newIntensity, bool save)
    {
        masterRumble = newIntensity;

        man.rumbleManager.SetMasterRumble(newIntensity);

        optionsDictionary.serializableDictionary[RUMBLE_INTENSITY_KEY] = newIntensity.ToString();
        ThrowOptionsChangedEvent(save);
    }

    /// <summary>
    /// Stores and saves the intensity first, then plays myRumbleTypeForTest through rumbleManager.
    /// </summary>
    public void SetAndSaveRumbleAndTest(object newIntensity)
    {
        ApplyRumbleIntensity((float)newIntensity, true);

        man.rumbleManager.DoThisRumble(myRumbleTypeForTest, true, -1f);
    }

    public enum PlayerMovementMode
    {
        Walk,
        Run
    }
    /// <summary>
    /// Casts the stored int; ApplyPlayerMovementMode keeps it within the enum range.
    /// </summary>
    public PlayerMovementMode GetDefaultMovementMode()
    {
        return (PlayerMovementMode)myPlayerMovementMode;
    }

    public void SetAndSavePlayerMovementMode(object newPlayerMovementMode)
    {
        ApplyPlayerMovementMode(newPlayerMovementMode, true);
    }

    /// <summary>
    /// The argument must box an int. Values outside the PlayerMovementMode range become 0, which is
    /// Walk; for example, 2 with two members is reset to 0.
    /// </summary>
    public void ApplyPlayerMovementMode(object newPlayerMovementMode, bool save)
    {
        if ((int)newPlayerMovementMode >= System.Enum.GetNames(typeof(PlayerMovementMode)).Length ||
            (int)newPlayerMovementMode < 0)
        {
            newPlayerMovementMode = 0;
        }

        myPlayerMovementMode = (int)(PlayerMovementMode)newPlayerMovementMode;

        optionsDictionary.serializableDictionary[PLAYER_MOVEMENT_DEFAULT_MODE_KEY] = myPlayerMovementMode.ToString();
        ThrowOptionsChangedEvent(save);
    }

    public void SetSandSavePlatformInterface(object platformTypeIndex)
    {
        ApplyPlatformInterface(platformTypeIndex, true);
    }

    /// <summary>
    /// The index must box an int or a PlatformType. Besides the field and the dictionary,
    /// platformButtonsManager.platformUI is updated.
    /// </summary>
    public void ApplyPlatformInterface(object platformTypeIndex, bool save)
    {
        platformInterface = (PlatformButtonsManager.PlatformType)(int)platformTypeIndex;
        optionsDictionary.serializableDictionary[PLATFORM_INTERFACE_KEY] = ((int)platformTypeIndex).ToString();

        man.platformButtonsManager.platformUI = platformInterface;
        ThrowOptionsChangedEvent(save);
    }

    /// <summary>
    /// Steps from the given index rather than the field, and stops at the last member instead of
    /// wrapping.
    /// </summary>
    public void NextPlatformInterface(object platformTypeIndex)
    {
        platformInterface = (PlatformButtonsManager.PlatformType)((int)platformTypeIndex + 1);

        // this assumes the KEYBOARD is the last on the enum
        if ((int)platformInterface >= Enum.GetNames(typeof(PlatformButtonsManager.PlatformType)).Length)
        {
            platformInterface = PlatformButtonsManager.PlatformType.KEYBOARD;
        }
        else if((int)platformInterface < 0)
        {
            // this assumes SWITCH is the 0 element of the enum
            platformInterface = PlatformButtonsManager.PlatformType.SWITCH;
        }

        optionsDictionary.serializableDictionary[PLATFORM_INTERFACE_KEY] = ((int)platformInterface).ToString();

        man.platformButtonsManager.platformUI = platformInterface;
        ThrowOptionsChangedEvent();
    }

    /// <summary>
    /// Steps one down from the given index and stops at the first member instead of wrapping.
    /// </summary>
    public void PreviousPlatformInterface(object platformTypeIndex)
    {
        platformInterface = (PlatformButtonsManager.PlatformType)((int)platformTypeIndex - 1);

        // this assumes the KEYBOARD is the last on the enum
        if ((int)platformInterface > Enum.GetNames(typeof(PlatformButtonsManager.PlatformType)).Length)
        {
            platformInterface = PlatformButtonsManager.PlatformType.KEYBOARD;
        }
        else if ((int)platformInterface < 0)
        {
            // this assumes SWITCH is the 0 element of the enum
            platformInterface = PlatformButtonsManager.PlatformType.SWITCH;
        }

        optionsDictionary.serializableDictionary[PLATFORM_INTERFACE_KEY] = ((int)platformInterface).ToString();

        man.platformButtonsManager.platformUI = platformInterface;
        ThrowOptionsChangedEvent();
    }

    public void SetAndSaveControlScheme(object controlSchemeIndex)
    {
        ApplyControlScheme(controlSchemeIndex, true);
    }

    /// <summary>
    /// Does nothing when the index equals the scheme for the current mode, so no event or save
    /// follows. Otherwise only that mode's slot and key change before controlsManager applies the
    /// scheme.
    /// </summary>
    public void ApplyControlScheme(object controlSchemeIndex, bool save)
    {
        if (GetControlScheme() != (int)controlSchemeIndex)
        {
            if (man.platformManager.IsSingleJoycon())
            {
                controlSchemeSingleJoycon = (int)controlSchemeIndex;
                optionsDictionary.serializableDictionary[CONTROL_SCHEME_SINGLE_JOYCON_KEY] = controlSchemeSingleJoycon.ToString();
            }
            else
            {
                controlScheme = (int)controlSchemeIndex;
                optionsDictionary.serializableDictionary[CONTROL_SCHEME_KEY] = controlScheme.ToString();
            }

            man.controlsManager.ApplyScheme((int)controlSchemeIndex);

            ThrowOptionsChangedEvent(save);
        }
    }

    /// <summary>
    /// Reads the slot for the current mode on every call, so a mode switch changes the result
    /// without any write.
    /// </summary>
    public int GetControlScheme()
    {
        int res = controlScheme;

        if (man.platformManager.IsSingleJoycon())
        {
            res = controlSchemeSingleJoycon;
        }

        return res;
    }

    /// <summary>
    /// Serializes the dictionary's ToString text as UTF-8, building defaults first if there is no
    /// dictionary yet.
    /// </summary>
    public byte[] WriteToBuffer()
    {
        if (optionsDictionary == null)
        {
            InitializeOptionsDictionary();
        }

        if (optionsDictionary != null)
        {
            string options = optionsDictionary.ToString();
            byte[] sendThis = System.Text.Encoding.UTF8.GetBytes(options);

            return sendThis;
        }

        return null;
    }

    /// <summary>
    /// A null buffer only clears read. Otherwise the UTF-8 text is parsed into the dictionary,
    /// which is built first only if null or empty, and then every option is applied.
    /// </summary>
    public void ReadFromBuffer(byte[] buffer)
    {
        if (buffer == null)
        {
            read = string.Empty;
            return;
        }
        read = System.Text.Encoding.UTF8.GetString(buffer);

        InitializeOptionsDictionary();

        optionsDictionary.FromString(read);
        ApplyOptionsDictionary();
        read = string.Empty;
    }

    public string GetFileName()
    {
        return fileName;
    }

    /// <summary>
    /// Returns -1 with no dictionary. The stored size must be an integer string because it indexes
    /// SUBS_ANCHORS through int.Parse. For example, index 10 on a 720-pixel-high window gives 0.054
    /// × 720 = 38.88, rounded to 39.
    /// </summary>
    public int GetSubtitleSize()
    {
        int size = -1;
        if (optionsDictionary != null)
        {
            size = Mathf.RoundToInt(SUBS_ANCHORS[int.Parse(optionsDictionary.serializableDictionary[SUBTITLES_SIZE_KEY])] * WindowHeight());
        }
        return size;
    }

    /// <summary>
    /// Invokes the event directly, so it needs at least one subscriber.
    /// </summary>
    public void CallInterfaceButtonsChanged()
    {
        ChangedInterfaceSpritesOption();
    }

    /// <summary>
    /// Applies the whole dictionary. The resolution is included on a first launch, after a
    /// preferred file was loaded, or on a keyboard build.
    /// </summary>
    public void ApplyOptionsDictionary()
    {
        SetOptions(firstLaunch || (OptionsFilePreferred && man.optionsManager.FileWasLoaded) || man.platformButtonsManager.GetBuildPlatform().Equals(PlatformButtonsManager.PlatformType.KEYBOARD));
    }

    public void SetMaxFramerate(object newMaxFramerateIndex)
    {
        ApplyMaxFramerate(newMaxFramerateIndex, true);
    }

    /// <summary>
    /// Accepts anything whose ToString is an integer; anything else becomes 0. Values past
    /// maxFrameCap are clamped to its last index. A cap above 0 turns VSync off without saving,
    /// keeping the cap and VSync mutually exclusive.
    /// </summary>
    public void ApplyMaxFramerate(object newMaxFramerateIndex, bool save)
    {
        int index;
        try
        {
            index = int.Parse(newMaxFramerateIndex.ToString());
        }
        catch (Exception)
        {
            index = 0;
        }

        if (index >= man.qualityOptionsManager.maxFrameCap.Length)
        {
            index = man.qualityOptionsManager.maxFrameCap.Length - 1;
        }

        // ApplyVSync(0) does not call back here, since it clears the cap only when its own index
        // is above 0.
        if (index > 0 && GetVSync() > 0)
        {
            ApplyVSync(0, false);
        }

        optionsDictionary.serializableDictionary[MAX_FRAMERATE_KEY] = index.ToString();
        man.qualityOptionsManager.SetTargetFramerateByIndex(index);
        ThrowOptionsChangedEvent(save);
    }

    public void SetVSync(object newVSync)
    {
        ApplyVSync(newVSync, true);
    }

    /// <summary>
    /// Tries an integer first, then a boxed bool (true gives 1), and otherwise falls back to 1.
    /// Indexes past qualityOptionsManager.VSync are clamped to its last one. Any index above 0
    /// clears the framerate cap first.
    /// </summary>
    public void ApplyVSync(object newVSync, bool save)
    {
        int index;

        try
        {
            index = int.Parse(newVSync.ToString());
        }
        catch (Exception)
        {
            try
            {
                // A bool's ToString, such as "True", fails int.Parse and lands here.
                index = (bool)newVSync ? 1 : 0;
            }
            catch (Exception)
            {
                index = 1;
            }
        }

        if (index >= man.qualityOptionsManager.VSync.Length)
        {
            index = man.qualityOptionsManager.VSync.Length - 1;
        }

        // ApplyMaxFramerate(0) does not call back, because it turns VSync off only for a cap above
        // 0.
        if (index > 0)
        {
            ApplyMaxFramerate(0, false);
        }

        optionsDictionary.serializableDictionary[VERTICAL_SYNC_KEY] = index.ToString();
        man.qualityOptionsManager.SetVSyncIndex(index);
        ThrowOptionsChangedEvent(save);
    }

    /// <summary>
    /// Prefers the stored value; an empty entry falls back to qualityOptionsManager.GetVSync.
    /// </summary>
    public int GetVSync()
    {
        if (!string.IsNullOrEmpty(optionsDictionary.serializableDictionary[VERTICAL_SYNC_KEY]))
        {
            return int.Parse(optionsDictionary.serializableDictionary[VERTICAL_SYNC_KEY]);
        }
        
        return man.qualityOptionsManager.GetVSync();        
    }

    /// <summary>
    /// Russian, Japanese, simplified Chinese and Korean text each get their own font. The splash
    /// screen font is used only when none of those applies and the active scene is the splash
    /// screen.
    /// </summary>
    public Font GetActiveFont()
    {
        Font activeFont = defaultFont;

        if (savedLanguageText == LocalizationManager.TextLanguage.Russian)
        {
            activeFont = russianFont;
        }
        else if (savedLanguageText == LocalizationManager.TextLanguage.Japanese)
        {
            activeFont = japaneseFont;
        }
        else if (savedLanguageText == LocalizationManager.TextLanguage.SimplifiedChinese)
        {
            activeFont = chineseFont;
        }
        else if (savedLanguageText == LocalizationManager.TextLanguage.Korean)
        {
            activeFont = koreanFont;
        }
        else if (man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.SplashScreen))
        {
            activeFont = splashscreenFont;
        }

        return activeFont;
    }

    /// <summary>
    /// Only Japanese, simplified Chinese and Korean have their own subtitle font; Russian and every
    /// other language use subsFont.
    /// </summary>
    public Font GetActiveSubsFont()
    {
        Font activeFont = subsFont;

        if (savedLanguageText == LocalizationManager.TextLanguage.Japanese)
        {
            activeFont = japaneseSubsFont;
        }
        else if (savedLanguageText == LocalizationManager.TextLanguage.SimplifiedChinese)
        {
            activeFont = chineseSubsFont;
        }
        else if (savedLanguageText == LocalizationManager.TextLanguage.Korean)
        {
            activeFont = koreanSubsFont;
        }

        return activeFont;
    }
}
