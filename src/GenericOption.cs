/*
 * Abstract base for options with a separate value label. It gives subclasses a parameterless
 * ChangeValue and helpers to set that label's text and colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class GenericOption : GameOption, ICancelHandler
{
    [SerializeField]
    private Text valueTextComp = null;

    public abstract void ChangeValue();

    protected void SetValueText(string newValue)
    {
        valueTextComp.text = newValue;
    }

    protected void SetValueTextColor(Color newColor)
    {
        // The option name label follows only when the colour is one of the four shared
        // OnSelectPointerClear text colours; any other colour tints the value label alone.
        if (newColor.Equals(OnSelectPointerClear.errorColor) || newColor.Equals(OnSelectPointerClear.disabledTextColor) || newColor.Equals(OnSelectPointerClear.defaultTextColor) || newColor.Equals(OnSelectPointerClear.highlightedTextColor))
        {
            optionTextComp.color = newColor;
        }
        valueTextComp.color = newColor;
    }
}
