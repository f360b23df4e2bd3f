using Rewired.Integration.UnityUI;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Slider entry of the options screen; left and right moves force one step of the SliderOption, and
/// a pointer release recalculates its value.
/// </summary>
public class UpdateValueForSliders : MonoBehaviour, ICancelHandler, ISelectHandler, ISubmitHandler, IMoveHandler, IPointerUpHandler
{
    /// <summary>
    /// Defines whether the change of value is applied from left to right or from right to left.
    /// </summary>
    public bool next;

    /// <summary>
    /// Script that contains all the information about the game option this selectable field has to change.
    /// </summary>
    public SliderOption myGameOption;

    /// <summary>
    /// Reference to a coroutine that returns control to the parent script on the next frame.
    /// </summary>
    private static Coroutine coroutine;

    /// <summary>
    /// Defines if OnSelect will do nothing if this object is highlighted.
    /// </summary>
    public bool triggerChangeValue;
    public RectTransform optionRect;

    private void OnEnable()
    {
        // Each time the entry is enabled the slider is shown not highlighted; the null check
        // allows the entry to be enabled before an option is assigned.
        if (myGameOption != null)
            myGameOption.SetHighlighted(false);
    }

    /// <summary>
    /// ISelectHandler's method that is executed when this selectable object is highlighted.
    /// </summary>
    /// <param name="eventData"> Information about the event. </param>
    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        // With triggerChangeValue set, highlighting the entry steps the slider once, in the direction set by next, before
        // it is marked selected.
        if (triggerChangeValue)
        {
            Submit();
        }
        myGameOption.SelectedThis();
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        man.menuManager.PlayCancelSound();
        man.menuManager.ShowOptions(false);
    }

    void IMoveHandler.OnMove(AxisEventData eventData)
    {
        // The highlight sound plays for every move, including up and down, which do not change the
        // value here.
        man.menuManager.PlayHighlightSound();
        switch (eventData.moveDir)
        {
            case MoveDirection.Up:
            case MoveDirection.Down:
                break;
            case MoveDirection.Left:
                myGameOption.ForceStep(false);
                break;
            case MoveDirection.Right:
                myGameOption.ForceStep(true);
                break;
        }
    }

    /// <summary>
    /// Selects this object.
    /// </summary>
    public void Select()
    {
        EventSystem.current.SetSelectedGameObject(this.gameObject);
    }

    /// <summary>
    /// Gives control back to the option.
    /// </summary>
    private IEnumerator ReturnControlToOption()
    {
        // Waiting one frame lets the current selection event finish before the selection moves to
        // the option's object.
        yield return null;
        EventSystem.current.SetSelectedGameObject(myGameOption.gameObject);
        coroutine = null;
    }

    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
    }

    /// <summary>
    /// Applies the value for this step.
    /// </summary>
    private void Submit()
    {
        myGameOption.ChangeValue(next);
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        // Runs after a pointer drag on the slider ends, so the value is read from the final handle
        // position.
        myGameOption.RecalculateValue();
    }
}
