/*
 * Ties a Unity Slider to a stored float option. Arrow input moves by exactly one step through
 * ForceStep, while RecalculateValue snaps the slider's current value to the nearest multiple of
 * step. Both paths go through SliderValueChanged. It clamps to the slider's range and writes the
 * value back to the slider. It plays a sound and invokes actionToLaunch only when the value
 * changed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderOption : GameOption, ICancelHandler,//Cancel
                                        IPointerEnterHandler//EnterPointer
{
	public Slider mySlider;
	public float step = 1;
	public bool intNumbers;

    [Header("SWITCH parameters:")]
    public bool forceIntegerStepOnSwitch;

    float SelectedValue
	{
		get
		{
			return (float)selectedValue;
		}
		set
		{
			selectedValue = value;
		}
	}
    float oldValue = 0.0f;

    void OnEnable()
    {
        ReloadValues();
        base.OnEnable(true);
    }
    void OnDisable()
    {
        base.OnDisable();
    }
    public override void ChangeValue(bool rightDirection)
    {
        ForceStep(rightDirection);
    }

    private void CheckMinMax()
    {
        // Any value above max becomes max; any value below min, or approximately equal to it,
        // becomes min.
        if (Mathf.Approximately(SelectedValue, mySlider.maxValue + step) || SelectedValue > mySlider.maxValue)
        {
            SelectedValue = mySlider.maxValue;
        }
        if (Mathf.Approximately(SelectedValue, mySlider.minValue) || SelectedValue < mySlider.minValue)
        {
            SelectedValue = mySlider.minValue;
        }
    }

    public override void UpdateValueTextComp()
    {
        if (intNumbers)
        {
            mySlider.value = Mathf.Round(SelectedValue);
        }
        else
        {
            mySlider.value = SelectedValue;
        }
    }

    public void RecalculateValue()
    {
        SliderValueChanged(mySlider.value, false);
        UpdateValueTextComp();
    }

    private void SliderValueChanged(float newValue, bool force_step = false)
    {
        oldValue = SelectedValue;
        // force_step skips snapping, so stepped values are kept exactly as computed.
        if (newValue % step != 0 && !force_step)
        {
            AdjustValueToNearestStep(newValue);
        }
        else
        {
            SelectedValue = newValue;
        }
        CheckMinMax();
        mySlider.value = SelectedValue;
        if (!oldValue.Equals(SelectedValue))
        {
            man.menuManager.PlayOKSound();
            actionToLaunch.Invoke(SelectedValue);
        }
    }

    private void AdjustValueToNearestStep(float rawValue)
    {
        // Floor(raw/step)/invertedStep gives the multiple of step at or below raw. With step 0.5
        // and raw 1.3, floor(2.6)=2 gives 1.0 and 1.5; distances 0.3 and 0.2 pick 1.5. Equal
        // distances pick the upper value.
        float invertedStep = 1 / step;
        float new_float_value1 = Mathf.Floor(rawValue / step) / invertedStep;
        float new_float_value2 = new_float_value1 + step;

        float distanceToValue1 = rawValue - new_float_value1;
        float distanceToValue2 = new_float_value2 - rawValue;
        if (distanceToValue1 < distanceToValue2)
        {
            SelectedValue = new_float_value1;
        }
        else
        {
            SelectedValue = new_float_value2;
        }
    }

    public override void ReloadValues()
	{
		SelectedValue = float.Parse(man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName));
		UpdateValueTextComp();
	}

	public override void ChangeValueAndApply(bool rightDirection)
	{
		ChangeValue(rightDirection);
		// Invokes actionToLaunch again with the current value, so it runs even when the step left
		// the value unchanged, as at max.
		actionToLaunch.Invoke(selectedValue);
	}

	protected override void SubmitThis()
	{
		ChangeValueAndApply(true);
	}

    public void ForceStep(bool right)
    {
        float newValue = right ? SelectedValue + step : SelectedValue - step;
        SliderValueChanged(newValue, true);
    }

    /// <summary>
    /// Left empty; range limits are handled in CheckMinMax.
    /// </summary>
    protected override void CheckLimits()
    {

    }
}
