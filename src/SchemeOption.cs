/*
 * Switches between two control schemes, 0 and 1, where 1 counts as custom. Values are read from
 * and written back through the options manager. Each change clamps, applies and saves the scheme,
 * and refreshes the key, Go Back and Reset-to-defaults navigation while the Control category is
 * shown. It then updates the label and the single Joy-Con objects and raises OnSchemeChanged.
 * _IsCustomScheme lets other code ask the scheme option registered on the controls manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SchemeOption : GenericOption, ICancelHandler,
IPointerEnterHandler,
ISubmitHandler,
IMoveHandler 
{

	#region VARIABLES

	public static event Action OnSchemeChanged;

	public LocalizedTextMultiple localizedValues;
    public static bool isSwitchSingleJoy = false;
    public static bool isSwitchLeftJoy = false;

    public GameObject spaceFiller;

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Unlike GetSelectedValue, reading this property stores 0 into a null selectedValue.
    /// </summary>
    private int SelectedValue {
		get{
			if(selectedValue == null){
				selectedValue = 0;
			}
			return (int)selectedValue;
		}
		set{selectedValue = value;}
	}

	#endregion

	#region INHERIT METHODS

	void Awake ()
	{
        base.Awake ();
	}

    void OnEnable()
    {
        // Enables the scheme entries for the current controller type before the stored scheme is
        // read, clamped and shown.
        man.controlsManager.EnableOptionsSchemeForControllerType(man.platformManager.GetControllerType());
        if(selectedValue == null){
            SelectedValue = 0;
        }
        ReloadSelectedValue();
        CheckLimits();
        UpdateNavigations();
        UpdateValueTextComp();
        base.OnEnable(true);
    }

	void ReloadValue ()
	{
		ReloadSelectedValue();
	}

	void ReloadSelectedValue()
	{
		SelectedValue = man.optionsManager.GetControlScheme();
		CheckLimits();
	}

	public override void ChangeValue()
    {
        // Advances from the stored scheme, not the shown one; from 1 the value 2 is clamped back
        // to 1, so this never wraps.
        ChangeValue(man.optionsManager.GetControlScheme() + 1);
    }

    public void ChangeValue(int newValue)
    {
        // Removing the handler before re-adding it also keeps repeated calls from stacking extra
        // registrations of it.
        man.optionsManager.ChangedValueOnOptions -= ReloadValuesOnChange;/**< To avoid infinite recursion */
        SelectedValue = newValue;
        CheckLimits ();
        ApplySelection(true);
        if (man.menuManager.IsInOptions && man.menuManager.optionsComp.GetCurrentCategory().
            category.Equals(OptionsCategories.Control))
        {
            //fixCurrentValueNavigation launchs update navigations!
            UpdateNavigations();
        }
        UpdateValueTextComp ();

        man.controlsManager.SetActiveSingleJoyconObjects(isSwitchSingleJoy);

        /**< To avoid infinite recursion */
        man.optionsManager.ChangedValueOnOptions += ReloadValuesOnChange;

        // Raised only when there are subscribers, since invoking a null event throws.
        if (OnSchemeChanged != null)
        {
            OnSchemeChanged();
        }
    }

    void UpdateNavigations()
    {
        man.controlsManager.fixCurrentValueNavigation(IsCustomScheme());
        man.menuManager.optionsComp.FixGoBackButtonNavigation();
		man.menuManager.optionsComp.FixResettoDefaultsButtonNavigation(true);
    }

    protected override void CheckLimits ()
	{
		EnableArrows();
		SelectedValue = CheckLimitsForAllPlatforms(SelectedValue);
	}

	/// <summary>
	/// Clamps to 0..1 and disables the arrow at the end that was reached; EnableArrows runs first
	/// so that moving off an end re-enables that arrow.
	/// </summary>
	private int CheckLimitsForAllPlatforms(int newValue){
		EnableArrows();
		if (newValue >= 1) {
			if (newValue > 1) {
				newValue = 1;
			}
			DisableArrow(true);
		}else if (newValue <= 0) {
			if (newValue < 0) {
				newValue = 0;
			}
			DisableArrow(false);
		}
		return newValue;
	}

    public override void ChangeValue (bool rightDirection)
    {
        if (KeyBindingOption.listeningKey != null)
        {
            // Stops any pending key capture before the scheme changes.
            KeyBindingOption.StopListening();
        }
        int newValue = rightDirection ? man.optionsManager.GetControlScheme() + 1 : man.optionsManager.GetControlScheme() - 1;
        ChangeValue(newValue);
        base.ChangeValue (rightDirection);
    }

    private void ApplySelection(bool save)
	{
		man.optionsManager.ApplyControlScheme(SelectedValue, save);
	}

	#endregion

	#region INTERFACE IMPLEMENTATION

	public override void UpdateValueTextComp ()
	{
		localizedValues.ChangeVisibleValue(SelectedValue);
    }

	// a get to acess the value. If null, returns 0.
	public int GetSelectedValue(){
        if( selectedValue == null ) return 0;
		return SelectedValue;
	}

	public override void ReloadValues(){
		ReloadValue ();
	}

	public bool IsCustomScheme(){
		return SelectedValue.Equals(1);
	}

    /// <summary>
    /// Returns false when the controls manager has no scheme option.
    /// </summary>
    public static bool _IsCustomScheme()
    {
        if (man.controlsManager.schemeOption != null)
        {
            return man.controlsManager.schemeOption.IsCustomScheme();
        }
        return false;
    }

	#endregion
}
