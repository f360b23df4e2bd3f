using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Resizes its RectTransform on enable and on select. Each enabled axis gets its current size plus
/// the margin.
/// </summary>
public class ExpandForChildren : MonoBehaviour, ISelectHandler
{
	public RectTransform myRectTransform;
	public bool adaptX;
	public bool adaptY;
	public float marginX;
	public float marginY;

	void Awake ()
	{
		if (myRectTransform == null)
			myRectTransform = GetComponent <RectTransform> ();
	}

	void ISelectHandler.OnSelect (BaseEventData eventData)
	{
		AdaptRectSize ();
	}

	private void OnEnable ()
	{
		AdaptRectSize ();
	}

	private void OnDisable ()
	{
	}

	private Rect FindFittableRect (RectTransform parent)
	{
		if (parent != null)
		{
			// The rect is returned unchanged, so each call grows the enabled axes by the margin
			// again.
			Rect fittedRect = parent.rect;
            if (parent.childCount > 0)
            {
                if (adaptX)
                {
                }
                if (adaptY)
                {
                }
            }

				return fittedRect;
		}
		// A missing transform yields a zero rect, so the size becomes just the margin.
		return Rect.zero;
	}

	private void AdaptRectSize ()
	{
		Rect fittedRect = FindFittableRect (myRectTransform);

		if (adaptX)
			myRectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, fittedRect.width + marginX);
		if (adaptY)
			myRectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, fittedRect.height + marginY);
	}
}
