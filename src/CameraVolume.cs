using UnityEngine;

/// <summary>
/// Switches the camera to targetCameraVolume once on entry; does nothing while the player is in a
/// cutscene.
/// </summary>
public class CameraVolume :  MonoBehaviour
{
    private CameraMovement cam;
    public int targetCameraVolume; //target cameraSet to make transition
	public bool returnToSetZeroOnExit;

    //visual aid to know where the camera set will be triggered, sed also as a debug tool:
    [Header("Gizmo options:")]
    public bool solidColor = true;

    #region dev
    void OnDrawGizmosSelected() //Outputs CameraSets in the editor
    {
        Gizmos.matrix = transform.localToWorldMatrix;

        //select trigger with white color
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(GetComponent<BoxCollider>().center, GetComponent<BoxCollider>().size);
    }
    void OnDrawGizmos() //Outputs CameraSets in the editor
    {
        Gizmos.matrix = transform.localToWorldMatrix;

        //draw cube gizmo with set color
        if (solidColor)
        {
            Gizmos.color = new Color(0, 1, 0, 0.3f);
            Gizmos.DrawCube(GetComponent<BoxCollider>().center, GetComponent<BoxCollider>().size);
        }

        //draw cube gizmo as lines with set color
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(GetComponent<BoxCollider>().center, GetComponent<BoxCollider>().size);
    }
    #endregion

    /// <summary>
    /// The camera is looked up lazily on first entry rather than at startup.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (cam == null)
            {
                if (man.cameraManager.cameraMovementComponent == null)
                {
                    man.cameraManager.AssignCam();
                }

                if (man.cameraManager.cameraMovementComponent != null)
                {
                    cam = man.cameraManager.cameraMovementComponent;
                }
            }

            // Skipped during cutscenes; a player already inside when the cutscene ends gets no
            // switch until they re-enter.
            if (!man.playerManager.States.isInCutscene)
            {
                cam.SetCameraVolume(targetCameraVolume);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Returns to set 0 only when this volume's set is still active, so overlapping volumes
            // entered later are kept.
            if (returnToSetZeroOnExit && cam != null && cam.GetCameraVolume() == targetCameraVolume)
            {
                cam.SetCameraVolume(0);
            }
        }
    }
}
