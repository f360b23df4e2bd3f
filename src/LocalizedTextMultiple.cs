/*
 * Shows one of several localized strings in valueTextComp, picked by an index into keys, in the
 * active font. It subscribes to language changes in the same way as the other localized texts and
 * redraws on each change. When the localization manager is missing, it retries one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedTextMultiple : MonoBehaviour
{
    public Text valueTextComp;
    public string[] keys;
    /// <summary>
    /// Index into keys; it is set only by ChangeVisibleValue.
    /// </summary>
    int activeIndex = 0;
    Coroutine coroutine;

    string savedText = string.Empty;

    void OnEnable()
    {
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
        man.localizationManager.UpdateLocalizedTexts += UpdateText;

        UpdateText();
    }
    void Start()
    {
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
        man.localizationManager.UpdateLocalizedTexts += UpdateText;
    }

    private void OnValidate()
    {
        if(man.localizationManager == null)
        {
            // In the editor the managers are located with FindObjectOfType when they are not yet
            // assigned.
            man.globalManagers = FindObjectOfType<GlobalManagers>();
            if(man.globalManagers != null)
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

    void OnDestroy()
    {
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
    }

    void OnDisable()
    {
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
    }

    public void UpdateText()
    {
        // Cleared first so that, while the manager is missing, the text stays blank until the
        // retry.
        savedText = string.Empty;

        if (this)
        {
            if (man.localizationManager == null)
            {
                if (coroutine == null)
                {
                    coroutine = StartCoroutine(WaitAFrameAndUpdateText());
                }
            }
            else
            {
                savedText = man.localizationManager.GetLocalizedValue(keys[activeIndex]);
            }

            valueTextComp.text = savedText;
            valueTextComp.font = man.optionsManager.GetActiveFont();
        }
    }

    IEnumerator WaitAFrameAndUpdateText()
    {
        yield return null;
        UpdateText();
        coroutine = null;
    }

    /// <summary>
    /// DialogOptionYes passes IndexForAcceptOption here. For example, ChangeVisibleValue(1) shows
    /// the localized value of keys[1].
    /// </summary>
    public void ChangeVisibleValue(int newIndex)
    {
        activeIndex = newIndex;
        UpdateText();
    }
}
