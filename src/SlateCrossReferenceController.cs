using UnityEngine;

/// <summary>
/// Public entry points for cutscene events to call into the global managers.
/// </summary>
public class SlateCrossReferenceController : MonoBehaviour
{

    //check in mecanim and apply cutscene mode mathching with taht info
    //cutscene: true, means cutscene with movement
    //cutscene: false, means cutscene with movement frozen 
    public void MecanimSetCutsceneOnBoolean(bool value)
    {
        if (man.cutsceneManager != null)
            man.cutsceneManager.ManageCutsceneMode(value);
    }

    public void LoadLevel(int level)
    {
        // Unloads the currently active scene, passing its index along with the requested one.
        man.levelsManager.UnloadActiveSceneAndLoadScene(level, man.levelsManager.GetActiveSceneIndex(), false, false);
    }

    public void TriggerStartScene()
    {
        man.levelsManager.TriggerStartScene();
    }

    public void SetActivatePlayer(bool activate)
    {
        if (man.playerManager != null)
            man.playerManager.SetActivePlayer(activate);
    }

    public void SetNewCameraVolumeOverride(int volume)
    {
        man.cameraManager.SaveNewVolumeOverride(volume);
    }

    public void SetMainCameraToRenderCamera()
    {
        man.cameraManager.SaveSetCameraToRenderCamera(true);
    }

    public void SetCameraInitialPositionIsSetValue(bool b)
    {
        man.cameraManager.SaveCameraInitialPositionIsSetValue(b);
    }

    public void SetResetCameraZoomOut()
    {
        man.cameraManager.SetResetCameraZoomOut(true);
    }

    public void SetCameraTargetObjectToVolume()
    {
        man.cameraManager.SetCameraTargetObjectToVolume(true);
    }

    public void SetNewCameraTargetDistance(float dist)
    {
        man.cameraManager.SetNewTargetDistanceFromCamera(dist);
    }

    public void TriggerEndlessTreeBranchRumble()
    {
        // -1 is passed as the duration argument, matching the "endless" rumble named by the
        // method.
        man.rumbleManager.DoThisRumble(RumbleManager.RumbleTypes.GeneralTreeBranch, false, -1f);
    }

    public void DebugLogMessage(string m)
    {
    }

}
