/*
 * A left/right option that picks a language index, either for voice or for text depending on
 * isVoice. Voice is bounded by localizedValues.keys and text by the number of
 * LocalizationManager.TextLanguage names. On enable, the stored index is read from the options
 * dictionary, base setup runs, and the value is clamped. Each arrow press moves the index by one,
 * clamps it, passes it to actionToLaunch and redraws.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class LanguageOptions : GameOption
{
    //=================================================================
    //									VARIABLES
    //=================================================================
    public Text textOptionComp;



    //=================================================================
    //									PUBLIC
    //=================================================================
    public LocalizedTextMultiple localizedValues;

    public LocalizedText localizedLanguagesKey;

    public bool isVoice;

    private void OnEnable()
    {
        ReloadValue();
        base.OnEnable( true );
        CheckLimits();
    }

    private void ReloadValue()
    {
        // The stored entry is parsed as an int, so a non-numeric value makes int.Parse throw a
        // FormatException.
        selectedValue = int.Parse( man.optionsManager.GetTextOptionDictionaryValue( dictionaryOptionName ) );
        UpdateValueTextComp();
    }

    public override void ChangeValue(bool rightDirection)
    {
        selectedValue = rightDirection ? (int)selectedValue + 1 : (int)selectedValue - 1;

        CheckLimits();
        actionToLaunch.Invoke(selectedValue);
        UpdateValueTextComp();
        base.ChangeValue(rightDirection);
    }

    protected override void CheckLimits()
    {
        // Both arrows are enabled first, then the arrow at whichever end was reached is disabled.
        if (selectedValue == null) selectedValue = 0;
        EnableArrows();
        if (isVoice)
        {
            // Example: with 3 keys the last index is 2, so a value of 3 steps back to 2 and the
            // right arrow is disabled. Values below zero are reset to 0 and disable the left
            // arrow.
            if ((int)selectedValue >= localizedValues.keys.Length - 1)
            {
                if ((int)selectedValue > localizedValues.keys.Length - 1) selectedValue = (int)selectedValue - 1;
                DisableArrow(true);
            }
            else if ((int)selectedValue <= 0)
            {
                if ((int)selectedValue < 0) selectedValue = 0;
                DisableArrow(false);
            }
        }
        else
        {
            if ((int)selectedValue >= Enum.GetNames(typeof(LocalizationManager.TextLanguage)).Length - 1)
            {
                if ((int)selectedValue > Enum.GetNames(typeof(LocalizationManager.TextLanguage)).Length - 1) selectedValue = (int)selectedValue - 1;
                DisableArrow(true);
            }
            else if ((int)selectedValue <= 0)
            {
                if ((int)selectedValue < 0) selectedValue = 0;
                DisableArrow(false);
            }
        }
    }

    public override void UpdateValueTextComp()
    {
        // The voice path shows the selected key by index; the text path refreshes its own
        // localized key without using the index.
        if (isVoice) localizedValues.ChangeVisibleValue((int)selectedValue);
        else localizedLanguagesKey.UpdateText();
    }


    public override void ReloadValues() { ReloadValue(); }
}
