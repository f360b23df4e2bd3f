/*
 * A menu entry that opens its dialogue panel on submit or click, selects inside it and sets
 * OptionsWindowManager.ShowingDialog; disabling the entry closes the panel and returns selection
 * to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuElementWithDialogue : OnSelectPointerClear, IPointerEnterHandler, ISubmitHandler, ISelectHandler, IPointerClickHandler, ICancelHandler, IDeselectHandler, IMoveHandler {
	public GameObject panelDialogue;
	public Toggle myValueToggleComp;


	public void ShowPanel () {
		if (man.menuManager != null) {
			man.menuManager.SetPanelVisible(panelDialogue, true);
			man.menuManager.SelectPanel(panelDialogue);
			OptionsWindowManager.ShowingDialog = true;
		}
	}

	public void HidePanel () {
		// The ShowingDialog check makes this a no-op when no dialogue is open, so OnDisable does
		// not steal selection.
		if (man.menuManager != null && OptionsWindowManager.ShowingDialog) {
			man.menuManager.SetPanelVisible(panelDialogue, false);
			OptionsWindowManager.ShowingDialog = false;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

	}


	public void OnSubmit(BaseEventData eventData) {
		ShowPanel();
	}
	
	public void OnPointerClick(PointerEventData eventData) {
		OnSubmit(new BaseEventData(EventSystem.current));
	}

	protected override void OnDisable() {
		HidePanel();
		base.OnDisable();
	}
}
