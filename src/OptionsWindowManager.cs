using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Owns the options window: the current category index, the category panels, and the explicit Up
/// navigation of the go back and reset buttons.
/// </summary>
public class OptionsWindowManager : MonoBehaviour
{
    #region VARIABLES

    /// <summary>
    /// The panel inactive where the categories stay.
    /// This enables the first categories.
    /// </summary>
    [Header ("REQUISITES")]
	public GameObject categoriesParent;
	/// <summary>
	/// Refers to different panels with another kind of options.
	/// </summary>
	public List<SelectableCategory> categories;
	private int currentCategory;
	/// <summary>
	/// The options gameobject.
	/// </summary>
	public GameObject pauseOptionsButton;
	/// <summary>
	/// The main menu gameobject.
	/// </summary>
	public GameObject pausemainMenu;
	/// <summary>
	/// The reset to defaults canvas group.
	/// </summary>
	public Selectable resetToDefaultGO;
	public DialogueOption[] panelOptions;
	public Color disabledTextColor;
	public Selectable schemeOption;

	[Header ("Script Links")]
	/// <summary>
	/// The go to options menu.
	/// </summary>
	public GameObject goBackMenu;
	public Selectable optionsButton;

    #endregion

    #region PROPERTIES

    /// <summary>
    /// A static flag shared by every instance; while it is set, category switching is blocked.
    /// </summary>
    static bool showingDialog = false;
    /// <summary>
    /// Defines if we should throw any input axes.
    /// I use it when any dialog is on screen.
    /// </summary>
    public static bool ShowingDialog
    {
        get
        {
            return showingDialog;
        }
        set
        {
            showingDialog = value;
        }
    }

    #endregion

    #region ENABLE-DISABLE METHODS

    void Awake()
    {
    }

    void Update()
    {
    }

	public static GameObject ActivePanel = null;
    void OnEnable()
	{
		foreach (SelectableCategory category in categories) {
			// Every category is switched on on each enable; hideInConsole is not applied here.
			AllowCategory(category, man.levelsManager.WeAreInMainMenu());
		}
		// Each open starts on the first category, and the other panels are hidden before it is
		// selected.
		currentCategory = 0; //ENABLE THE FIRST CATEGORY
        DisableAllCategories();
		SelectCategory (currentCategory);
    }

	private void AllowCategory(SelectableCategory cat, bool weAreInMainMenu)
    {
		cat.transform.parent.gameObject.SetActive (true);
		cat.gameObject.SetActive (true);
    }

    void HideConsoleDisabledCategories()
    {
        List<SelectableCategory> cats = new List<SelectableCategory>();
        for (int i = 0; i < categories.Count; i++)
        {
            if (categories[i].hideInConsole)
            {
                cats.Add(categories[i]);
            }
        }
        for (int i = 0; i < cats.Count; i++)
        {
            // Removes the hidden categories from the list, so list indices no longer match sibling
            // indices, which Clicked relies on.
            cats[i].transform.parent.gameObject.SetActive(false);
            cats[i].outlinePanelImage.gameObject.SetActive(false);
            int index = categories.IndexOf(cats[i]);
            categories[index].gameObject.SetActive(false);
            categories.RemoveAt(index);
        }
    }

	/// <summary>
	/// Deselects all categories.
	/// </summary>
	void DisableAllCategories()
	{
		for (int i = 0; i < categories.Count; i++) {
			// Skips the current category so SelectCategory can switch its panel on without a
			// flicker.
			if(i != currentCategory){
				categories[i].DeselectCategory();
				categories[i].linkedPanel.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Changes the inspector panel to the next one.
	/// </summary>
	public void RightCategory()
	{
		if(!ShowingDialog){
			int newIndex = currentCategory + 1;
			// Wraps from the last category to the first. Categories whose parent is inactive are
			// skipped by recursion; if every parent is inactive, the recursion never stops.
			if (currentCategory < categories.Count - 1) {
				//if we are not in the last category
				if(categories[newIndex].transform.parent.gameObject.activeInHierarchy){
					//if the next parent is active
					categories[currentCategory].linkedPanel.SetActive(false);
					SelectCategory(newIndex);
				}else{
					//if the next parent is NOT active, continue checking next value
					categories[currentCategory].linkedPanel.SetActive(false);
					// The index moves before the recursive call, so the next call starts from the
					// skipped category.
					currentCategory = newIndex;
					RightCategory();
				}
			} else {
				//if we are in the last category
				//We enable the first category.
				if(categories[0].transform.parent.gameObject.activeInHierarchy){
					SelectCategory(0);
				}else{
					//if the next parent is NOT active, continue checking next value
					currentCategory = 0;
					RightCategory();
				}
			}
		}
		// Navigation is refreshed even while a dialog blocks the switch, so the buttons stay
		// consistent.
		FixGoBackButtonNavigation();
		FixResettoDefaultsButtonNavigation(true);
	}

	/// <summary>
	/// Changes the inspector panel to the previous one.
	/// </summary>
	public void LeftCategory()
	{
		if(!ShowingDialog){
			int newIndex = currentCategory - 1;
			// Wraps from the first category to the last, and skips inactive parents in the same
			// way as RightCategory.
			if (newIndex >= 0) {
				//if we are not in the first category yet
				if(categories[newIndex].transform.parent.gameObject.activeInHierarchy){
					//if the next parent is active
					categories[currentCategory].linkedPanel.SetActive(false);
					SelectCategory(newIndex);
				}else{
					//if the next parent is NOT active, continue checking next value
					categories[currentCategory].linkedPanel.SetActive(false);
					currentCategory = newIndex;
					LeftCategory();
				}
			} else {
				//if we are in the first category
				//We enable the last category.
				if(categories[categories.Count - 1].transform.parent.gameObject.activeInHierarchy){
					categories[currentCategory].linkedPanel.SetActive(false);
					SelectCategory(categories.Count - 1);
				}else{
					//if the next parent is NOT active, continue checking next value
					categories[currentCategory].linkedPanel.SetActive(false);
					currentCategory = categories.Count - 1;
					LeftCategory();
				}
			}
		}
		FixGoBackButtonNavigation();
		FixResettoDefaultsButtonNavigation(true);
	}

        /// <summary>
	/// Selects the assigned option category.
	/// </summary>
	public void SelectCategory(int newCategory = -1){
		man.menuManager.PlayCategorySound ();
		// The old panel is hidden before currentCategory is overwritten, since the index is lost
		// after that.
		categories[currentCategory].linkedPanel.SetActive(false); 
		currentCategory = newCategory;
		categories[currentCategory].linkedPanel.SetActive(true);
		SelectCurrent();
		bool setResetToDefaults = false;
		// Main-menu-only categories count as enabled only while in the main menu.
		bool enableOptions = !categories[currentCategory].allowOnlyInMainMenu
			|| (categories[currentCategory].allowOnlyInMainMenu && man.levelsManager.WeAreInMainMenu());
		if (enableOptions) {
			// The Data category leaves the reset button without an Up link.
			if(categories[currentCategory].category.Equals(OptionsCategories.Data)){
				FixResettoDefaultsButtonNavigation (false);
			}else{
				FixResettoDefaultsButtonNavigation (true);
				setResetToDefaults = true;
			}
		}else{
			FixResettoDefaultsButtonNavigation (true);
		}
		// In pause, the Audio category turns the menu volume off, presumably so volume changes can
		// be heard at their real level; other categories turn it back on.
		if (man.menuManager.IsInPause)
        {
            if (categories[currentCategory].category.Equals(OptionsCategories.Audio))
            {
                man.audioManager.SetVolumeToMenuVolume(false);
            }
            else
            {
                man.audioManager.SetVolumeToMenuVolume(true);
            }
        }
        // The reset button is shown or hidden only for an enabled, non-Data category; otherwise it
        // keeps its previous state.
        if (setResetToDefaults) {
			SetResetToDefaultsButton (categories[currentCategory].hasResetToDefaultsButton);
		}
        FixGoBackButtonNavigation();
        // The panel is switched on again because the calls above may hide it through
        // UnhighlightAllButThis.
        categories[currentCategory].linkedPanel.SetActive(true);
    }

	/// <summary>
	/// Sets the state of the reset to defaults button
	/// </summary>
	/// <param name="newstate">If set to <c>true</c> newstate.</param>
	void SetResetToDefaultsButton(bool newstate){
		resetToDefaultGO.gameObject.SetActive(newstate);
	}

	/// <summary>
	/// Fixes the go back button navigation.
	/// </summary>
	public void FixGoBackButtonNavigation()
	{
		Navigation newNavigation = man.controlsManager.GoBackButton.navigation;
		// Controls with the custom scheme link Up to whichever binding list is visible, keyboard
		// or joystick. With the default scheme, Up goes to the scheme selector.
		if (categories [currentCategory].category == OptionsCategories.Control) {
			if (SchemeOption._IsCustomScheme ()) {
				if (man.controlsManager.keyboardOnDown.gameObject.activeSelf 
					&& man.controlsManager.keyboardOnDown.gameObject.activeInHierarchy) {
					newNavigation.selectOnUp = man.controlsManager.keyboardOnUp;
				} else if (man.controlsManager.joystickOnDown.gameObject.activeSelf 
					&& man.controlsManager.joystickOnDown.gameObject.activeInHierarchy) {
					newNavigation.selectOnUp = man.controlsManager.joystickOnUp;
				}
			} else {
				newNavigation.selectOnUp = schemeOption;
			}
		} else {
			newNavigation.selectOnUp = categories [currentCategory]
				.bottomOptionForGoBackButton;
		}
		// A locked category gives no Up target, so focus cannot enter disabled options.
		if (categories[currentCategory].allowOnlyInMainMenu && !man.levelsManager.WeAreInMainMenu())
        {
            newNavigation.selectOnUp = null;
        }

		// The mode is set to Explicit, because automatic navigation would ignore the links set
		// above.
		newNavigation.mode = Navigation.Mode.Explicit;
		man.controlsManager.GoBackButton.navigation = newNavigation;
	}

	public void FixResettoDefaultsButtonNavigation(bool allowOnUp = true)
	{
		Navigation newNavigation = resetToDefaultGO.navigation;
		// The current category is read through the menu manager's instance, which assumes it is
		// this same object.
		if (!man.menuManager.optionsComp.GetCurrentCategory().category.Equals(OptionsCategories.Control) 
			|| SchemeOption._IsCustomScheme()) {
			newNavigation.selectOnUp = categories [currentCategory].bottomOptionForGoBackButton;
		} else {
			newNavigation.selectOnUp = schemeOption;
		}
		if (!allowOnUp) {
			newNavigation.selectOnUp = null;
		}
		newNavigation.mode = Navigation.Mode.Explicit;
		resetToDefaultGO.navigation = newNavigation;
	}

    /// <summary>
    /// Selects the current option category.
    /// </summary>
    private void SelectCurrent()
    {
        if (categories[currentCategory].enabled && categories[currentCategory].gameObject.activeInHierarchy)
        {
            categories[currentCategory].SelectCategory();
        }
    }

    /// <summary>
    /// When disabled, turns off the selected toggle and hides the current panel.
    /// </summary>
    void OnDisable()
    {
        // A selected toggle is switched off on close, so it is not left on when the window opens
        // again.
        if (EventSystem.current != null)
        {
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                Toggle toggle;
                if ((toggle = EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>()) != null)
                {
                    toggle.isOn = false;
                }
            }
        }
        man.menuManager.SetIsInOptions(false);
		categories[currentCategory].linkedPanel.SetActive(false);
	}

    public void ResetCurrentCategoryToDefaults()
    {
        switch (categories[currentCategory].category)
        {
            case OptionsCategories.None:
                break;
            case OptionsCategories.Language:
                man.optionsManager.ResetLanguageOptions();
                break;
            case OptionsCategories.Game:
                man.optionsManager.ResetGameOptions();
                break;
            case OptionsCategories.Audio:
                man.optionsManager.ResetAudioOptions();
                break;
            case OptionsCategories.Control:
                man.optionsManager.ResetControlsOptions();
                break;
            case OptionsCategories.Data:
                man.optionsManager.ResetDataOptions();
                break;
            case OptionsCategories.Video:
                man.optionsManager.ResetVideoOptions();
                break;
            default:
                man.optionsManager.ResetOptions();
                break;
        }
        // Reload runs after the reset, so every GameOption shows the values that were just
        // restored.
        categories[currentCategory].ReloadOptionsValues();
    }

    public void HideSubPanels()
    {
        man.menuManager.ShowDialogue(false);
    }

	public SelectableCategory GetCurrentCategory(){
		return categories [currentCategory];
	}

	public void SetCurrentCategory(int newCategory){
		currentCategory = newCategory;
	}

    #endregion
}
