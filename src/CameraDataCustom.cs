using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes camera data information to the camera manager, which can 
/// be set through inspector view.
/// </summary>
public class CameraDataCustom : MonoBehaviour
{
    /// <summary>
    /// Filled in the inspector; this component holds data and has no behaviour.
    /// </summary>
    public List<CameraMovement.CameraSet> cameraSetsList;

    public List<CameraMovement.TransitionCameraSet> transitionSetsList;
}
