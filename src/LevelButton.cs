using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Entry in the level-select list. All interactable instances that have been enabled are tracked in
/// a static list so one can be highlighted while the rest are cleared.
/// </summary>
public class LevelButton : OnSelectPointerClear, IPointerEnterHandler, ISubmitHandler, ISelectHandler, IPointerClickHandler, ICancelHandler, IPointerExitHandler, IDeselectHandler, IMoveHandler {
	private static OnSelectPointerClear levelsButton;
	private static float timeToCloseLevelsPanel = 0.01f;

	public int levelIndexToLoad;
	static List<LevelButton> activeLevels = new List<LevelButton>();

	Text text;

	
	protected void Awake() {
		base.Awake();
		text = transform.GetComponentInChildren<Text>();
		image = GetComponent<Image>();
	}


	void OnEnable() {
		base.OnEnable();

		// Resets colours unless this is the currently active selectable, which keeps its highlight
		// across re-enable.
		if (image && text && activeSelectable != this) {
			image.color = Color.clear;
			text.color = defaultTextColor;
		}

		if (interactable) {
			// Guarded so re-enabling the same button never adds a duplicate entry; disabled
			// buttons are never added and only get the disabled colour.
			if (!activeLevels.Contains(this))	activeLevels.Add(this);
		} else SetDisabledColor();

		if (selected)	SetHighlight(true);
	}

	void OnDisable() {
		// Moves selection to the active options panel before this button goes away, so the event
		// system is not left pointing at a disabled object.
		man.menuManager.SelectPanel(OptionsWindowManager.ActivePanel);
		base.OnDisable();
		selected = false;
		activeLevels.Remove(this);
	}

	// on mouse enter:
	public void OnPointerEnter(PointerEventData eventData) {
		if (EventSystem.current.currentSelectedGameObject == null || (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.Equals(gameObject))) SelectThis();
	}
	void SelectThis() {
		Select();
	}

	// on mouse exit:
	public void OnPointerExit(PointerEventData eventData) {
		// Remembered so selection can return here if the pointer leaves onto nothing.
		man.preventNullUISelection.lastSelected = this;
		selected = false;
	}

	// mouse click:
	public void OnPointerClick(PointerEventData eventData) {
		DoAction();
	}

	// on select:
	public void OnSelect(BaseEventData eventData) {
		SelectThis();
	}

	// on deselect:
	public void OnDeselect(BaseEventData eventData) {
		base.OnDeselect(eventData);
	}

	// submit:
	public void OnSubmit(BaseEventData eventData) {
		DoAction();
	}

	// cancel:
	public void OnCancel(BaseEventData eventData) {
		man.menuManager.PlayCancelSound();
		man.menuManager.SetPanelVisible(man.menuManager.levelsPanelButton.linkedPanel, false);
	}
	
	protected void DoAction() {
		man.menuManager.PlayOKSound();
		// The panel is hidden even when the button is not interactable or a scene is already
		// loading.
		man.menuManager.SetPanelVisible(man.menuManager.levelsPanelButton.linkedPanel, false);

		// if this is interactible, and we're not already loading a new scene, then do the actual load level function:
		if (interactable && !LevelsManager.loadingScene) {

			// levels 3 and 4 are loaded with the "origin" param set:
			bool origin = false;
			// Only level indices 3 and 4 pass origin as true; every other index passes false.
			if (levelIndexToLoad == 3 || levelIndexToLoad == 4)	origin = true;

			man.levelsManager.UnloadActiveSceneAndLoadScene(levelIndexToLoad, man.levelsManager.GetActiveSceneIndex(), origin, false);
		}
		
		selected = false;
	}
	
	/// <summary>
	/// Polls each frame until the pointer is over something or over the levels panel; if that does
	/// not happen within timeToCloseLevelsPanel seconds, selection returns to the levels button.
	/// </summary>
	IEnumerator CloseLevelsPanelIfOutside() { 
		PointerEventData pointer = new PointerEventData (EventSystem.current);															// make a new pointer event data

		float t = 0;
		while (!pointer.pointerEnter && !pointer.hovered.Contains (transform.parent.gameObject)) {									// while we're not pointing at anything, and not hovering the levels panel,
			if (t >= timeToCloseLevelsPanel) {																						// if t >= the time to close the levels panel,
				EventSystem.current.SetSelectedGameObject (levelsButton.gameObject);												// set the selected game object to the levels button
				break;																												// break out of the loop, short circuting the rest of the coroutine
			}
			t += Time.deltaTime;																									// add time elapsed this frame to t

			// A fresh PointerEventData is built every frame before the loop condition is checked
			// again.
			pointer = new PointerEventData (EventSystem.current);																	// re-make the pointer event data every frame, and continue the loop
			yield return null;
		}

		// Clears the shared coroutine handle so a new one can be started.
		coroutine = null;																											// finally, if this coroutine ended, unset the top level coroutine variable
	}

	
	// highlights this button and unhighlights all other levels in the selectables list:
	public void HighlightOnlyThis() {
		foreach (LevelButton level in activeLevels) {																				// loop through all of the possible levels
			level.SetHighlight(level.Equals(this));																					// set the highlight of each level, true for this
			level.selected = level.Equals(this);																					// set the selected boolean
		}
	}
	protected override void SetHighlight(bool highlighted) {
		image.color = highlighted ? highlightedImageColor : Color.clear;															// set image color, and text color
		text.color = highlighted ? highlightedTextColor : defaultTextColor;
	}
	void SetDisabledColor() {
		image.color = Color.clear;																									// set image color, and text color
		text.color = disabledTextColor;
	}


	// on move:
	public void OnMove(AxisEventData eventData) {
		// Skips inactive or non-interactable buttons in the move direction.
		Selectable target = FindNextSelectable(eventData.moveDir, this);															// find the next selectable

		if (target != null) {
			// Makes pressing up from the back button return to the level that was last left,
			// instead of a fixed one.
			if (target is GoBackButton) {																							// if the target is the go back button, set this as its up navigation
				Navigation nav = target.navigation;
				nav.selectOnUp = this;
				target.navigation = nav;
			}
			man.menuManager.PlayHighlightSound();																					// play the highlight sound, because its next
			man.preventNullUISelection.SelectWhenAllowed(target);																	// set the event system selected game object to the newly found target
			// The target was already selected through the null-selection guard, so this button
			// drops its own flag.
			selected = false;																										// and finally, since we have already highlighted the selected target above, set selected = false
		}
	}
	/// <summary>
	/// Follows navigation links past hidden or disabled selectables. It returns null at the end of
	/// a chain, and it can keep recursing forever if a loop of links contains no usable selectable.
	/// </summary>
	protected Selectable FindNextSelectable(MoveDirection direction, Selectable self) {												// recursive function that returns a new selectable based on the move direction
		Selectable newSelectable = self;
		switch (direction) {																										// sets the new selectable to the selectable in the specified direction if there is one
			case MoveDirection.Up:
				newSelectable = self.FindSelectableOnUp();
				break;
			case MoveDirection.Down:
				newSelectable = self.FindSelectableOnDown();
				break;
			case MoveDirection.Left:
				newSelectable = self.FindSelectableOnLeft();
				break;
			case MoveDirection.Right:
				newSelectable = self.FindSelectableOnRight();
				break;
			default:
				// With no direction, it falls back to the first Selectable on self or its
				// children, which may be self.
				newSelectable = self.GetComponentInChildren<Selectable>();
				break;
		}
		
		if (newSelectable != null) {
			if (!newSelectable.gameObject.activeSelf || !newSelectable.gameObject.activeInHierarchy || !newSelectable.interactable) {	// if the new selectable is inactive in hierarchy, or not interactable,
				newSelectable = FindNextSelectable(direction, newSelectable);														// then return the recursively found new selectable in the specified direction
			 }
		}
		return newSelectable;																										// otherwise, just return the found new selectable - even if its null, ended up at the ends of wrapping nav, perhaps
	}

	protected override object FindSelectable(Selectable go, MoveDirection dir) {													// wrapper function for returning things from recursive next select level function
		return FindNextSelectable(dir, go);
	}


	public static void DeselectAllLevelButtons() {
		for (int x = 0; x < activeLevels.Count; x++) { 																				// deselect, and unhighlight all level buttons
			activeLevels[x].selected = false;
			activeLevels[x].SetHighlight(false);
		}
	}
}
