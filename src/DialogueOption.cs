/*
 * Menu entry that, when submitted or clicked, asks the menu manager to open a confirmation
 * dialogue carrying its UnityEvent, localization key and accept index. Selecting it highlights its
 * image and child texts with the OnSelectPointerClear colours, and Select first clears whichever
 * GameOption is active. Pointer enter and exit go through preventNullUISelection so a selection
 * stays recorded after the pointer leaves. Cancel closes an open dialogue, or otherwise leaves the
 * options screen or the pause menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogueOption : Selectable, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ISubmitHandler, ISelectHandler, IDeselectHandler, ICancelHandler, IMoveHandler
{
	public Image myImage;
	/// <summary>
	/// Read on enable to repaint the highlight; cleared on disable and on deselect.
	/// </summary>
	private bool selected;
	/// <summary>
	/// Passed to the dialogue; a value of 1 also sets its last argument to true.
	/// </summary>
	public int indexForAcceptOption;
	public UnityEvent actionToDo;
	public string dialogLocalizationKey;
	public Text myTextComp;

	protected override void Awake()
	{
		if (myTextComp == null)
		{
			myTextComp = GetComponentInChildren<Text>();
		}
		base.Awake();
	}

	private void OnEnable()
	{
		base.OnEnable();
		myImage.color = selected ? OnSelectPointerClear.highlightedImageColor : Color.clear;
		UpdateTextColor();
	}

	private void OnDisable()
	{
		// Clearing selected before hiding means a re-enabled entry starts unhighlighted.
		selected = false;
		base.OnDisable();
		HidePanel();
	}

	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		if (interactable)
		{
			// Selection is handed to preventNullUISelection instead of being done directly.
			man.preventNullUISelection.SelectWhenAllowed(this);
		}
	}

	void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
	{
		// Recorded on exit so this entry can be reselected when nothing else holds focus.
		man.preventNullUISelection.lastSelected = this;
	}

	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if (interactable)
		{
			((ISubmitHandler)this).OnSubmit(new BaseEventData(EventSystem.current));
		}
	}

	void ISelectHandler.OnSelect(BaseEventData eventData)
	{
		if (interactable)
		{
			selected = true;
			myImage.color = OnSelectPointerClear.highlightedImageColor;
			Text[] texts = GetComponentsInChildren<Text>();
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i].color = OnSelectPointerClear.highlightedTextColor;
			}
			Select();
		}
	}

	void IDeselectHandler.OnDeselect(BaseEventData eventData)
	{
		// While a dialogue is showing, the texts keep their highlight colour so the entry that
		// opened it still looks chosen.
		if (!OptionsWindowManager.ShowingDialog)
		{
			Text[] texts = GetComponentsInChildren<Text>();
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i].color = OnSelectPointerClear.defaultTextColor;
			}
		}
		myImage.color = Color.clear;
		selected = false;
	}

	void ISubmitHandler.OnSubmit(BaseEventData eventData)
	{
		if (interactable)
		{
			// Any key-binding capture in progress ends before the dialogue opens.
			if (KeyBindingOption.listeningKey != null)
			{
				KeyBindingOption.StopListening();
			}
			ShowPanel();
		}
	}

	void ICancelHandler.OnCancel(BaseEventData eventData)
	{
		if (OptionsWindowManager.ShowingDialog)
		{
			HidePanel();
		}
		else if (man.menuManager.IsInOptions)
		{
			man.menuManager.PlayCancelSound();
			man.menuManager.ShowOptions(false);
		}
		else
		{
			man.menuManager.PauseMenu(false);
		}
	}

	public void ShowPanel()
	{
		if (interactable && man.menuManager != null)
		{
			ShowDialogue(true);
		}
	}

	public void HidePanel()
	{
		if (man.menuManager != null)
		{
			// Acts only when a dialogue is open: it clears the shared flag and hands selection
			// back to this entry.
			if (OptionsWindowManager.ShowingDialog)
			{
				OptionsWindowManager.ShowingDialog = false;
				man.preventNullUISelection.SelectWhenAllowed(this);
			}
		}
	}

	private void ShowDialogue(bool show)
	{
		man.menuManager.PlayOKSound();
		if (show)
		{

			// The comparison with 1 supplies the last ShowDialogue argument.
			man.menuManager.ShowDialogue(true, actionToDo, indexForAcceptOption, this, dialogLocalizationKey, indexForAcceptOption == 1 ? true : false);
		}
		else
		{
			man.menuManager.ShowDialogue(false, null, -1, null, string.Empty, false);
		}
	}

	public override void Select()
	{
        if (interactable)
        {
			GameOption.DeselectActiveOption();
			base.Select();
		}
	}

	private void UpdateTextColor()
	{
		if(myTextComp != null)
		{
			// Selected takes precedence over interactable; a non-interactable, unselected entry
			// gets the disabled colour.
			myTextComp.color = selected ? OnSelectPointerClear.highlightedTextColor : interactable ? OnSelectPointerClear.defaultTextColor : OnSelectPointerClear.disabledTextColor;
		}
	}

	public void SetInteractable(bool isInteractable)
	{
		interactable = isInteractable;
		// Raycasts are also turned off so a disabled entry ignores the pointer.
		image.raycastTarget = isInteractable;
		UpdateTextColor();
	}

	void IMoveHandler.OnMove(AxisEventData eventData)
	{
		man.menuManager.PlayHighlightSound();
		base.OnMove(eventData);
	}
}
