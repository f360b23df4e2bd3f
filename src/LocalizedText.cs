using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using UnityEngine.Events;
using Component = UnityEngine.Component;

/// <summary>
/// Fills a UI Text from its key and refreshes it whenever the localization manager raises a text
/// update.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    public string key;
    public Text locText;
    public UnityEvent TextUpdated;

    Coroutine coroutine;
    string savedText = string.Empty;

    void Awake()
    {
        if (locText == null)
        {
            locText = GetComponent<Text>();
        }

        // Applies the current language's font before the first text update.
        locText.font = man.optionsManager.GetActiveFont();
    }

    //take text from manager that corresponds to the chosen language and save it to the component
    void OnEnable()
    {
        if (locText == null)
        {
            locText = GetComponent<Text>();
        }

        //subscribe to event
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
        // Removing before adding prevents a duplicate handler, since OnEnable, Start and
        // OnValidate all subscribe.
        man.localizationManager.UpdateLocalizedTexts += UpdateText;

        locText.font = man.optionsManager.GetActiveFont();

        UpdateText();
    }

    void Start()
    {
        if (locText == null)
        {
            locText = GetComponent<Text>();
        }

        //subscribe to event
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
        man.localizationManager.UpdateLocalizedTexts += UpdateText;
    }

    private void OnValidate()
    {
        if (locText == null)
        {
            locText = GetComponent<Text>();
        }

        if (man.localizationManager == null)
        {
            man.globalManagers = GlobalManagers.Singleton;
            if (man.globalManagers)
            {
                man.globalManagers.AssignManagers();
            }
        }

        if (man.localizationManager != null)
        {
            man.localizationManager.UpdateLocalizedTexts -= UpdateText;
            man.localizationManager.UpdateLocalizedTexts += UpdateText;
        }
    }

    void OnDisable()
    {
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
    }

    //take text from manager that corresponds to the chosen language and save it to the component
    public void UpdateText()
    {
        // Event handlers can still reach a destroyed component; the Unity null check skips those.
        if (this != null)
        {
            if (man.localizationManager == null)
            {
                // Retries next frame when the manager is not yet assigned, and at most one retry
                // coroutine is pending at a time.
                if (coroutine == null)
                    coroutine = StartCoroutine(WaitAFrameAndUpdateText());
            }
            else
            {
                if (locText == null)
                {
                    locText = GetComponent<Text>();
                }

                locText.text = man.localizationManager.GetLocalizedValue(key);
            }

            // Runs even on the retry path, so optionsManager must already exist.
            locText.font = man.optionsManager.GetActiveFont();
            ExtraOperations();
        }
    }

    IEnumerator WaitAFrameAndUpdateText()
    {
        yield return null;

        UpdateText();

        coroutine = null;
    }

    void OnDestroy()
    {
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
    }

    /// <summary>
    /// Hiding stores the current text and showing restores it, so a language change while hidden is
    /// lost on show.
    /// </summary>
    public void SetTextVisible(bool isVisible)
    {
        if (!isVisible)
        {
            savedText = locText.text;
            locText.text = string.Empty;
        }
        else
        {
            locText.text = savedText;
        }
    }

    /// <summary>
    /// Override point for subclasses; the base version only raises TextUpdated.
    /// </summary>
    public virtual void ExtraOperations()
    {
        TextUpdated.Invoke();
    }
}
