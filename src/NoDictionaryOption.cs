/*
 * Cycles a fixed list of localized labels with left and right input. On submit or click it always
 * fires throwOnCancel, and fires actionToDo only when the shown index equals indexToAction. The
 * index is reset to 0 on every enable, and each change is pushed to myLocalizedValues for display.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class NoDictionaryOption : Selectable, ICancelHandler, ISubmitHandler, IPointerClickHandler, IMoveHandler
{
    /// <summary>
    /// Index of the entry that triggers actionToDo on submit; with the default 1, that is the
    /// second entry.
    /// </summary>
    public int indexToAction = 1;
    private int selectedValue;
    public UnityEvent throwOnCancel;
    public UnityEvent actionToDo;
    public LocalizedTextMultiple myLocalizedValues;

    protected override void OnEnable()
    {
        base.OnEnable();
        selectedValue = 0;
        UpdateValueTextComp();
    }

    /// <summary>
    /// Cambio los valores tipo string que debo tener.
    /// </summary>
    /// <param name="rightDirection">Si la flecha de cambio es de la derecha.</param>
    public void ChangeValue(bool rightDirection)
    {
        if (rightDirection)
        {
            selectedValue++;
        }
        else
        {
            selectedValue--;
        }
        // Wraps at both ends: with 3 keys, moving right from 2 gives 3, which returns to 0; moving
        // left from 0 gives -1, which goes to 2.
        if (selectedValue.Equals(myLocalizedValues.keys.Length))
        {
            selectedValue = 0;
        }
        else if (selectedValue < 0)
        {
            selectedValue = myLocalizedValues.keys.Length - 1;
        }
        UpdateValueTextComp();
    }

    /// <summary>
    /// Muestro el valor seleccionado.
    /// </summary>
    protected void UpdateValueTextComp()
    {
        myLocalizedValues.ChangeVisibleValue(selectedValue);
    }

    void ICancelHandler.OnCancel(BaseEventData eventData)
    {
        ThrowOnCancel();//Si pulso cancelar, quito el menu.
    }

    void ISubmitHandler.OnSubmit(BaseEventData eventData)
    {
        OnSubmit();
    }

    protected void OnSubmit()
    {
        // Cancel callbacks run first, whether or not the action check passes.
        ThrowOnCancel();
        if (selectedValue.Equals(indexToAction))
        {
            actionToDo.Invoke();
        }
    }

    protected void ThrowOnCancel()
    {
        throwOnCancel.Invoke();
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        OnSubmit();
    }

    /// <summary>
    /// Re-implementing IMoveHandler routes moves here instead of to Selectable's own OnMove, so Up
    /// and Down do nothing and only Left and Right change the value.
    /// </summary>
    void IMoveHandler.OnMove(AxisEventData eventData)
    {
        switch (eventData.moveDir)
        {
            case MoveDirection.Up:
                break;

            case MoveDirection.Down:
                break;

            case MoveDirection.Left:
                ChangeValue(false);
                break;

            case MoveDirection.Right:
                ChangeValue(true);
                break;
        }
        eventData.Use();
    }
}
