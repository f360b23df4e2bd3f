/*
 * Accept button of the confirmation dialogue: enabling or disabling the component turns its
 * interactability and colours on or off, confirming calls the panel's DoAction(true), and its
 * label comes from the key picked by IndexForAcceptOption.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DialogOptionYes : DialogSubOption, ISelectHandler, IDeselectHandler
{
	public LocalizedTextMultiple texts;

	void Awake()
	{
		// Needed so DialogSubOption registers this button in the shared list and links its Image
		// and Text.
		base.Awake();
	}

	void OnEnable()
	{
		interactable = true;
		myText.color = OnSelectPointerClear.defaultTextColor;
		base.OnEnable();
	}

	void OnDisable()
	{
		interactable = false;
		myImage.color = Color.clear;
		myText.color = OnSelectPointerClear.disabledTextColor;
		base.OnDisable();
	}

	protected override void DoAction()
	{
		man.menuManager.dialoguePanel.DoAction(true);
	}

	void ISelectHandler.OnSelect(BaseEventData eventData)
    {
		Select();
		base.OnSelect(eventData);
    }
	void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {
		base.OnDeselect(eventData);
    }
	

	public void SetText()
	{
		if(texts != null)
		texts.ChangeVisibleValue(man.menuManager.dialoguePanel.IndexForAcceptOption);
	}

	public override void Select()
	{
		base.Select();
	}
}
