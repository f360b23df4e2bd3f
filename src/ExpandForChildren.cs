/*
 * Sizes a RectTransform to the bounding box of its RectTransform children on every enable and
 * every UI select event. FindFittableRect measures the children in the parent's local space.
 * AdaptRectSize then adds the margins and writes the size through SetSizeWithCurrentAnchors, but
 * only on axes whose adapt flag is set. Awake fills the target field when it was left empty, and
 * Unity runs it before the first OnEnable resize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Resizes its RectTransform on enable and on select. Each enabled axis gets the size spanned by its
/// children plus the margin.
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
		// Falls back to this object's own RectTransform only when none was assigned in the
		// inspector.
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
			// The enabled axes are fitted to the children, so repeated calls give the same size.
			Rect fittedRect = parent.rect;
            if (parent.childCount > 0)
            {
                bool found = false;
                float xMin = 0f, xMax = 0f, yMin = 0f, yMax = 0f;
                // Each child's rect is scaled and offset by its local position to get its extent
                // in the parent's space. For example, a child at x=50 with rect xMin=-10, xMax=10
                // and scale 2 spans 30 to 70.
                foreach (Transform child in parent)
                {
                    RectTransform childRect = child as RectTransform;
                    // Children without a RectTransform are skipped and do not count toward found.
                    if (childRect == null)
                        continue;
                    Vector2 pos = childRect.localPosition;
                    Rect r = childRect.rect;
                    float cxMin = pos.x + r.xMin * childRect.localScale.x;
                    float cxMax = pos.x + r.xMax * childRect.localScale.x;
                    float cyMin = pos.y + r.yMin * childRect.localScale.y;
                    float cyMax = pos.y + r.yMax * childRect.localScale.y;
                    // The first counted child seeds the bounds and later children widen them.
                    // Taking the min and max of each edge pair keeps the bounds ordered even when
                    // a negative scale swaps the edges.
                    xMin = found ? Mathf.Min (xMin, Mathf.Min (cxMin, cxMax)) : Mathf.Min (cxMin, cxMax);
                    xMax = found ? Mathf.Max (xMax, Mathf.Max (cxMin, cxMax)) : Mathf.Max (cxMin, cxMax);
                    yMin = found ? Mathf.Min (yMin, Mathf.Min (cyMin, cyMax)) : Mathf.Min (cyMin, cyMax);
                    yMax = found ? Mathf.Max (yMax, Mathf.Max (cyMin, cyMax)) : Mathf.Max (cyMin, cyMax);
                    found = true;
                }
                // With no RectTransform children, found stays false and the parent's current width
                // and height are kept as the base.
                if (adaptX && found)
                {
                    fittedRect.width = xMax - xMin;
                }
                if (adaptY && found)
                {
                    fittedRect.height = yMax - yMin;
                }
            }

				return fittedRect;
		}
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
