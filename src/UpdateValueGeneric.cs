using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Generic option entry whose value changes on click or submit and whose navigation skips inactive
/// selectables.
/// </summary>
public class UpdateValueGeneric : MonoBehaviour, ISubmitHandler, ISelectHandler, ICancelHandler, IPointerClickHandler, IMoveHandler
{
    /// <summary>
    /// Script that contains all the information about the game option this selectable field has to change.
    /// </summary>
    public GenericOption myGameOption;
    
    private void OnEnable()
    {
        // The option's enabled state follows this entry, so the option only runs while its entry
        // is active.
        if (!myGameOption.enabled)
            myGameOption.enabled = true;
            
    }

    private void OnDisable()
    {
        if (myGameOption.enabled)
            myGameOption.enabled = false;
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (myGameOption is KeyBindingOption)
        {
            // Clicking while another key binding is listening stops that one first, so only one
            // binding listens at a time.
            if (KeyBindingOption.listeningKey == null)
                myGameOption.ChangeValue();
            else
            {
                KeyBindingOption.ForceStopListening();
                myGameOption.ChangeValue();
            }
        }
        else
            myGameOption.ChangeValue();
    }

    /// <summary>
    /// ISelectHandler method that is executed when this selectable object is highlighted.
    /// </summary>
    /// <param name="eventData"> Information about the event. </param>
    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        myGameOption.SelectedThis();
    }

    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
        myGameOption.ChangeValue();
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        if (myGameOption is KeyBindingOption)
        {
            // For key bindings cancel always plays its sound, but only leaves the options screen
            // when no key is being listened for.
            man.menuManager.PlayCancelSound();
            if (!((KeyBindingOption)myGameOption).IsListening())
                man.menuManager.ShowOptions(false);
        }
        else
            man.menuManager.ShowOptions(false);
    }

    void IMoveHandler.OnMove(AxisEventData eventData)
    {
        // Navigation starts from the option's own selectable, not from this object.
        FindNextSelectable(myGameOption.myselectable, eventData.moveDir);
    }

    /// <summary>
    /// Finds the next UI element that should be highlighted.
    /// </summary>
    /// <param name="selectable"> Element from where to start trying to find another element. </param>
    /// <param name="dir"> Direction in which should find the new element. </param>
    private void FindNextSelectable(Selectable selectable, MoveDirection dir)
    {
        Selectable newSelectable = null;

        switch (dir)
        {
            case MoveDirection.Up:
                newSelectable = selectable.FindSelectableOnUp();
                break;
            case MoveDirection.Down:
                newSelectable = selectable.FindSelectableOnDown();
                break;
            case MoveDirection.Left:
                newSelectable = selectable.FindSelectableOnLeft();
                break;
            case MoveDirection.Right:
                newSelectable = selectable.FindSelectableOnRight();
                break;
        }

        if (newSelectable != null)
        {
            // Inactive targets are passed over by searching again from them in the same direction;
            // the search ends when no selectable is found.
            if (!newSelectable.gameObject.activeInHierarchy)
                FindNextSelectable(newSelectable, dir);
            else
            {
                man.menuManager.PlayHighlightSound();
                newSelectable.Select();
            }
        }
    }
}
