using UnityEngine;
using UnityEngine.EventSystems;
using Rewired.Integration.UnityUI;
using System.Collections;

/// <summary>
/// Entry for a NoDictionaryOption that sends its accept flag to the option on click, or on
/// highlight when triggerChangeValue is set.
/// </summary>
public class UpdateValueNoDictionary : MonoBehaviour, ISelectHandler, IDeselectHandler, ICancelHandler, IPointerClickHandler
{
    /// <summary>
    /// Defines if other objects can be selected or not.
    /// </summary>
    public bool accept;

    /// <summary>
    /// Script that contains all the information about the game option this selectable field has to change.
    /// </summary>
    public NoDictionaryOption myGameOption;

    /// <summary>
    /// Defines if OnSelect will do nothing if this object is highlighted.
    /// </summary>
    public bool triggerChangeValue;
    private void OnEnable()
    {
        if (myGameOption != null)
        {
        }
    }

    /// <summary>
    /// ISelectHandler's method that is executed when this selectable object is highlighted.
    /// </summary>
    /// <param name="eventData"> Information about the event. </param>
    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        // Without triggerChangeValue, highlighting leaves the option unchanged.
        if (triggerChangeValue)
            myGameOption.ChangeValue(accept);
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
    }

    /// <summary>
    /// Selects this selectable object.
    /// </summary>
    public void Select()
    {
        EventSystem.current.SetSelectedGameObject(this.gameObject);
    }

    void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {
        
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        // Cancel leaves the options screen without the cancel sound that the other entries play.
        man.menuManager.ShowOptions(false);
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        myGameOption.ChangeValue(accept);
    }
}
