using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One tab in the options window. A static click flag separates pointer selection from keyboard or
/// gamepad selection.
/// </summary>
public class SelectableCategory : OnSelectPointerClear, ISelectHandler,//When selecting
ICancelHandler,//Cancel
IPointerUpHandler, IPointerDownHandler
{
    /// <summary>
    /// A static registry of live categories, used to highlight one tab and hide the other panels.
    /// </summary>
    static List<SelectableCategory> enabledCategories = new List<SelectableCategory>();
    public bool hideInConsole = false;
    public bool allowOnlyInMainMenu = false;
    public bool hasResetToDefaultsButton = true;
	/// <summary>
	/// Determines which will be the options object that goes on the left of GO BACK button.
	/// </summary>
	public Selectable bottomOptionForGoBackButton;
	/// <summary>
	/// Enumerator that defines what option script will be called.
	/// </summary>
	public OptionsCategories category;
	/// <summary>
	/// The text that will appear when the category is disabled.
	/// </summary>
	public GameObject warningText;

	public Image outlinePanelImage;

	Navigation newNavigation;

	void Awake ()
	{
		LinkComponents ();
        if (!enabledCategories.Contains(this))
        {
            enabledCategories.Add(this);
        }
        // Sets the shared flag for all categories, which re-enables selection through OnSelect.
        confirmedClick = true;
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
	{
		// During a pointer press the flag is false, so the tab changes only on release, through
		// Clicked.
		if(confirmedClick)
		{
            SelectThis();//I select myself
		}
	}

    public void Clicked()
    {
        // The sibling index is used as the category index, which holds only while the list follows
        // hierarchy order.
        man.menuManager.SetCurrentCategory(transform.GetSiblingIndex());
        SelectThis();
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (!confirmedClick)
        {
            confirmedClick = true;
            Clicked();
        }
    }

    void OnEnable()
	{
		base.OnEnable ();
	    // The tab that is already current is highlighted on enable, so it does not stay
	    // unhighlighted until clicked.
	    if (man.menuManager.optionsComp.GetCurrentCategory().Equals(this))
	    {
            UnhighlightAllButThis();//For the first panel on keyboard/steam mode, so it won't stay active till click on it
        }
    }

	void OnDisable(){
		selected = false;
		base.OnDisable ();
	}
	
	void FirstSelectable()
	{
        if (man.preventNullUISelection.lastSelected != null)
        {
            Selectable option = man.preventNullUISelection.lastSelected.GetComponentInChildren<Selectable>();
			Selectable[] opts = linkedPanel.GetComponentsInChildren<Selectable>();
			int i = 0;
			// The search starts from the panel's first Selectable, which replaces the value found
			// just above; an empty panel throws here.
			option = opts[i];
			// Steps past this tab's own object and stops at a NullPreventionImage or at the end of
			// the array.
			while((option.gameObject).Equals(gameObject) && (i < opts.Length) && !(option is NullPreventionImage))
			{
				option = opts[i];
				i++;
			}
			// Selection changes only if the target differs from the current one, which avoids
			// extra select events.
			if(!(option.gameObject).Equals(EventSystem.current.currentSelectedGameObject))
			{
				man.preventNullUISelection.SelectWhenAllowed(option);
			}
			if(category.Equals(OptionsCategories.Data))
			{
				// The Data panel clears the static selected option, so no previous GameOption
				// stays active.
				GameOption.selectedOption = null;
			}
		}
		OptionsWindowManager.ActivePanel = linkedPanel;
    }

    void OnSelected()
	{
		UnhighlightAllButThis();
		if(linkedPanel != null)
		{
			linkedPanel.SetActive(true);
		}
		SetOptionsForPanel(!allowOnlyInMainMenu
			|| (allowOnlyInMainMenu && man.levelsManager.WeAreInMainMenu()));
	}

    void OnDestroy(){
		enabledCategories.Remove (this);
    }

    void SetOptionsForPanel(bool optionsAllowed){
		for (int i = 0; i < linkedPanel.transform.childCount; i++) {
			GameObject child = linkedPanel.transform.GetChild (i).gameObject;
			if (!child.Equals (warningText)) {
				Selectable comp = child.GetComponent<Selectable> ();
				if (comp != null) {
					// Interactable is toggled only when the component's interactable state differs from
					// the wanted value.
					if (comp.interactable != optionsAllowed) {
						comp.interactable = optionsAllowed;
					}
				}
				DialogueOption panelOptionComp = child.GetComponent<DialogueOption> ();
				if (panelOptionComp != null) {
					panelOptionComp.SetInteractable (optionsAllowed);
				}
				GameOption gameOptionComp = child.GetComponent<GameOption> ();
				if (gameOptionComp != null) {
					gameOptionComp.enabled = optionsAllowed;
				}
				if (warningText != null) {
					warningText.SetActive (!optionsAllowed);
				}
				// Runs once for each child, always with the same value.
				man.menuManager.optionsComp.resetToDefaultGO.gameObject.SetActive(hasResetToDefaultsButton);
			}
		}
		// A locked panel clears Up and Right on the go back button. newNavigation starts from the
		// button's current navigation.
		if (!optionsAllowed) {
			newNavigation = man.controlsManager.GoBackButton.navigation;
			newNavigation.selectOnUp = null;
			newNavigation.selectOnRight = null;
		} else {
			//Fix the go back button navigation:
			man.menuManager.optionsComp.FixGoBackButtonNavigation();
			newNavigation = man.controlsManager.GoBackButton.navigation;
			newNavigation.selectOnRight = man.menuManager.optionsComp.resetToDefaultGO;
		}
		// Assigned last, after FixGoBackButtonNavigation, so this navigation builds on the one that
		// call set.
		man.controlsManager.GoBackButton.navigation = newNavigation;
	}

    void ICancelHandler.OnCancel(BaseEventData eventData)
	{
		Deselect ();
		linkedPanel.transform.parent.gameObject.SetActive (false);
	}

    /// <summary>
    /// Sets the category text visible.
    /// </summary>
    /// <param name="newState">If set to <c>true</c> new state.</param>
    public void SetCategoryTextVisible(bool newState)
    {
        if (myTextComp == null)
        {
            myTextComp = GetComponentInChildren<Text>();
        }
        if (myTextComp != null)
        {
            myTextComp.enabled = newState;
        }
    }
    /// <summary>
    /// Sets the default colors for the category.
    /// </summary>
    public void SetToDefault()
    {
        if (myTextComp == null)
        {
            myTextComp = GetComponentInChildren<Text>();
        }
        myTextComp.enabled = false;
    }

    #region INTERFACE IMPLEMENTATION

    /// <summary>
    /// Selects the category.
    /// </summary>
    public void SelectCategory()
	{
		if (KeyBindingOption.listeningKey != null) {
			KeyBindingOption.StopListening();
		}
		UnhighlightAllButThis ();
        // Forces selection even while a pointer press is still pending.
        SelectThis(true);
	}

	/// <summary>
	/// Deselects the category.
	/// </summary>
	public void DeselectCategory()
	{
        Deselect();
	}

	public void ReloadOptionsValues(){
		GameOption[] gameoptions = FindObjectsOfType<GameOption>();
		foreach(GameOption gameOption in gameoptions){
			gameOption.ReloadValues();
		}
	}

    #endregion

    private void SelectThis(bool force = false)
    {
        if (confirmedClick || force)
        {
            OnSelected();
            if (!allowOnlyInMainMenu
                || (allowOnlyInMainMenu && man.levelsManager.WeAreInMainMenu()))
            {
                FirstSelectable();
            }
            else
            {
                // Locked categories send focus to the go back button, since their options cannot
                // be used.
                man.preventNullUISelection.SelectWhenAllowed(man.controlsManager.GoBackButton);
            }
        }
    }

    private static bool confirmedClick = false;

    /// <summary>
    /// Unhighlights all button (and panels) but this one.
    /// </summary>
    public override void UnhighlightAllButThis()
    {
        if (enabledCategories != null)
        {
            foreach (SelectableCategory cat in enabledCategories)
            {
                cat.SetHighlight(cat.Equals(this));
                if (cat.linkedPanel != null)
                {
                    cat.linkedPanel.SetActive(cat.Equals(this));
                }
            }
        }
    }

    protected override void LinkComponents()
    {
        if (this != null)
        {
            if (myTextComp == null)
            {
                myTextComp = GetComponent<Text>();
            }
            if (image == null)
            {
                image = GetComponent<Image>();
            }
        }
    }
    protected override void SetHighlight(bool highlighted)
    {
        if (image == null)
        {
            LinkComponents();
        }
        if (image != null && image.enabled != highlighted)
        {
            image.enabled = highlighted;
        }
        if (outlinePanelImage != null)
        {
            outlinePanelImage.enabled = highlighted;
        }
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // Pointer down clears the shared flag, so the OnSelect that follows is ignored until
        // pointer up confirms the click.
        confirmedClick = false;
    }
}
