/*
 * A menu button whose click, submit and cancel all play the cancel sound and ask the menu manager
 * to go back. When selected it takes the highlight colours shared from OnSelectPointerClear and
 * clears the highlights on options or level buttons. On deselection, and whenever it is enabled,
 * it returns to a clear image with default text. Pointer enter makes it the EventSystem selection,
 * so mouse and keyboard share one highlight path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class GoBackButton : Selectable, IPointerEnterHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler, IMoveHandler {
	[Header("Requirements")]
	public Image myImage;
	public Text myText;


	void OnEnable () {
		base.OnEnable();
		Deselected();
	}
	public void OnPointerEnter(PointerEventData eventData) {
		EventSystem.current.SetSelectedGameObject(gameObject);
	}
	public void OnPointerClick(PointerEventData eventData) {
		Submited();
	}
	public void OnSelect(BaseEventData eventData) {
		Selected();
	}
	public void OnDeselect(BaseEventData eventData) {
		Deselected();
	}
	public void OnSubmit(BaseEventData eventData) {
		Submited();
	}
	public void OnCancel(BaseEventData eventData) {
		Submited();
	}
	
	void Selected () {
		myImage.color = OnSelectPointerClear.highlightedImageColor;
		myText.color = OnSelectPointerClear.highlightedTextColor;
		// Navigation is a struct, so it is copied, switched to Explicit and assigned back, which
		// also sends OnMove into its per-direction branch.
		Navigation nav = navigation;
		nav.mode = Navigation.Mode.Explicit;
		navigation = nav;
		
		if (man.menuManager.IsInOptions)	GameOption.UnHighlightAllEnabledOptions();
		else LevelButton.DeselectAllLevelButtons();
	}
	void Deselected () {
		myImage.color = Color.clear;
		myText.color = OnSelectPointerClear.defaultTextColor;
	}
	void Submited () {
		man.menuManager.PlayCancelSound();
		man.menuManager.GoBack();
	}

	public void OnMove(AxisEventData eventData) {
		base.OnMove(eventData);

		Selectable target = null;
		if (navigation.mode.Equals(Navigation.Mode.Explicit)) {
			switch (eventData.moveDir) {
				case MoveDirection.Left:
					target = FindSelectableOnLeft();
					break;
				case MoveDirection.Up:
					target = FindSelectableOnUp();
					break;
				case MoveDirection.Right:
					target = FindSelectableOnRight();
					break;
				case MoveDirection.Down:
					target = FindSelectableOnDown();
					break;
				case MoveDirection.None:
				default:
					break;
			}
		} else target = FindSelectable(eventData.moveVector);
		

		// base.OnMove runs first, so the last check means the highlight sound plays only once
		// selection has actually left this button for an active target.
		if (target != null && !target.Equals(this) && !(target is NullPreventionImage) && target.gameObject.activeSelf && target.gameObject.activeInHierarchy && EventSystem.current.currentSelectedGameObject != gameObject) {
			man.menuManager.PlayHighlightSound();
		}
	}


}
