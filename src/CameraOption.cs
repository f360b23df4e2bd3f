/*
 * Cycles a camera setting through the CameraMovement.MyCameraType entries. On enable it reads the
 * stored index from the options dictionary, and it sends each accepted step to the bound action.
 * Values are 1-based against the localized labels, so value v shows label v - 1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CameraOption : GameOption, ICancelHandler, ISubmitHandler
{
    public Text textOptionComp;
    public LocalizedTextMultiple myLocalizedOptionKeys;

    private void OnEnable()
    {
        ReloadValue();
        OnEnable(true);
    }

    private void ReloadValue()
    {
        selectedValue = int.Parse(man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName));
        UpdateValueTextComp();
    }

    public override void ChangeValue(bool rightDirection)
    {
        EnableArrows();
        // A stored 0 is first moved to the last index before stepping. Example: with 4 names, 0
        // becomes 3, and a left step then gives 2.
        if ((int)selectedValue == 0)
        {
            selectedValue = System.Enum.GetNames(typeof(CameraMovement.MyCameraType)).Length - 1;
        }
        selectedValue = rightDirection ? (int)selectedValue + 1 : (int)selectedValue - 1;
        // An out-of-range step only greys out the arrow on that side, then returns before the
        // action, the label update and the base call.
        if ((int)selectedValue > System.Enum.GetNames(typeof(CameraMovement.MyCameraType)).Length - 1)
        {
            DisableArrow(true);
            return;
        }
        else if ((int)selectedValue < 1)
        {
            DisableArrow(false);
            return;
        }
        actionToLaunch.Invoke((int)selectedValue);
        UpdateValueTextComp();
        base.ChangeValue(rightDirection);
    }

    public override void UpdateValueTextComp()
    {
        // Subtract one because valid values start at 1 while the localized keys are indexed from
        // 0.
        myLocalizedOptionKeys.ChangeVisibleValue((int)selectedValue - 1);
    }

    public override void ReloadValues()
    {
        ReloadValue();
    }

    protected override void CheckLimits()
    {
    }
}
