/*
 * Holds five inspector-assigned line materials for player debug drawing; it has no logic.
 */
using UnityEngine;

public class PlayerDebugLinesManager : MonoBehaviour
{
    [Header("DEBUG LINES PROPERTIES:")]
    public Material lineMaterial;
    public Material lineMaterialDark;
    public Material lineMaterialRed;
    public Material lineMaterialGreen;
    public Material lineMaterialBlue;
}
