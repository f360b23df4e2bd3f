/*
 * Notification button that takes selection through preventNullUISelection when enabled, and
 * returns to the main menu on submit or click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OkButton : MonoBehaviour, ISubmitHandler, IPointerClickHandler
{
    [SerializeField] private Selectable mySelectable = null;

    private void OnEnable()
    {
        // Requested on every enable, so the notification gets focus each time it is shown.
        man.preventNullUISelection.SelectWhenAllowed(mySelectable);
    }

    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
        AcceptNotification();
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        AcceptNotification();
    }

    private void AcceptNotification()
    {
        man.gameDataManager.BackToMainMenu();
    }
}
