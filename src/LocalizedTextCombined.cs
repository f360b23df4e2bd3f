using UnityEngine;
using System.Collections;
using UnityEngine.UI;


/// <summary>
/// Joins several localized strings into one Text, e.g. keys A, B, C with ", " and last " and " give
/// "A, B and C".
/// </summary>
public class LocalizedTextCombined : MonoBehaviour
{
    public Text valueTextComp;

    [Header("Localization keys to combine")]
    public string[] locKeys;

    [Header("Separators")]
    public string separatorString;
    public bool useDifferentSeparatorOnLast;
    public string lastSeparatorString;
    /// <summary>
    /// When true, lastSeparatorString is appended after the final item, and it is also still used
    /// between the last two items if useDifferentSeparatorOnLast is set.
    /// </summary>
    public bool useLastSeparatorStringAsAdditionalText;

    Coroutine coroutine;
    string result_string = string.Empty;

    //take text from manager that corresponds to the chosen language and save it to the component
    void OnEnable()
    {
        if (valueTextComp == null)
        {
            valueTextComp = GetComponent<Text>();
        }

        //subscribe to event
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
        man.localizationManager.UpdateLocalizedTexts += UpdateText;

        UpdateText();
    }

    void Start()
    {
        if (valueTextComp == null)
        {
            valueTextComp = GetComponent<Text>();
        }

        //subscribe to event
        man.localizationManager.UpdateLocalizedTexts -= UpdateText;
        man.localizationManager.UpdateLocalizedTexts += UpdateText;
    }

    private void OnValidate()
    {
        if (valueTextComp == null)
        {
            valueTextComp = GetComponent<Text>();
        }

        if (man.localizationManager == null)
        {
            // Unlike LocalizedText, this looks up the managers with a scene search instead of the
            // singleton.
            man.globalManagers = FindObjectOfType<GlobalManagers>();
            if (man.globalManagers != null)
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

    //take text from manager that corresponds to the chosen language and save it to the component
    public void UpdateText()
    {
        // Skips calls that reach a destroyed component.
        if (this != null)
        {
            if (man.localizationManager == null)
            {
                // At most one retry coroutine is queued while the manager is missing.
                if (coroutine == null)
                    coroutine = StartCoroutine(WaitAFrameAndUpdateText());
            }
            else
            {
                if (valueTextComp == null)
                {
                    valueTextComp = GetComponent<Text>();
                }

                // With no keys the existing text is left unchanged.
                if (locKeys.Length > 0)
                {
                    result_string = string.Empty;

                    for (int i = 0; i < locKeys.Length; i++)
                    {
                        if (i > 0)
                        {
                            if (useDifferentSeparatorOnLast && i == locKeys.Length - 1)
                            {
                                result_string += lastSeparatorString;
                            }
                            else
                            {
                                result_string += separatorString;
                            }
                        }

                        result_string += man.localizationManager.GetLocalizedValue(locKeys[i]);

                        if (i == locKeys.Length - 1 && useLastSeparatorStringAsAdditionalText)
                        {
                            result_string += lastSeparatorString;
                        }
                    }

                    valueTextComp.text = result_string;
                }
            }

            // Updates the font even when text was deferred, which requires optionsManager.
            valueTextComp.font = man.optionsManager.GetActiveFont();
        }
    }

    IEnumerator WaitAFrameAndUpdateText()
    {
        yield return null;

        UpdateText();

        coroutine = null;
    }

}
