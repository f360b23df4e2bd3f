/*
 * One button of the confirmation dialogue. Every instance registers in a static list on Awake and
 * leaves it on OnDestroy. Selecting any one, by pointer hover, navigation or code, recolours that
 * button as highlighted and clears every other button in the list. Click and submit run DoAction,
 * which here cancels: it plays the cancel sound, then calls the panel's DoAction(false).
 * Subclasses override DoAction to accept instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DialogSubOption : Selectable, IPointerClickHandler, ICancelHandler, ISubmitHandler, IPointerEnterHandler, ISelectHandler, IDeselectHandler, IMoveHandler
{
	[SerializeField]
	protected Image myImage;
	[SerializeField]
	protected Text myText;
	protected bool selected = false;

	/// <summary>
	/// Shared by all instances; SelectOnlyThis walks it so only the chosen button stays
	/// highlighted.
	/// </summary>
	static List<DialogSubOption> panelOptions = new List<DialogSubOption>();

	/// <summary>
	/// Seconds, read by EBDialoguePanel, before a red accept button is enabled again.
	/// </summary>
	public const float WAIT_FOR_ENABLE_ACCEPT_BUTTON = 1.5f;

	protected new void Awake()
    {
		base.Awake();
		if (!panelOptions.Contains(this))
		{
			panelOptions.Add(this);
		}
		LinkComponents();
    }
	void OnDestroy()
    {
		if (panelOptions.Contains(this))
		{
			panelOptions.Remove(this);
		}
		base.OnDestroy();
    }
	protected new void OnEnable()
	{
		base.OnEnable();
		// Re-enabling a button that was selected restores its highlight. Otherwise it shows
		// default colours, but keeps its background when IndexForAcceptOption is 1, because the
		// accept button then carries the error colour.
		if (selected)
		{
			Select();
		}
		else
		{
			if (man.menuManager.dialoguePanel.IndexForAcceptOption != 1)
			{
				myImage.color = Color.clear;
			}
			myText.color = OnSelectPointerClear.defaultTextColor;
		}
	}
    void OnDisable()
	{
		selected = false;
		base.OnDisable();
	}

	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		DoAction();
	}
	protected virtual void DoAction()
	{
		OnCancel();
	}
	void ICancelHandler.OnCancel(BaseEventData eventData)
	{
		OnCancel();
	}

	void OnCancel()
    {
		man.menuManager.PlayCancelSound();
		man.menuManager.dialoguePanel.DoAction(false);
	}
	void ISubmitHandler.OnSubmit(BaseEventData eventData)
	{
		DoAction();
	}
	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		LinkComponents();
		SelectOnlyThis();
	}
	void ISelectHandler.OnSelect(BaseEventData eventData)
	{
		Select();
	}
	void IDeselectHandler.OnDeselect(BaseEventData eventData)
	{
	}

    protected void SelectOnlyThis()
	{
		LinkComponents();
		for (int i = 0; i < panelOptions.Count; i++)
		{
			if (panelOptions[i].Equals(this))
			{
				// With IndexForAcceptOption 1, the accept button takes errorColor instead of the
				// highlight colours.
				if(man.menuManager.dialoguePanel.IndexForAcceptOption == 1 && panelOptions[i] is DialogOptionYes)
                {
					panelOptions[i].myImage.color = OnSelectPointerClear.errorColor;
					panelOptions[i].myText.color = OnSelectPointerClear.defaultTextColor;

				}
                else
                {
					panelOptions[i].myImage.color = OnSelectPointerClear.highlightedImageColor;
					panelOptions[i].myText.color = OnSelectPointerClear.highlightedTextColor;
				}
				panelOptions[i].selected = true;
			}
			else
			{
				// Buttons whose component is disabled keep the disabled text colour.
				panelOptions[i].myText.color = panelOptions[i].enabled ? OnSelectPointerClear.defaultTextColor : OnSelectPointerClear.disabledTextColor;
				panelOptions[i].myImage.color = Color.clear;
				panelOptions[i].selected = false;
			}
		}
	}
	private void LinkComponents()
    {
		if (myImage == null)
		{
			myImage = GetComponent<Image>();
		}
		if (myText == null)
		{
			// When Text is not assigned it is taken from the first child, so the label must be
			// child 0.
			myText = transform.GetChild(0).GetComponent<Text>();
		}
	}
	public override void Select()
	{
		base.Select();
		LinkComponents();
		SelectOnlyThis();
		man.preventNullUISelection.SelectWhenAllowed(this);
		selected = true;
	}
	public void SetSelected(bool value)
	{
		selected = value;
	}

	void IMoveHandler.OnMove(AxisEventData eventData)
	{
		man.menuManager.PlayHighlightSound();
		base.OnMove(eventData);
	}
}
