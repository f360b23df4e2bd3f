/*
 * Holds Inspector-assignable references to debug panels, a canvas and UI Text labels; it declares
 * no methods, so it only stores these references.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugManager : MonoBehaviour
{
    public GameObject debugPanel;
    public GameObject debugHelpPanel;
    public GameObject debugCanvas;
    /// <summary>
    /// Each Text field below stays null until it is assigned.
    /// </summary>
    public Text ModeText;
    public Text FPSText;
    public Text TargetFPSText;
    public Text VSyncCountText;
    public Text CameraText;
    public Text VolumeText;
    public Text TransitionText;
    public Text SpawnText;
    public Text GroundedText;
    public Text GravityText;
    public Text ScreenshotSuperSizeText;
    public Text SavingText;
    public Text customFPSCounter;
}
