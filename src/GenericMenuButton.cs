/*
 * Menu button that opens its options panel on submit and gives focus to the panel or to its first
 * selectable child. Cancel closes the options and returns focus to the options button, found by
 * name, which differs between the main menu scene and other scenes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GenericMenuButton : MonoBehaviour, IPointerEnterHandler, ISubmitHandler, ISelectHandler, ICancelHandler
{
    [Header("PREREQUISITES")]
    public RectTransform optionsPanel;

    void Start()
    {
       
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
    }
    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
    }
    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
        man.menuManager.PlayOKSound();
        // Activating first matters: GetComponentInChildren skips inactive objects, so the child
        // lookup would fail on a hidden panel.
        optionsPanel.gameObject.SetActive(true);
        SelectObject(optionsPanel);
    }
    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        if(man.levelsManager.GetActiveSceneIndex() == (int)LevelsManager.SceneNames.MainMenu)
        {
            man.menuManager.ShowOptions(false);
            EventSystem.current.SetSelectedGameObject(GameObject.Find("Options Button"));
        }
        else
        {
            man.menuManager.ShowOptions(false);
            EventSystem.current.SetSelectedGameObject(GameObject.Find("Options PauseButton"));
        }
    }
    /// <summary>
    /// If neither the panel nor any child has a Selectable, the selection is left unchanged.
    /// </summary>
    private void SelectObject(RectTransform GOToSelect)
    {
        Selectable selectable;
        if (selectable = GOToSelect.GetComponent<Selectable>())
        {
            EventSystem.current.SetSelectedGameObject(GOToSelect.gameObject);
        }
        else if (selectable = GOToSelect.GetComponentInChildren<Selectable>())
        {
            EventSystem.current.SetSelectedGameObject(selectable.gameObject);
        }
    }
}
