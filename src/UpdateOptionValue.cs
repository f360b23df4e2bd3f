using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Option field on the options screen that steps a GameOption value from keyboard, gamepad or
/// pointer, and moves vertically through its explicit navigation links.
/// </summary>
public class UpdateOptionValue : Selectable, ISubmitHandler, ISelectHandler, IPointerEnterHandler, IDeselectHandler, IMoveHandler, ICancelHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Defines whether the change of value is applied from left to right or from right to left.
    /// </summary>
    public bool next;

    /// <summary>
    /// Script that contains all the information about the game option this selectable field has to change.
    /// </summary>
    public GameOption myGameOption;

    /// <summary>
    /// Defines whether highlighting this selectable option for a game's option should apply the currently selected value for that game option.
    /// </summary>
    public bool TriggerChangeValue;

    /// <summary>
    /// Defines whether this selectable field is selected or not.
    /// </summary>
    private bool selected;

    /// <summary>
    /// Defines whether the pointer has clicked this selectable field.
    /// </summary>
    private bool clicked = true;

    /// <summary>
    /// Property that returns or sets if this selectable field is currently selected or not.
    /// </summary>
    public bool Selected
    {
        get { return selected; }
        set { selected = value; }
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        // Hovering only highlights the field; passing false means a value is never applied just by
        // moving the pointer over it.
        Select(false);
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // A press on an already selected field arms the click, so the release below applies the
        // value exactly once per press-and-release.
        if (selected)
            clicked = false;
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        // Releases on a field that is not selected do nothing, so a press started elsewhere does
        // not change this option.
        if (selected)
        {
            clicked = true;
            DoAction();
        }
    }

    /// <summary>
    /// ISelectHandler's method that is executed when this selectable object is highlighted.
    /// </summary>
    /// <param name="eventData"> Information about the event. </param>
    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        Select(TriggerChangeValue);
    }

    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
        // Submitting while a key binding is listening ends that listening first, so the submit is
        // not captured as a new binding.
        if (KeyBindingOption.listeningKey != null)
            KeyBindingOption.StopListening();

        // Only BoolOption fields toggle on submit; other options change through left and right
        // moves.
        if (myGameOption is BoolOption)
            DoAction();
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        // Cancel plays its sound before the options screen is hidden.
        man.menuManager.PlayCancelSound();
        man.menuManager.ShowOptions(false);
    }

    void IMoveHandler.OnMove(AxisEventData eventData)
    {
        // Moves are ignored until this field has been selected through Select.
        if (Selected)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Up:
                    if (navigation.selectOnUp != null)
                    {
                        // Inactive neighbours are skipped so the selection never lands on a hidden
                        // object; Selected is cleared before the handoff so this field stops
                        // reacting to moves.
                        if (navigation.selectOnUp.gameObject.activeInHierarchy)
                        {
                            man.menuManager.PlayHighlightSound();
                            Selected = false;
                            man.preventNullUISelection.SelectWhenAllowed(navigation.selectOnUp);
                        }
                    }
                    break;
                case MoveDirection.Down:
                    if (navigation.selectOnDown != null)
                    {
                        if (navigation.selectOnDown.gameObject.activeInHierarchy)
                        {
                            man.menuManager.PlayHighlightSound();
                            Selected = false;
                            man.preventNullUISelection.SelectWhenAllowed(navigation.selectOnDown);
                        }
                    }
                    break;
                case MoveDirection.Left:
                    // Left steps back and right steps forward, whatever the next field says.
                    myGameOption.ChangeValue(false);
                    break;
                case MoveDirection.Right:
                    myGameOption.ChangeValue(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Performs all the needed actions when this UI element is highlighted.
    /// </summary>
    /// <param name="trigger"> Defines whether the current value should be applied or not. </param>
    public void Select(bool trigger)
    {
        // With trigger true the option applies its next value straight away, before it is marked
        // selected.
        if (trigger)
            myGameOption.ChangeValueAndApply(next);

        myGameOption.SelectedThis();
        Selected = true;
    }

    /// <summary>
    /// Performs the change of value.
    /// </summary>
    private void DoAction()
    {
        // clicked starts true and is reset to true before this is called on release, so the
        // pointer path and submit path both apply.
        if (clicked)
            myGameOption.ChangeValueAndApply(next);
    }
}
