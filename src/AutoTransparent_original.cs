using UnityEngine;

/// <summary>
/// Added by ClearSight_original to a renderer that stands between the camera and its target. Each
/// BeTransparent call sets the material's alpha to 0.3; without further calls the alpha climbs
/// back to 1 within 0.1 seconds, and then the original colour is restored and this component
/// removes itself.
/// </summary>
public class AutoTransparent_original : MonoBehaviour
{
    const float targetTransparency = 0.3f;
    const float fadeBackTime = 0.1f;

    private Renderer rend;
    private Color originalColor;
    private float transparency = 1f;

    void Awake()
    {
        rend = GetComponent<Renderer>();
        originalColor = rend.material.color;
    }

    public void BeTransparent()
    {
        transparency = targetTransparency;
    }

    void Update()
    {
        if (transparency < 1f)
        {
            Color clr = originalColor;
            clr.a = originalColor.a * transparency;
            rend.material.color = clr;

            // At 60 fps each frame adds about 0.12, so the alpha is back to 1 after about six frames.
            transparency += (1f - targetTransparency) * Time.deltaTime / fadeBackTime;
        }
        else
        {
            rend.material.color = originalColor;
            Destroy(this);
        }
    }
}
