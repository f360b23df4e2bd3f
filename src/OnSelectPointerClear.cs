/*
 * Shared behaviour for main and pause menu entries. Selecting an entry paints its image and text,
 * tracks the one highlighted entry in a static field and records it in preventNullUISelection.
 * Submitting or clicking runs TriggerAction, which either shows the linked panel (hiding the one
 * shown before) or dispatches on the GameObject's name to start the game, quit, open options and
 * so on. The shown panel and the coroutine that selects a panel's first child are static, so all
 * entries share them. Movement is resolved here so a sound plays and selection goes through
 * preventNullUISelection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OnSelectPointerClear : Selectable, IPointerEnterHandler, ISubmitHandler, ISelectHandler, IPointerClickHandler, ICancelHandler, IDeselectHandler, IMoveHandler
{
    /// <summary>
    /// Panel this entry opens when triggered; entries without one fall back to the name-based
    /// actions.
    /// </summary>
    public GameObject linkedPanel;

    /// <summary>
    /// Panel currently shown through SetLinkedPanelVisible. It is shared by every entry, so opening
    /// one panel can hide another's.
    /// </summary>
    protected static GameObject shownPanel;

    /// <summary>
    /// The latest SelectFirstChild run started by any entry; it is stopped before a new one starts
    /// and set to null when it finishes.
    /// </summary>
    protected static Coroutine coroutine;

    [Header("REQUISITES")]
    public Text myTextComp;

    protected bool selected = false;

    /// <summary>
    /// Shared colours; other option classes compare against and apply these, so changing one
    /// affects every menu.
    /// </summary>
    public static Color defaultTextColor = new Color32(249, 245, 237, 255);

    public static Color highlightedTextColor = new Color32(50, 50, 50, 255);

    public static Color highlightedImageColor = new Color32(249, 245, 237, 255);

    public static Color disabledTextColor = new Color32(50, 50, 50, 180);

    public static Color errorColor = new Color32(200, 0, 20, 255);

    /// <summary>
    /// Entry whose highlight is on; Select turns off the previous entry's highlight before taking
    /// its place.
    /// </summary>
    public static OnSelectPointerClear activeSelectable;

    private void Awake()
    {
        if (myTextComp != null)
        {
            // A text left fully transparent in the scene gets the default colour; any other colour
            // is replaced by the selected, normal or disabled colour.
            if (myTextComp.color.Equals(Color.clear))
            {
                myTextComp.color = defaultTextColor;
            }
            else
            {
                SetTextColor(selected);
            }
        }
        base.Awake();
    }

    protected void OnEnable()
    {
        // Category entries start in the default colour whatever their selected or interactable
        // state.
        if (!(this is SelectableCategory))
        {
            SetTextColor(selected);
        }
        else
        {
            SetTextColor(defaultTextColor);
        }
        // An entry disabled while selected is selected again on enable. selected is cleared first
        // so the OnSelect handler, which ignores already-selected entries, runs again.
        if (selected)
        {
            selected = false;
            base.Select();
        }
        base.OnEnable();
    }

    protected virtual void OnDisable()
    {
        if (myTextComp != null)
        {
            // Disabled entries show the disabled text colour until re-enabled.
            myTextComp.color = disabledTextColor;
        }
        base.OnDisable();
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if (interactable)
        {
            if (!selected)
            {
                // Hovering selects ordinary entries only; categories need a click.
                if (!gameObject.GetComponent<SelectableCategory>())
                {
                    ((ISelectHandler)this).OnSelect(eventData);
                }
            }
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // A click on an ordinary entry acts only once hovering has selected it; a category acts on
        // the first click.
        if (selected || this is SelectableCategory)
        {
            TriggerAction();
        }
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        if (!selected)
        {
            // Proceeds when nothing is recorded as last selected, or when the recorded selection
            // does not equal this GameObject.
            if ((man.preventNullUISelection.lastSelected != null && !man.preventNullUISelection.lastSelected.Equals(gameObject)) || man.preventNullUISelection.lastSelected == null)
            {
                UnhighlightAllButThis();

                if (shownPanel != null)
                {
                    // The shown panel stays open while focus is on a LevelButton.
                    if (EventSystem.current.currentSelectedGameObject.GetComponent<LevelButton>() == null)
                    {
                        SetLinkedPanelVisible(shownPanel, false);
                    }
                }

                if (linkedPanel != null)
                {
                    // Reselecting the entry whose panel is still open moves focus back into that
                    // panel's first selectable.
                    if (shownPanel == linkedPanel)
                    {
                        if (coroutine != null)
                        {
                            StopCoroutine(coroutine);
                        }
                        coroutine = StartCoroutine(SelectFirstChild(linkedPanel));
                    }
                }

                // Select runs after the panel bookkeeping, making this entry activeSelectable and
                // lastSelected.
                Select();
            }
        }
    }

    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
        TriggerAction();
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        // Cancel closes one layer at a time: an open dialogue, then the options screen, then the
        // pause menu. Outside these it does nothing.
        if (OptionsWindowManager.ShowingDialog)
        {
            man.menuManager.HideDialogue();
        }
        else if (man.menuManager.IsInOptions)
        {
            man.menuManager.ShowOptions(false);
        }
        else if (man.menuManager.IsInPause)
        {
            man.menuManager.PauseMenu(false);
        }
    }

    void IMoveHandler.OnMove(AxisEventData eventData)
    {
        // Defaults to the recorded selection, which is kept when an explicit direction has no
        // target.
        Selectable lastSelected = man.preventNullUISelection.lastSelected;
        // Explicit navigation takes the configured neighbour, vertical mode searches with
        // FindSelectable, and other modes keep the recorded selection.
        if (navigation.mode.Equals(Navigation.Mode.Explicit))
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    if (navigation.selectOnLeft != null)
                    {
                        lastSelected = navigation.selectOnLeft;
                    }
                    break;
                case MoveDirection.Up:
                    if (navigation.selectOnUp != null)
                    {
                        lastSelected = navigation.selectOnUp;
                    }
                    break;
                case MoveDirection.Right:
                    if (navigation.selectOnRight != null)
                    {
                        lastSelected = navigation.selectOnRight;
                    }
                    break;
                case MoveDirection.Down:
                    if (navigation.selectOnDown != null)
                    {
                        lastSelected = navigation.selectOnDown;
                    }
                    break;
                case MoveDirection.None:
                default:
                    lastSelected = man.preventNullUISelection.lastSelected;
                    break;
            }
        }
        else if (navigation.mode.Equals(Navigation.Mode.Vertical))
        {
            lastSelected = (Selectable)FindSelectable(this, eventData.moveDir);
        }
        if (lastSelected != null)
        {
            // Inactive targets are ignored, so no sound plays and focus stays where it is.
            if (lastSelected.gameObject.activeInHierarchy && lastSelected.gameObject.activeSelf)
            {
                man.menuManager.PlayHighlightSound();
                man.preventNullUISelection.SelectWhenAllowed(lastSelected);
            }
        }
    }

    /// <summary>
    /// Steps one way from go; while the result is missing or not interactable, it repeats from that
    /// result. Example: Down from A finds a disabled B, then from B finds C, and C is returned. A
    /// missing neighbour or a None direction yields null, which ends the search.
    /// </summary>
    protected virtual object FindSelectable(Selectable go, MoveDirection dir)
    {
        Selectable found = null;
        if (go != null)
        {
            switch (dir)
            {
                case MoveDirection.Up:
                    found = go.FindSelectableOnUp();

                    break;
                case MoveDirection.Left:
                    found = go.FindSelectableOnLeft();

                    break;
                case MoveDirection.Right:
                    found = go.FindSelectableOnRight();

                    break;
                case MoveDirection.Down:
                    found = go.FindSelectableOnDown();

                    break;
                default:
                    break;
            }
            if (found == null || !found.interactable)
            {
                return FindSelectable(found, dir);
            }
        }
        else
        {
            return null;
        }
        return found;
    }

    private void TriggerAction()
    {
        // Nothing runs while LevelsManager reports a scene loading.
        if (!LevelsManager.loadingScene)
        {
            if (this is SelectableCategory)
            {
                man.menuManager.PlayCategorySound();
            }
            else
            {
                man.menuManager.PlayOKSound();
            }
            // The pause menu's options button skips its linked panel and takes the name-based
            // path, which opens the options screen.
            if (linkedPanel && !name.Equals("Options PauseButton"))
            {
                // The previously shown panel is hidden unless it is the one being shown again.
                if (shownPanel != linkedPanel)
                {
                    SetLinkedPanelVisible(shownPanel, false);
                }
                SetLinkedPanelVisible(linkedPanel, true);
            }
            else
            {
                // Entries are recognised by GameObject name, so an entry whose name matches no
                // case does nothing.
                switch (name)
                {
                    case "Start Game Button":
                        StartGame();
                        break;

                    case "Start Game Plus Button":
                        StartGame(true);
                        break;

                    case "Exit Button":
                        man.levelsManager.QuitGame();
                        break;

                    case "Options Button":
                        man.menuManager.CancelNextCategorySound();
                        man.menuManager.ShowOptions(true);
                        break;

                    case "Overworld PauseButton":
                        man.menuManager.GoToOverworld();
                        break;

                    case "Options PauseButton":
                        man.menuManager.CancelNextCategorySound();
                        man.menuManager.ShowOptions(true);
                        break;

                    case "Continue PauseButton":
                        // Toggles the pause state rather than only closing it.
                        man.menuManager.PauseMenu(!man.menuManager.IsInPause);
                        break;

                    case "Main Menu PauseButton":
                        man.menuManager.GoToMainMenu();
                        break;

                    case "Go Back Button":
                        man.menuManager.ShowOptions(false);
                        break;

                    case "OK Button":
                        man.menuManager.GoToMainMenu();
                        break;

                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Fills missing text and image references from this GameObject; SetTextColor and SetHighlight
    /// call it before using them.
    /// </summary>
    protected virtual void LinkComponents()
    {
        if (myTextComp == null)
        {
            myTextComp = GetComponent<Text>();
        }
        if (image == null)
        {
            image = GetComponent<Image>();
        }
    }

    private IEnumerator SelectFirstChild(GameObject panel)
    {
        // Waits until the EventSystem finishes its current selection, because the EventSystem
        // refuses a new selection made during one.
        while (EventSystem.current.alreadySelecting)
        {
            yield return null;
        }
        Selectable select;
        // Takes the first active Selectable found on the panel or its children; the assignment
        // inside the condition is also the null check.
        if (select = panel.GetComponentInChildren<Selectable>())
        {
            // The child is not reselected if it is already the recorded selection, and a
            // NullPreventionImage is never selected here.
            if (!select.Equals(man.preventNullUISelection.lastSelected))
            {
                if (!(select is NullPreventionImage))
                {
                    select.Select();
                }
            }
        }
        coroutine = null;
    }

    private void SetLinkedPanelVisible(GameObject panel, bool visible)
    {
        if (panel != null)
        {
            // The levels panel is handled by the menu manager: showing loads and selects it, while
            // hiding reactivates the pause panel first. shownPanel is not changed on this path.
            if (panel.Equals(man.menuManager.levelsPanelButton.linkedPanel))
            {
                if (visible)
                {
                    selected = false;
                    man.menuManager.LoadAndShowLevelsPanel();
                    man.menuManager.SelectPanel(man.menuManager.levelsPanelButton.linkedPanel);
                }
                else
                {
                    man.menuManager.pausePanel.gameObject.SetActive(true);
                    man.menuManager.SetPanelVisible(man.menuManager.levelsPanelButton.linkedPanel, false);
                }
            }
            else
            {
                MainMenuManager menuManager = null;
                // Other panels go through the MainMenuManager found in the scene; if there is
                // none, nothing changes, including shownPanel.
                if (menuManager = FindObjectOfType<MainMenuManager>())
                {
                    if (visible)
                    {
                        selected = false;

                        shownPanel = panel;
                        menuManager.ShowPanel(panel);
                        if (coroutine != null)
                        {
                            StopCoroutine(coroutine);
                        }
                        // Focus moves into the newly shown panel once the EventSystem is free.
                        coroutine = StartCoroutine(SelectFirstChild(panel));
                    }
                    else
                    {
                        menuManager.HidePanel(panel);
                        shownPanel = null;
                    }
                }
            }
        }
    }

    private void StartGame(bool gamePlus = false)
    {
        // The plus flag is stored before starting so StartOrContinue can read it.
        man.gameDataManager.SetPlayingPlusGame(gamePlus);
        MainMenuManager menuManager = null;
        if (menuManager = FindObjectOfType<MainMenuManager>())
        {
            menuManager.StartOrContinue();
        }
    }

    public void DebugIsOn(bool changed)
    {
        print(changed);
    }

    /// <summary>
    /// Highlight colour when on; otherwise the default or disabled colour, chosen by interactable.
    /// </summary>
    protected void SetTextColor(bool isOn)
    {
        if (isOn)
        {
            SetTextColor(highlightedTextColor);
        }
        else if (interactable)
        {
            SetTextColor(defaultTextColor);
        }
        else
        {
            SetTextColor(disabledTextColor);
        }
    }

    protected virtual void SetTextColor(Color col)
    {
        if (myTextComp == null)
        {
            LinkComponents();
        }
        if (myTextComp != null)
        {
            myTextComp.color = col;
        }
    }

    /// <summary>
    /// Loops over every Selectable but acts only on this one, reselecting it when the EventSystem
    /// has a different object selected; other entries are left untouched.
    /// </summary>
    public virtual void UnhighlightAllButThis()
    {
        for (int i = 0; i < allSelectables.Count; i++)
        {
            if (allSelectables[i].Equals(this))
            {
                if (EventSystem.current.currentSelectedGameObject != gameObject)
                {
                    allSelectables[i].Select();
                }
            }
        }
    }

    protected virtual void SetHighlight(bool highlighted)
    {
        LinkComponents();
        // Uses image, which LinkComponents fills from this GameObject if it is unset.
        image.color = highlighted ? highlightedImageColor : Color.clear;

        // Category entries keep their text colour; only their image changes.
        if (!(this is SelectableCategory))
        {
            SetTextColor(highlighted);
        }
    }

    public void SetInteractableModeForButton(bool b)
    {
        interactable = b;

        if (interactable)
        {
            // Re-enabling restores the highlight colour only if the entry is still marked
            // selected.
            SetTextColor(selected ? highlightedTextColor : defaultTextColor);
        }
        else
        {
            SetTextColor(disabledTextColor);
        }
    }

    void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {
        Deselect();
    }

    /// <summary>
    /// Removes the highlight and clears selected, so the next OnSelect passes its guard.
    /// </summary>
    public virtual void Deselect()
    {
        SetHighlight(false);
        selected = false;
    }

    private void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void Select()
    {
        // A non-interactable entry ignores the call entirely, including the base selection.
        if (interactable)
        {
            selected = true;

            if (activeSelectable != null)
            {
                if (activeSelectable != gameObject)
                {
                    activeSelectable.SetHighlight(false);
                }
            }
            activeSelectable = this;
            SetHighlight(true);
            // Recorded so preventNullUISelection can return focus to this entry.
            man.preventNullUISelection.lastSelected = this;
            base.Select();
        }
    }

    private void UnHighlightMe()
    {
        SetHighlight(false);
    }

    /// <summary>
    /// Removes the active entry's highlight and forgets it; that entry's selected flag is left as
    /// it was.
    /// </summary>
    public static void UnhighlightActiveSelectable()
    {
        if (activeSelectable != null)
        {
            activeSelectable.UnHighlightMe();
        }
        activeSelectable = null;
    }
}
