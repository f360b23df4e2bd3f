using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This is the manager that controls changines to the localization texts depending on the active language.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Instance event for text refresh, raised after each language load and each scene load.
    /// </summary>
    public event Action UpdateLocalizedTexts;
    /// <summary>
    /// Static event, so voice listeners subscribe without holding a manager reference.
    /// </summary>
    public static event Action UpdateLocalizedVoices;

    public bool forceLocalizedTextUpdate;

    [SerializeField, HideInInspector]
    TextLanguage selectedLanguageText;

    [SerializeField, HideInInspector]
    VoiceLanguage selectedLanguageVoice;

    public enum TextLanguage { English, Spanish, Catalan, German, French, Italian, Russian, Japanese, SimplifiedChinese, Korean }
    public enum VoiceLanguage { English, Spanish, Catalan }

    /// <summary>
    /// Static, so every instance and editor validation share one table, and each load replaces it.
    /// </summary>
    static Dictionary<string, string> localizedText;
    static string missingTextString = "*Localized text not found*";

    bool isReady;
    bool stopping = false;

    void Awake()
    {
        // Removing before adding keeps a single subscription if Awake runs more than once.
        SceneManager.sceneLoaded -= OnSceneHasLoaded;
        SceneManager.sceneLoaded += OnSceneHasLoaded;

        ListenHandlers();
    }

    public void OnValidate()
    {
        // The stopping flag is never set in this class, so in the editor every validation reloads
        // the text file.
        if (Application.isEditor && !stopping) //Hopefuly fixes errors 
        {
            GetComponent<GlobalManagers>().OnValidate();
            ListenHandlers();
            LoadLocalization(selectedLanguageText);
        }
    }

    void Start()
    {
        // Reads the saved languages in Start rather than Awake, so optionsManager must be assigned
        // first.
        selectedLanguageText = man.optionsManager.GetSavedLanguageText();
        selectedLanguageVoice = man.optionsManager.GetSavedLanguageVoice();

        LoadLocalization(selectedLanguageText);
    }

    void ListenHandlers()
    {
        //Options
        if (man.optionsManager != null)
        {
            man.optionsManager.ChangedValueOnOptions -= UpdateLocalizedLanguageEventHandler;
            man.optionsManager.ChangedValueOnOptions += UpdateLocalizedLanguageEventHandler;
        }
    }

    /// <summary>
    /// Reloads text or raises the voice event only when the saved language actually differs, so
    /// unrelated option changes cost nothing.
    /// </summary>
    void UpdateLocalizedLanguageEventHandler()
    {
        //language has changed?
        if (selectedLanguageText != man.optionsManager.GetSavedLanguageText())
        {
            selectedLanguageText = man.optionsManager.GetSavedLanguageText();

            LoadLocalization(selectedLanguageText);
        }

        if (selectedLanguageVoice != man.optionsManager.GetSavedLanguageVoice())
        {
            selectedLanguageVoice = man.optionsManager.GetSavedLanguageVoice();

            if (UpdateLocalizedVoices != null)
            {
                UpdateLocalizedVoices();
            }
        }
    }

    void OnSceneHasLoaded(Scene scene, LoadSceneMode loadMode)
    {
        if (UpdateLocalizedTexts != null)
        {
            UpdateLocalizedTexts();
        }
    }


    /// <summary>
    /// Maps the language to a file under StreamingAssets/Localization; an unknown value uses
    /// English.
    /// </summary>
    public void LoadLocalization(TextLanguage lang)
    {
        string fileName;

        switch (lang)
        {
            case TextLanguage.English:
                fileName = "localization_en.json";
                break;
            case TextLanguage.Spanish:
                fileName = "localization_es.json";
                break;
            case TextLanguage.Catalan:
                fileName = "localization_cat.json";
                break;
            case TextLanguage.German:
                fileName = "localization_de.json";
                break;
            case TextLanguage.French:
                fileName = "localization_fr.json";
                break;
            case TextLanguage.Italian:
                fileName = "localization_it.json";
                break;
            case TextLanguage.Russian:
                fileName = "localization_ru.json";
                break;
            case TextLanguage.Japanese:
                fileName = "localization_jp.json";
                break;
            case TextLanguage.SimplifiedChinese:
                fileName = "localization_sc.json";
                break;
            case TextLanguage.Korean:
                fileName = "localization_ko.json";
                break;
            default:
                fileName = "localization_en.json";
                break;
        }

        LoadLocalizedText(fileName);
    }

    /// <summary>
    /// Load localized text from file.
    /// </summary>
    public void LoadLocalizedText(string fileName)
    {
        // The table is replaced before the file check, so a missing file leaves it empty and every
        // lookup returns the missing-text string.
        localizedText = new Dictionary<string, string>();
        string filePath = Application.streamingAssetsPath + "/Localization/" + fileName;

        if (System.IO.File.Exists(filePath))
        {
            string dataAsJson = System.IO.File.ReadAllText(filePath);

            // The JSON must match the DataArray layout; duplicate keys make Dictionary.Add throw,
            // stopping the load before isReady is set.
            DataArray loadedData = JsonUtility.FromJson<DataArray>(dataAsJson);

            for (int i = 0; i < loadedData.items.Length; i++)
            {
                localizedText.Add(loadedData.items[i].key, loadedData.items[i].value);
            }
        }

        // Ready is set even when no file was found.
        isReady = true;

        if (UpdateLocalizedTexts != null)
        {
            UpdateLocalizedTexts();
        }

        // Backup path that refreshes every LocalizedText in the scene directly, including ones
        // that did not subscribe.
        if (forceLocalizedTextUpdate)  //forces the update of all texts when a new language is set (only use when things bug out)
        {
            LocalizedText[] texts = FindObjectsOfType<LocalizedText>();
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].UpdateText();
            }
        }
    }

    /// <summary>
    /// Get the text value from the selected language dictionary.
    /// </summary>
    /// <param name="key">Line ID.</param>
    /// <returns>localized Text</returns>
    public string GetLocalizedValue(string key)
    {
        // Missing keys and an unloaded table both return the placeholder instead of null.
        string result = missingTextString;
        if (localizedText != null)
        {
            if (localizedText.ContainsKey(key))
            {
                result = localizedText[key];
            }
        }

        return result;
    }

    /// <summary>
    /// Builds a Resources path such as "Voice Recordings/Spanish/Desert_Voice_es".
    /// </summary>
    public AudioClip GetLocalizedAudio(string localizationAudioKey)
    {
        string language;
        string fileName;

        switch (selectedLanguageVoice)
        {
            case VoiceLanguage.English:
                language = "English/";
                fileName = "_en";
                break;
            case VoiceLanguage.Spanish:
                language = "Spanish/";
                fileName = "_es";
                break;
            case VoiceLanguage.Catalan:
                language = "Catalan/";
                fileName = "_cat";
                break;
            default:
                language = "English/";
                fileName = "_en";
                break;
        }

        string audioKey;

        switch (localizationAudioKey)
        {
            case "birth_voice":
                audioKey = "Birth_Voice";
                break;
            case "overworld_voice":
                audioKey = "Overworld_Voice";
                break;
            case "bridges_voice":
                audioKey = "Bridges_Voice";
                break;
            case "desert_voice":
                audioKey = "Desert_Voice";
                break;
            case "cubes_voice":
                audioKey = "Cubes_Voice";
                break;
            case "final_voice":
                audioKey = "Final_Voice";
                break;
            default:
                // An unknown key leaves the name empty, giving a path like "Voice
                // Recordings/English/_en" that is unlikely to match a clip.
                audioKey = string.Empty;
                break;
        }


        string fullPath = "Voice Recordings/" + language + audioKey + fileName;

        print("Loading voice clip: " + fullPath);

        var audioClip = Resources.Load(fullPath, typeof(AudioClip)) as AudioClip;

        return audioClip;
    }

    /// <summary>
    /// Swaps the language part of an event path, e.g. "event:/Voice/English/en_intro" with Catalan
    /// becomes "event:/Voice/Catalan/cat_intro"; returns null when no language marker is found.
    /// </summary>
    public string GetLocalizedAudioFMOD(string audioKey)
    {
        string fmodKey;
        string eventPath = null;

        fmodKey = GetLocalizationAudioKey(audioKey);

        if (!string.IsNullOrEmpty(fmodKey))
        {
            string language;

            switch (selectedLanguageVoice)
            {
                case VoiceLanguage.English:
                    language = "English/en_";
                    break;
                case VoiceLanguage.Spanish:
                    language = "Spanish/es_";
                    break;
                case VoiceLanguage.Catalan:
                    language = "Catalan/cat_";
                    break;
                default:
                    language = "English/en_";
                    break;
            }

            eventPath = "event:/Voice/" + language + fmodKey;
        }

        return eventPath;
    }

    /// <summary>
    /// Returns everything after the last language marker in the path; Catalan is checked first,
    /// then Spanish, then English.
    /// </summary>
    string GetLocalizationAudioKey(string path)
    {
        string localizationKey = null;

        string catalanString = "/cat_";
        string spanishString = "/es_";
        string englishString = "/en_";

        if (!string.IsNullOrEmpty(path))
        {
            if (path.Contains(catalanString))
            {
                localizationKey = path.Substring(path.LastIndexOf(catalanString) + catalanString.Length);
            }
            else if (path.Contains(spanishString))
            {
                localizationKey = path.Substring(path.LastIndexOf(spanishString) + spanishString.Length);
            }
            else if (path.Contains(englishString))
            {
                localizationKey = path.Substring(path.LastIndexOf(englishString) + englishString.Length);
            }
        }

        return localizationKey;
    }

    public bool GetIsReady()
    {
        return isReady;
    }


}
