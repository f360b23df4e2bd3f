/*
 * Offers the resolutions that the options manager accepts as a stepped list, each shown as "WxH (R
 * Hz)". GetResolutions rebuilds optionValues from GetAcceptedResolutions on enable, before each
 * change and on each lookup. It pairs each list position with its index into Screen.resolutions.
 * CheckLimits clamps the selected position and sets the arrows, and the position is passed to
 * actionToLaunch. GetRawIndexResolution turns a saved position back into a Screen.resolutions
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResolutionOption : GameOption, ICancelHandler,
IPointerEnterHandler,
ISubmitHandler,
IMoveHandler
{
    public Text valueTextComp;
    ResolutionOptionValue[] optionValues;

    struct ResolutionOptionValue
    {
        internal string name;
        internal int rawIndex;
    }

    /// <summary>
    /// Reads a null selectedValue as 0 without storing it.
    /// </summary>
    int SelectedValue
    {
        get
        {
            if (selectedValue == null)
            {
                return 0;
            }
            return (int)selectedValue;
        }
        set { selectedValue = value; }
    }
    
    void OnEnable()
    {
        GetResolutions();
        base.OnEnable(true);
    }

    void ReloadValue()
    {
        // The stored value is a list position parsed with int.Parse, which throws on text that is
        // not an integer.
        SelectedValue = int.Parse(man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName));
        CheckLimits();
        GetResolutions();
    }

    public override void ChangeValue(bool rightDirection)
    {
        GetResolutions();
        SelectedValue = rightDirection ? SelectedValue + 1 : SelectedValue - 1;
        CheckLimits();
        actionToLaunch.Invoke(SelectedValue);
        UpdateValueTextComp();
        base.ChangeValue(rightDirection);
    }
    protected override void CheckLimits()
    {
        if (optionValues == null)
        {
            GetResolutions();
        }
        // At or past the last position the upper end is reached, but a value past it is lowered by
        // one only: with 4 entries, 4 becomes 3. DisableArrow(true) marks the upper end and
        // DisableArrow(false) the lower one.
        if (SelectedValue >= optionValues.Length - 1)
        {
            if (SelectedValue > optionValues.Length - 1)
            {
                SelectedValue = SelectedValue - 1;
            }
            DisableArrow(true);
        }
        else if (SelectedValue <= 0)
        {
            if (SelectedValue < 0)
            {
                SelectedValue = 0;
            }
            DisableArrow(false);
        }
        else
        {
            EnableArrows();
        }
    }

    public override void UpdateValueTextComp()
    {
        if (optionValues == null)
        {
            GetResolutions();
        }
        // Clamps to the last entry before indexing, so 5 with 3 entries shows entry 2.
        if (SelectedValue >= optionValues.Length)
        {
            SelectedValue = optionValues.Length - 1;
        }
        valueTextComp.text = optionValues[SelectedValue].name;
    }


    public int GetRawIndexResolution(int savedIndex)
    {
        GetResolutions();
        if (savedIndex > -1 && savedIndex < optionValues.Length)
        {
            return optionValues[savedIndex].rawIndex;
        }
        else
        {
            // Out-of-range positions, including -1, fall back to the last accepted resolution.
            return optionValues[optionValues.Length - 1].rawIndex;
        }

    }

    private void GetResolutions()
    {
        List<int> accepted = man.optionsManager.GetAcceptedResolutions();
        optionValues = new ResolutionOptionValue[accepted.Count];
        for (int i = 0; i < accepted.Count; i++)
        {
            optionValues[i].name = Screen.resolutions[accepted[i]].width + "x" +
                                Screen.resolutions[accepted[i]].height + " (" +
                                Screen.resolutions[accepted[i]].refreshRate + " Hz)";
            optionValues[i].rawIndex = accepted[i];
        }
    }

    public int GetSelectedResolutionIndex()
    {
        return SelectedValue;
    }

    public override void ReloadValues()
    {
        ReloadValue();
    }
}
