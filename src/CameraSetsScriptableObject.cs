/*
 * Asset holding arrays of camera sets and transition camera sets. CreateInstance builds one and
 * runs Init, so both arrays start with one slot each instead of being null.
 */
using UnityEngine;

public class CameraSetsScriptableObject : ScriptableObject
{
    public CameraMovement.CameraSet[] cameraSets;

    public CameraMovement.TransitionCameraSet[] transitionCameraSets;

    public static CameraSetsScriptableObject CreateInstance()
    {
        var csobj = ScriptableObject.CreateInstance<CameraSetsScriptableObject>();
        csobj.Init();
        return csobj;
    }

    public void Init()
    {
        cameraSets = new CameraMovement.CameraSet[1];
        transitionCameraSets = new CameraMovement.TransitionCameraSet[1];
    }
}
