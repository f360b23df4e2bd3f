// Stand-in for the ReplaceImageEffect helper script (third-party camera image effect: plain component; nothing is drawn).
using UnityEngine;

/// <summary>A camera effect that redraws the view with a replacement shader (the menus' UI outline) while enabled.</summary>
public class ReplaceImageEffect : MonoBehaviour { }
