/*
 * An arrow option choosing a frame cap from qualityOptionsManager.maxFrameCap. GetValues turns the
 * caps into display strings, with -1 shown as the localized "options_none", and selectedValue is
 * an index into that list. When GetVSync is not 0, the index starts at -1, which CheckLimits
 * clamps to 0, so the first entry shows. Each arrow press rebuilds the list, moves one step,
 * clamps, passes the index to actionToLaunch and redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MaxFPSOption : GameOption, ICancelHandler, IPointerEnterHandler, ISubmitHandler, IMoveHandler
{
    //=================================================================
    //									VARIABLES
    //=================================================================

    //	VALUES
    private string[] optionValues;

    public Text valueTextComp;




    //=================================================================
    //									PUBLIC
    //=================================================================    
    private void Awake()
    {
        base.Awake();
        GetValues();
    }



    private void OnEnable()
    {
        // CheckLimits reads optionValues, which Awake already filled through GetValues.
        ReloadValues();

        base.OnEnable(true);
    }



    private void ReloadValue()
    {
        if (man.optionsManager.GetVSync() == 0)
        {
            selectedValue = int.Parse(man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName));
        }
        else
        {
            selectedValue = -1;
        }
        CheckLimits();
        GetValues();
        UpdateValueTextComp();
    }


    public override void ChangeValue(bool rightDirection)
    {
        GetValues();
        selectedValue = rightDirection ? (int)selectedValue + 1 : (int)selectedValue - 1;
        CheckLimits();
        actionToLaunch.Invoke((int)selectedValue);
        UpdateValueTextComp();
        base.ChangeValue(rightDirection);
    }

    protected override void CheckLimits() {

        // Example: with 4 caps the last index is 3, so 4 steps back to 3 and the right arrow is
        // disabled. A negative index becomes 0 and the left arrow is disabled; in between, both
        // arrows are enabled.
        if ((int)selectedValue >= optionValues.Length - 1)
        {
            if ((int)selectedValue > optionValues.Length - 1) selectedValue = (int)selectedValue - 1;

            DisableArrow(true);
        }
        else if ((int)selectedValue <= 0)
        {
            if ((int)selectedValue < 0) selectedValue = 0;

            DisableArrow(false);
        }
        else EnableArrows();
    }

    public override void UpdateValueTextComp()
    {
        valueTextComp.text = optionValues[(int)selectedValue].ToString();
    }



    private void GetValues() {
        short[] levels = man.qualityOptionsManager.maxFrameCap;
        optionValues = new string[levels.Length];
        for (byte i = 0; i < levels.Length; i++) {
            optionValues[i] = levels[i].ToString();
            // Compared as text, so only a stored cap of exactly -1 gets the localized label.
            if (optionValues[i] == "-1") optionValues[i] = man.localizationManager.GetLocalizedValue("options_none");
        }

        // A missing or out-of-range index falls to the last entry; for example, with 4 caps a
        // stored 6 becomes 3.
        if (selectedValue == null || (int)selectedValue >= optionValues.Length) {
            selectedValue = optionValues.Length - 1;
        }
    }

    /// <summary>
    /// Returns the list index, not the frame cap stored at that index.
    /// </summary>
    public int GetSelectedMaxFPS() { return (int)selectedValue; }



    public override void ReloadValues() { ReloadValue(); }
}
