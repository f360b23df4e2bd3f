/*
 * Fades the attached renderer toward lower opacity while callers keep asking for it, and back to
 * fully opaque otherwise. BeTransparent and BeCompletelyTransparent set one-shot flags that the
 * next Update clears, so a request steers only one frame. Update eases the stored value toward the
 * chosen target and writes it as material alpha or as the _Transparency shader value.
 */
using UnityEngine;

/// <summary>
/// Place on transparent object to be affected.
/// </summary>
public class CameraTransparentObject : MonoBehaviour
{
    const float midTransparency = 0.4f;
    const float maxTransparency = 0.0f;
    const float lerpSpeed = 10.0f;
    /// <summary>
    /// A 0 to 1 blend between midTransparency and maxTransparency, set by BeCompletelyTransparent.
    /// </summary>
    float transparencyDistance;

    public enum TransparencyType
    {
        None,
        Alpha,
        Dither
    }

    private bool beCompletelyTransparent;
    private bool beTransparent;
    private bool endThis = false;

    private Renderer rend;
    private float transparency = 1.0f;
    public TransparencyType typeOfTransparency = TransparencyType.Alpha;

    void OnEnable()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        if(!endThis)
        {
            float newTarget;
            if(beCompletelyTransparent)
            {
                beCompletelyTransparent = false;
                // For example, dist 0.5 gives Lerp(0.4, 0, 0.5) = 0.2, and dist 1 gives 0.
                newTarget = Mathf.Lerp(midTransparency, maxTransparency, transparencyDistance);
            } else if(beTransparent)
            {
                beTransparent = false;
                newTarget = midTransparency;
            } else
            {
                newTarget = 1.0f;
            }

            // At 60 fps the factor is 10/60 ≈ 0.17, so each frame closes about a sixth of the
            // remaining gap.
            transparency = Mathf.Lerp(transparency, newTarget, lerpSpeed * Time.deltaTime);

            // Near opaque, the value snaps to 1 and Update stays idle until a new request clears
            // endThis. The write below still runs on this frame, so the material ends at exactly
            // 1.
            if (Mathf.Abs(1f - transparency) <= 0.001f)
            {
                transparency = 1f;
                endThis = true;
            }

            #region Check what transparency is needed
            switch (typeOfTransparency)
            {
                case TransparencyType.Alpha:
                    Color clr = rend.material.color;
                    clr.a = transparency;
                    rend.material.color = clr;
                    break;

                case TransparencyType.Dither:
                    rend.material.SetFloat("_Transparency", transparency);
                    break;

                case TransparencyType.None:
                    break;

                default:
                    break;
            }
            #endregion
        }
    }

    public void BeTransparent()
    {
        beTransparent = true;
        endThis = false;
    }

    public void BeCompletelyTransparent(float dist)
    {
        beCompletelyTransparent = true;
        endThis = false;
        transparencyDistance = dist;
    }

}
