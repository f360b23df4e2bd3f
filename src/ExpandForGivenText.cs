/*
 * Sizes a RectTransform to the preferred width and height of a LocalizedText's text component plus
 * the margins. Resizing happens on enable, on UI select, and whenever that text raises
 * TextUpdated. AdaptRectSize is subscribed to TextUpdated in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ExpandForGivenText : MonoBehaviour, ISelectHandler
{
    public RectTransform myRectTransform;
    public LocalizedText adaptToThisText;
    public bool adaptX;
    public bool adaptY;
    public float marginX;
    public float marginY;

    void Awake()
    {
        if (myRectTransform == null)
            myRectTransform = GetComponent<RectTransform>();
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        AdaptRectSize();
    }

    private void OnEnable()
    {
        // Clearing all listeners first keeps re-enabling from stacking duplicate handlers, but it
        // also drops every other listener on this event.
        adaptToThisText.TextUpdated.RemoveAllListeners();
        adaptToThisText.TextUpdated.AddListener(AdaptRectSize);
        AdaptRectSize();
    }

    private void OnDisable()
    {
        adaptToThisText.TextUpdated.RemoveListener(AdaptRectSize);
        man.localizationManager.UpdateLocalizedTexts -= AdaptRectSize;
    }

    private Rect FindFittableRect(RectTransform parent)
    {
        if (parent != null)
        {
            Rect fittedRect = parent.rect;
            // The preferred size is only applied when the target has at least one child; otherwise
            // its current rect is used unchanged.
            if (parent.childCount > 0)
            {
                if (adaptX)
                {
                    // Set rebuilds the rect at the same position, replacing only the width here
                    // and only the height below.
                    fittedRect.Set(fittedRect.x, fittedRect.y, adaptToThisText.locText.preferredWidth, fittedRect.height);
                }
                if (adaptY)
                {
                    fittedRect.Set(fittedRect.x, fittedRect.y, fittedRect.width, adaptToThisText.locText.preferredHeight); 
                }
            }

            return fittedRect;
        }
        return Rect.zero;
    }

    private void AdaptRectSize()
    {
        Rect fittedRect = FindFittableRect(myRectTransform);

        if (adaptX)
            myRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fittedRect.width + marginX);
        if (adaptY)
            myRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fittedRect.height + marginY);
    }

}
