/*
 * Abstract base for a row in the options menu. The base reads the row's value as an integer from
 * the options manager's dictionary, steps it with left and right input, and applies it by invoking
 * actionToLaunch with it. All rows share the static enabledOptions list and the single
 * selectedOption. SelectedThis makes a row current and repaints every enabled row, while Deselect
 * and the static helpers clear the selection. Rows listen to ChangedValueOnOptions only while
 * enabled, so the value they show follows changes made elsewhere. Subclasses supply the value text
 * and CheckLimits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public abstract class GameOption : MonoBehaviour, ICancelHandler, IPointerEnterHandler, ISubmitHandler, IMoveHandler, IPointerClickHandler, IPointerExitHandler, IDeselectHandler
{
	public string optionText;
	public Text optionTextComp;
	/// <summary>
	/// Boxed current value passed to actionToLaunch; the base ReloadValues stores an int here.
	/// </summary>
	internal object selectedValue;
    /// <summary>
    /// Static, so one Go Back toggle lookup is shared by all rows.
    /// </summary>
    protected static Toggle GoBackButton;
    public UnityEventWithParam actionToLaunch;
    public string dictionaryOptionName = string.Empty;

    [Serializable]
    public class UnityEventWithParam : UnityEvent<object>
    {
    }

    /// <summary>
    /// Rows that are currently enabled. It is filled in OnEnable, emptied in OnDisable and walked
    /// when highlighting.
    /// </summary>
    public static List<GameOption> enabledOptions = new List<GameOption>();
    public static GameOption selectedOption = null;
    public Image myImage;
    public Selectable myselectable;
    public UpdateOptionValue mainValue;
    public bool selected = false;
    [SerializeField]
    bool visibleInConsole = true;

    [SerializeField]
    protected Text leftArrow, rightArrow;

    protected void Awake()
    {
        if(GoBackButton == null)
        {
            FindGoBackButton();
        }

        if(myImage == null)
        {
            myImage = GetComponent<Image>();
        }

        if(myselectable == null)
        {
            myselectable = GetComponent<Selectable>();
        }
    }
    /// <summary>
    /// Unity calls only the parameterless OnEnable; the overload lets subclasses skip reloading the
    /// value.
    /// </summary>
    void OnEnable()
    {
        OnEnable(true);
    }
    protected virtual void OnEnable(bool reloadValues = true)
	{
        // A row is visible when it is marked for consoles or when the build is not Xbox One,
        // Switch or PS4. For example, on Switch with visibleInConsole false the row is hidden,
        // while on any other platform it always shows.
        bool visible = visibleInConsole && (man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.XBOXONE) || man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.SWITCH) || man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.PS4))
        || !(man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.XBOXONE) || man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.SWITCH) || man.platformManager.buildPlatform.Equals(PlatformButtonsManager.PlatformType.PS4));

        if (!visible)
        {
            // Before hiding, the row below loses its up link back to this row, so navigation does
            // not land on an inactive row. Nothing is changed when selectOnDown is not assigned.
            if (mainValue.navigation.selectOnDown != null && mainValue.navigation.selectOnDown.navigation.selectOnUp == mainValue)
            {
                var newnav = mainValue.navigation.selectOnDown.navigation;
                newnav.selectOnUp = null;
                mainValue.navigation.selectOnDown.navigation = newnav;
            }
        }

        // Deactivating here runs OnDisable, which unsubscribes the row and drops it from
        // enabledOptions.
        gameObject.SetActive(visible);

		if(reloadValues) ReloadValuesOnChange();

        // Removing before adding keeps the handler subscribed only once, even when OnEnable runs
        // repeatedly.
        man.optionsManager.ChangedValueOnOptions -= ReloadValuesOnChange;
        man.optionsManager.ChangedValueOnOptions += ReloadValuesOnChange;

        // Restores the highlight when a panel reopens while this row is still selectedOption.
        SetHighlighted(selectedOption != null && selectedOption.Equals(this));

		if(enabledOptions.Contains(this) == false)
			enabledOptions.Add(this);
	}
	protected void OnDisable()
    {
        man.optionsManager.ChangedValueOnOptions -= ReloadValuesOnChange;

        // Texts are reset to the default colour so a highlighted row does not reappear
        // highlighted.
        Text[] texts = GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].color = OnSelectPointerClear.defaultTextColor;
        }

		enabledOptions.Remove(this);
		// Disabling the selected row clears the shared selection, so no hidden row stays current.
		if(selectedOption != null && selectedOption.Equals(this))
		{
			selectedOption.Deselect();
			selectedOption = null;
		}
		selected = false;
    }
	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		if (myselectable != null)
		{
			// While KeyBindingOption.listeningKey is set, hovering does not move the selection.
			if(KeyBindingOption.listeningKey == null)
            {
				man.preventNullUISelection.SelectWhenAllowed(myselectable);
			}
		}
        else
        {
			if (KeyBindingOption.listeningKey == null)
			{
				man.preventNullUISelection.SelectWhenAllowed(mainValue);
			}
		}
	}

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        // Leaving with the pointer records this row as the last selection, using mainValue when
        // myselectable is missing.
        if(myselectable == null)
        {
            man.preventNullUISelection.lastSelected = mainValue;
        }
        else
        {
            man.preventNullUISelection.lastSelected = myselectable;
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		SubmitThis();
	}
	void ISubmitHandler.OnSubmit(BaseEventData eventData)
	{
		SubmitThis();
	}
	void ICancelHandler.OnCancel(BaseEventData eventData)
	{
		// Cancel on any row closes the options menu.
		man.preventNullUISelection.AllowNullSelection();
		man.menuManager.ShowOptions(false);
	}

	void IMoveHandler.OnMove(AxisEventData eventData)
	{
        OnMove(eventData);
	}
    protected virtual void OnMove(AxisEventData eventData)
    {
        Selectable ret = null;
        // Left and Right step the value one way or the other without applying it. Up and Down ask
        // myselectable for a neighbour in the move direction. If there is one, this row drops its
        // selected flag, the highlight sound plays and the neighbour is selected. With no
        // neighbour, at the end of the list, nothing happens.
        switch (eventData.moveDir)
        {
            case MoveDirection.Left:
                ChangeValue(false);
                break;
            case MoveDirection.Up:
                ret = myselectable.FindSelectable(eventData.moveVector);
                if (ret != null)
                {
                    selected = false;
                }
                break;
            case MoveDirection.Right:
                ChangeValue(true);
                break;
            case MoveDirection.Down:
                ret = myselectable.FindSelectable(eventData.moveVector);
                if (ret != null)
                {
                    selected = false;
                }
                break;
            case MoveDirection.None:
                break;
            default:
                break;
        }
        if (ret != null)
        {
            man.menuManager.PlayHighlightSound();
            ret.Select();
        }
    }

    public void SelectedThis()
    {
        if(selectedOption != null)
        {
            selectedOption.Deselect();
        }

        selectedOption = this;
        selected = true;
        HighlightOnlySelectedOption();

        CheckLimits(); //In case there are two options are replicating values

        // mainValue is preferred over myselectable as the UI element that takes focus.
        if (mainValue != null) man.preventNullUISelection.SelectWhenAllowed(mainValue);
        else if (myselectable != null) man.preventNullUISelection.SelectWhenAllowed(myselectable);
    }
    protected virtual void SubmitThis()
	{
		// Click and submit both re-read the stored value first, then step it right, apply it and
		// refresh the text.
		ReloadValues();
		ChangeValueAndApply(true);
		UpdateValueTextComp();
	}
    protected void FindGoBackButton()
    {
        // The lookup is by object name and runs only while the shared reference is null.
        if (GoBackButton == null)
        {
            GameObject goback;
            if (goback = GameObject.Find("Go Back Button"))
            {
                GoBackButton = goback.GetComponent<Toggle>();
            }
        }
    }

    protected void ReloadValuesOnChange()
    {
        ReloadValues();
        UpdateValueTextComp();
    }
    public virtual void ReloadValues()
	{
        // The stored dictionary string must be integer text. For example, "3" becomes a boxed 3,
        // while other text makes int.Parse throw FormatException.
        selectedValue = int.Parse(man.optionsManager.GetTextOptionDictionaryValue(dictionaryOptionName));
	}
	public virtual void ChangeValueAndApply(bool rightDirection)
	{
		ChangeValue(rightDirection);
		actionToLaunch.Invoke(selectedValue);
		UpdateValueTextComp();
	}
	public virtual void ChangeValue(bool rightDirection)
	{
		// The base leaves selectedValue unchanged and only plays the OK sound.
		man.menuManager.PlayOKSound();
	}
    public abstract void UpdateValueTextComp();
    protected abstract void CheckLimits();

	public virtual void SetHighlighted(bool highlight, bool errorColor = false)
	{
        // errorColor takes precedence over highlight for the label and for every child text,
        // inactive ones included.
        if (errorColor)
        {
            optionTextComp.color = OnSelectPointerClear.errorColor;
        }
        else
        {
            optionTextComp.color = highlight ? OnSelectPointerClear.highlightedTextColor : OnSelectPointerClear.defaultTextColor;
        }

        Text[] texts = GetComponentsInChildren<Text>(true);
        for (int i = 0; i < texts.Length; i++)
        {
            if (errorColor)
            {
                texts[i].color = OnSelectPointerClear.errorColor;
            }
            else if(highlight)
            {
                texts[i].color = OnSelectPointerClear.highlightedTextColor;
            }
            else
            {
                texts[i].color = OnSelectPointerClear.defaultTextColor;
            }
        }

        myImage.color = highlight ? OnSelectPointerClear.highlightedImageColor : Color.clear;

        // GetComponentsInChildren lists the row's own Image first when it has one. Index 0
        // therefore gets the background colour, and later images get the text colours or white.
        Image[] images = GetComponentsInChildren<Image>();
        for (int i = 0; i < images.Length; i++)
        {
            if (i == 0)
            {
                images[i].color = highlight ? OnSelectPointerClear.highlightedImageColor : Color.clear;
            }
            else
            {
                images[i].color = highlight ? OnSelectPointerClear.highlightedTextColor : Color.white;
            }
        }

		if (highlight)
		{
			// Highlighting needs mainValue or myselectable to move UI focus to; with neither, it
			// throws.
			if (mainValue == null && myselectable == null)
			{
				throw new Exception("A value or selectable has to be assigned for the option to work properly");
            }
			if (mainValue != null)
			{
				man.preventNullUISelection.SelectWhenAllowed(mainValue);
			}
			else
			{
				man.preventNullUISelection.SelectWhenAllowed(myselectable);
			}
		}

        CheckLimits();
    }

    private void HighlightOnlySelectedOption()
	{
		foreach (GameOption option in enabledOptions)
		{
			if (option.Equals(selectedOption))
			{
				// The selected row shows errorColor when this row is a KeyBindingOption whose
				// GetElementID is negative.
				option.SetHighlighted(true, this is KeyBindingOption && ((KeyBindingOption)this).GetElementID() < 0);
				KeyBindingOption keyBindingOpt;
				if (keyBindingOpt = option.gameObject.GetComponent<KeyBindingOption>())
				{
					keyBindingOpt.Selected(false);
				}
			}
			else
			{
				// Other rows keep the error text colour while their background image still holds
				// errorColor.
				option.SetHighlighted(false, option.myImage.color.Equals(OnSelectPointerClear.errorColor));
				KeyBindingOption keyBindingOpt;
				if (keyBindingOpt = option.gameObject.GetComponent<KeyBindingOption>())
				{
					keyBindingOpt.DeselectThis();
				}
			}

            option.CheckLimits();
		}
	}

    public static void UnHighlightAllEnabledOptions()
    {
		// Nothing is cleared while the linked levels panel is active.
		if (man.menuManager.levelsPanelButton.linkedPanel.activeSelf == false && man.menuManager.levelsPanelButton.linkedPanel.activeInHierarchy == false)
		{
			foreach (GameOption option in enabledOptions)
			{
				option.Deselect();
				option.SetHighlighted(false);

				KeyBindingOption keyBindingOpt;
				if (keyBindingOpt = option.gameObject.GetComponent<KeyBindingOption>())
				{
					keyBindingOpt.DeselectThis();
				}
			}
			if (selectedOption != null)
			{
				selectedOption.Deselect();
			}
			selectedOption = null;
		}

    }
	void IDeselectHandler.OnDeselect(BaseEventData eventData)
	{
        OnDeselect();
    }

    protected virtual void OnDeselect()
    {
        Deselect();
    }

    public void Deselect()
    {
        SetHighlighted(false);
        selected = false;

        KeyBindingOption keyBindingOpt;
        if (keyBindingOpt = GetComponent<KeyBindingOption>())
        {
            keyBindingOpt.DeselectThis();
        }
    }
    /// <summary>
    /// When a row is current, only that row is cleared; otherwise every enabled row is
    /// unhighlighted.
    /// </summary>
    public static void DeselectActiveOption()
    {
        if (selectedOption != null)
        {
            selectedOption.Deselect();
            selectedOption.SetHighlighted(false);
            selectedOption = null;
        }
        else
        {
            UnHighlightAllEnabledOptions();
        }
    }

    protected void EnableArrows()
    {
        // Arrow colours follow the row's selected flag.
        rightArrow.color = selected ? OnSelectPointerClear.highlightedTextColor : OnSelectPointerClear.defaultTextColor;
        leftArrow.color = selected ? OnSelectPointerClear.highlightedTextColor : OnSelectPointerClear.defaultTextColor;
    }
    protected void DisableArrow(bool disableRightArrow)
    {
        // The dimmed arrow keeps the current colour at 30% alpha. DisableArrow(true) dims the
        // right arrow and leaves the left one at full strength, and DisableArrow(false) does the
        // reverse.
        Color color = selected ? OnSelectPointerClear.highlightedTextColor : OnSelectPointerClear.defaultTextColor;
        Color onDisableColor = color;
        onDisableColor.a = 0.3f;

        rightArrow.color = disableRightArrow ? onDisableColor : color ;
        leftArrow.color = disableRightArrow ? color : onDisableColor;
    }
}
