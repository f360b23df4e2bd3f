// Stand-in for the ColorfulFog camera image effect (fog asset: plain holder of its settings; nothing is drawn).
using UnityEngine;

/// <summary>Gradient-coloured fog on the camera: its mode, distances, density and colour gradient.</summary>
public class ColorfulFog : MonoBehaviour
{
    public FogMode fogMode = FogMode.Linear;
    public float startDistance;
    public float fogStart;
    public float fogEnd = 300f;
    public float fogDensity = 0.01f;
    public Gradient gradient = new Gradient();

    /// <summary>Bakes the gradient into the effect's colour ramp; with no rendering here there is nothing to bake.</summary>
    public void ApplyGradientChanges() { }
}
