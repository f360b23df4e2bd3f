/*
 * Shows a boolean setting as a checkbox. Clicking or changing it flips the stored value, passes
 * the new value to the bound action and shows or hides the check image. Loading accepts stored
 * "true"/"false" text; if that fails to parse, only "1" counts as true.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoolOption : GameOption, ICancelHandler, IPointerClickHandler
{
    public Image checkImage = null;

    /// <summary>
    /// selectedValue is an untyped base field, so it must hold a bool here or the cast throws.
    /// </summary>
    private bool SelectedValue { get => (bool)selectedValue; set => selectedValue = value; }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        SubmitThis();
    }

    /// <summary>
    /// The direction is ignored; a step either way toggles the value.
    /// </summary>
    public override void ChangeValue(bool rightDirection)
    {
        SelectedValue = !SelectedValue;
        actionToLaunch.Invoke(SelectedValue);
        UpdateValueTextComp();
        base.ChangeValue(rightDirection);
    }

    public override void ReloadValues()
    {
        try
        {
            SelectedValue = bool.Parse(man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName));
        }
        catch (Exception)
        {
            // Fallback for numeric storage: "1" gives true and anything else, such as "0", gives
            // false.
            SelectedValue = man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName).Equals("1");
        }
    }

    public override void UpdateValueTextComp()
    {
        if (SelectedValue)
        {
            SetVisibleCheckMark();
        }
        else
        {
            SetInvisibleCheckMark();
        }
    }

    private void SetInvisibleCheckMark()
    {
        checkImage.enabled = false;
    }

    private void SetVisibleCheckMark()
    {
        checkImage.enabled = true;
    }

    protected override void CheckLimits()
    {
    }
}
