/*
 * Keeps a Text showing the localized string for key, or for keyGameplus while a game-plus run is
 * being played, in the active font. It subscribes to the localization manager's
 * UpdateLocalizedTexts event on enable, on start and on editor validation, and leaves it on
 * disable and on destroy, so language changes redraw it. When the manager is not yet available,
 * the update is retried one frame later. Each update ends by raising TextUpdated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Sprites;
using UnityEngine.Events;

public class LocalizedTextGamePlus : MonoBehaviour
{
    public string key;
    public string keyGameplus;
    public Text locText;
    Coroutine coroutine;
    public UnityEvent TextUpdated;

    string savedText = string.Empty;

    void Awake()
    {
        if (locText == null)
        {
            locText = GetComponent<Text>();
        }

        locText.font = man.optionsManager.GetActiveFont();
    }
    void OnEnable()
    {
        if (locText == null)
		{
            locText = GetComponent<Text>();
        }

        // Removing before adding stops OnEnable, Start and OnValidate from subscribing the handler
        // more than once.
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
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

        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
        man.localizationManager.UpdateLocalizedTexts += UpdateText;
    }

    void OnValidate()
    {
        if (locText == null)
        {
            locText = GetComponent<Text>();
        }

        // In the editor the managers may not be assigned yet, so they are taken from
        // GlobalManagers.Singleton when it exists.
        if (man.localizationManager == null)
        {
            if (man.globalManagers = GlobalManagers.Singleton)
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

    void OnDestroy()
    {
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
    }

    public void UpdateText()
    {
        // The Unity bool check is false once the component is destroyed, guarding calls that
        // arrive afterwards.
        if (this)
        {
            if (man.localizationManager == null)
            {
                // Only one retry coroutine runs at a time; it clears the field after retrying.
                if (coroutine == null)
                {
                    coroutine = StartCoroutine(WaitAFrameAndUpdateText());
                }
            }
            else
            {
                if (locText == null)
                {
                    locText = GetComponent<Text>();
                }

                locText.text = man.gameDataManager.playingGamePlus ? man.localizationManager.GetLocalizedValue(keyGameplus) : man.localizationManager.GetLocalizedValue(key);
            }
        }

        locText.font = man.optionsManager.GetActiveFont();
        
        ExtraOperations();
    }

    IEnumerator WaitAFrameAndUpdateText()
    {
        yield return null;
        UpdateText();
        coroutine = null;
    }

    public void SetTextVisible(bool isVisible)
    {
        // Hiding saves the current text, so showing again restores it exactly as it was when
        // hidden.
        if (isVisible == false)
        {
            savedText = locText.text;
            locText.text = string.Empty;
        }
        else
        {
            locText.text = savedText;
        }
    }

    public virtual void ExtraOperations()
    {
        TextUpdated.Invoke();
    }
}
