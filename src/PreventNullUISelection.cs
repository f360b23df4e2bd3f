/*
 * Keeps a UI element selected by reselecting lastSelected whenever the event system's selection is
 * empty or inactive. SelectWhenAllowed queues a selection through a coroutine that waits until an
 * event system exists and is not in the middle of selecting. AllowNullSelection turns this guard
 * off until the next selection made by that coroutine turns it back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PreventNullUISelection : MonoBehaviour
{
    public Selectable lastSelected;
    private Coroutine selectLater;
    public Selectable next;
    /// <summary>
    /// Static, so allowing null selection in one instance turns the guard off for every instance.
    /// </summary>
    private static bool preventNull = true;

    // Update is called once per frame
    void Update()
    {
        if (preventNull && EventSystem.current != null)
        {
            // An inactive selected object counts as empty, so hiding it moves the selection back
            // to lastSelected.
            if (EventSystem.current.currentSelectedGameObject == null || !EventSystem.current.currentSelectedGameObject.activeInHierarchy)
            {
                if (lastSelected != null)
                {
                    EventSystem.current.SetSelectedGameObject(lastSelected.gameObject);
                }
            }
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus && lastSelected != null)
        {
            lastSelected.Select();
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void SelectWhenAllowed(Selectable selectGO)
    {
        // A request for the element already pending is ignored; otherwise any earlier pending
        // request is stopped and replaced.
        if (next != selectGO)
        {
            if (EventSystem.current == null || (selectGO != null && EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.Equals(selectGO)) || EventSystem.current.currentSelectedGameObject == null)
            {
                if (selectLater != null)
                {
                    StopCoroutine(selectLater);
                }
                selectLater = StartCoroutine(SelectWhenAllowedAsync(selectGO));
            }
        }
    }

    IEnumerator SelectWhenAllowedAsync(Selectable selectGO)
    {
        if (selectGO != null)
        {
            next = selectGO;
            while (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                yield return null;
            }

            // Selects only when the element differs from the current selection; if it is already
            // selected, only lastSelected is updated.
            if ((EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.Equals(selectGO.gameObject)) || EventSystem.current.currentSelectedGameObject == null)
            {
                lastSelected = selectGO;
                selectGO.Select();
                preventNull = true;
            }
            else if (lastSelected != selectGO)
            {
                lastSelected = selectGO;
            }
        }
        // next is cleared even for a null argument, which ends the pending state.
        next = null;
    }

    public void ClearLastSelected()
    {
        if (lastSelected != null)
        {
            lastSelected.Select();
            lastSelected = null;
        }
    }

    public void AllowNullSelection()
    {
        lastSelected = null;
        if (selectLater != null)
        {
            StopCoroutine(selectLater);
        }
        preventNull = false;
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
