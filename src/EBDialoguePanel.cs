/*
 * Drives a yes/no confirmation dialogue. PrepareDialogue stores the action to run, sets the
 * message and the accept label, and can hold the accept button disabled for a short wait. The
 * buttons report back through DoAction, which runs the action on accept and asks the menu manager
 * to hide the dialogue. While the panel is shown it remembers the previously selected UI element,
 * and it gives the selection back to that element on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EBDialoguePanel : MonoBehaviour
{
    private UnityEvent actionToDo;
    [SerializeField]
    private DialogSubOption autoSelectOnEnable;
    private int indexForAcceptOption = 0;
    public LocalizedText myDialogueText;
    Selectable lastSelected;

    [SerializeField]
    private DialogOptionYes acceptDialog;

    Coroutine coroutine;

    public int IndexForAcceptOption
    {
        get
        {
            return indexForAcceptOption;
        }

        set
        {
            indexForAcceptOption = value;
        }
    }

    void OnEnable()
    {
        if(EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
        {
            lastSelected = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
        }

        man.preventNullUISelection.SelectWhenAllowed(autoSelectOnEnable);
    }

    void OnDisable()
    {
        if(coroutine != null)
        {
            acceptDialog.enabled = false;
            StopCoroutine(coroutine);
            coroutine = null;
        }

        if(lastSelected != null)
        {
            man.preventNullUISelection.SelectWhenAllowed(lastSelected);
        }
    }

    public void DoAction(bool accept)
	{
        if (accept)
        {
            man.menuManager.PlayOKSound();

            // Accepting with no pending action only plays the sound and leaves the dialogue open.
            // Clearing actionToDo makes a repeated accept do nothing more.
            if(actionToDo != null)
            {
                actionToDo.Invoke();
                actionToDo = null;

                man.menuManager.HideDialogue();
            }
        }
        else
        {
            man.menuManager.HideDialogue();
        }
	}

    public void PrepareDialogue(UnityEvent Do, int yesText, string messageLocKey, bool redAcceptButton)
    {
        actionToDo = Do;
        myDialogueText.key = messageLocKey;

        myDialogueText.UpdateText();

        man.menuManager.dialoguePanel.IndexForAcceptOption = yesText;
        man.menuManager.dialoguePanel.acceptDialog.SetText();

        // Disabling the DialogOptionYes component makes the button non-interactable and greyed,
        // through its OnDisable.
        acceptDialog.enabled = !redAcceptButton;
        
        if (redAcceptButton)
        {
            if (coroutine != null) StopCoroutine(coroutine);
            coroutine = StartCoroutine(EnableYesButton());
        }
    }

    /// <summary>
    /// Unscaled time keeps the countdown running while the game is paused. At 60 frames per second,
    /// the 1.5 second wait ends after about 90 frames.
    /// </summary>
    IEnumerator EnableYesButton()
    {
        float timer = 0;

        while(timer < DialogSubOption.WAIT_FOR_ENABLE_ACCEPT_BUTTON)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        acceptDialog.enabled = true;
        coroutine = null;
    }
}
