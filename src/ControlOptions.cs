/*
 * Lets the player pick a button platform from the PlatformButtonsManager.PlatformType names,
 * keeping the index between 2 and the last name. Loading and each step pass through UpdateArrows,
 * which greys out the arrow at either end. It also pulls a one-step overshoot back into range
 * before the value reaches the bound action. Changing the value ends any key-binding capture in
 * progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControlOptions : GameOption, ICancelHandler
{
    private string[] optionValues;
    public Text textOptionComp;
    public Text valueTextComp;

    private void Awake()
    {
        // Filled in Awake because OnEnable and UpdateArrows index into this array.
        optionValues = System.Enum.GetNames(typeof(PlatformButtonsManager.PlatformType));
    }

    private void OnEnable()
    {
        ReloadValues();
        OnEnable(true);
        UpdateArrows();
    }

    private void ReloadValue()
    {
        selectedValue = int.Parse(man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName));

        // Indices below 2 are never offered, so a stored 0 or 1 is raised to 2.
        if ((int)selectedValue < 2)
        {
            selectedValue = 2;
        }
        UpdateValueTextComp();
    }

    public override void ChangeValue(bool rightDirection)
    {
        // Stops a pending key-binding capture so it does not take input meant for this option.
        if (KeyBindingOption.listeningKey != null)
        {
            KeyBindingOption.StopListening();
        }
        selectedValue = rightDirection ? (int)selectedValue + 1 : (int)selectedValue - 1;
        UpdateArrows();
        actionToLaunch.Invoke(selectedValue);
        base.ChangeValue(rightDirection);
    }

    public override void UpdateValueTextComp()
    {
        try
        {
            valueTextComp.text = optionValues[(int)selectedValue].ToString();
        }
        catch (System.Exception)
        {
            selectedValue = 0;
        }
    }

    public override void ReloadValues()
    {
        ReloadValue();
    }

    private void UpdateArrows()
    {
        EnableArrows();
        // Example with 5 names: a value of 5 disables the right arrow and drops to 4, while a
        // value of 4 only disables the arrow.
        if ((int)selectedValue >= optionValues.Length - 1)
        {
            DisableArrow(true);
            if ((int)selectedValue >= optionValues.Length)
            {
                selectedValue = (int)selectedValue - 1;
            }
        }
        else if ((int)selectedValue <= 2)
        {
            DisableArrow(false);
            if ((int)selectedValue < 2)
            {
                selectedValue = (int)selectedValue + 1;
            }
        }
    }

    protected override void CheckLimits()
    {
        UpdateArrows();
    }
}
