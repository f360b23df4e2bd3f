/*
 * Keeps a UI selection from going empty when this container is clicked or selected. Pointer down
 * and up first try to reselect the last selected object through man.preventNullUISelection, but
 * only if it lies under this transform. If nothing is selected after that, selection passes to the
 * first active child Selectable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NullPreventionImage : Selectable {

    public override void OnPointerDown(PointerEventData eventData) {
        PreventNull();
    }

    public override void OnPointerUp(PointerEventData eventData) {
        PreventNull();
    }

    private void PreventNull() {
        if (EventSystem.current.currentSelectedGameObject == null && man.preventNullUISelection.lastSelected != null && IsChild(transform, man.preventNullUISelection.lastSelected.transform)) {
            man.preventNullUISelection.SelectWhenAllowed(man.preventNullUISelection.lastSelected);
        }

        // Read again after the restore attempt, so the child fallback runs only if the selection
        // is still empty.
        if (EventSystem.current.currentSelectedGameObject == null) {
            SelectFirstSelectableChild();
        }
    }

    public override void OnSelect(BaseEventData eventData) {
        SelectFirstSelectableChild();
    }

    public override void Select() {
        SelectFirstSelectableChild();
    }

    private void SelectFirstSelectableChild() {
        Selectable[] selectableChildren = GetComponentsInChildren<Selectable>();

        foreach (Selectable selectableChild in selectableChildren) {
            // GetComponentsInChildren also returns this object's own Selectable, so it is skipped
            // here.
            if (selectableChild.gameObject.activeSelf && selectableChild.gameObject.activeInHierarchy && !selectableChild.gameObject.Equals(this.gameObject)) {
                man.preventNullUISelection.SelectWhenAllowed(selectableChild);
                break;
            }
        }
    }

    /// <summary>
    /// Depth-first recursive search of all descendants. It returns false when parent equals
    /// searchedChild or has no children.
    /// </summary>
    public static bool IsChild(Transform parent, Transform searchedChild) {
        bool retVal = false;

        for (int i = 0; i < parent.childCount; i++) {
            if (parent.GetChild(i).transform.Equals(searchedChild) || IsChild(parent.GetChild(i).transform, searchedChild)) {
                retVal = true;
                break;
            }
        }

        return retVal;
    }
}
