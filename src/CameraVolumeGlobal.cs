/*
 * A box trigger that picks a camera volume from the player's current gravity direction. Each of
 * the six directions has its own volume number, and a negative number leaves that direction alone.
 * While the player stays inside and neither a story nor a switch cutscene is playing, it finds the
 * CameraMovement through a chain of fallbacks. It then applies the chosen volume unless the
 * player's state marks a cutscene. Exiting can reset the camera to volume 0.
 */
using UnityEngine;

public class CameraVolumeGlobal : MonoBehaviour
{
    private CameraMovement cam;
    public bool returnToSetZeroOnExit;

    //visual aid to know where the camera set will be triggered, sed also as a debug tool:
    [Header("Gizmo options:")]
    public bool solidColor = true;
    Color bodyColor = new Color(0,1,0,0.3f), outlineColor = Color.green;

    #region DEBUG Only!!!
    void OnDrawGizmos()
    {
        BoxCollider boxCollider;
        // With no BoxCollider the assignment yields null, the test fails and nothing is drawn.
        if (boxCollider = GetComponent<BoxCollider>())
        {
            Gizmos.matrix = transform.localToWorldMatrix;

            //draw cube gizmo with set color
            if (solidColor)
            {
                Gizmos.color = bodyColor;
                Gizmos.DrawCube(boxCollider.center, boxCollider.size);
            }

            //draw cube gizmo as lines with set color
            Gizmos.color = outlineColor;
            Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
        }
    }

    void OnDrawGizmosSelected()
    {
        BoxCollider boxCollider;
        if (boxCollider = GetComponent<BoxCollider>())
        {
            Gizmos.matrix = transform.localToWorldMatrix;

            //select trigger with white color
            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
        }
    }
    #endregion

    [Header("Target 'Camera Volume' number for each gravity:")]
    [Tooltip("Use '-1' to ignore this gravity.")]
    public int xPositiveVolume = -1;
    [Tooltip("Use '-1' to ignore this gravity.")]
    public int xNegativeVolume = -1;
    [Tooltip("Use '-1' to ignore this gravity.")]
    public int yPositiveVolume = -1;
    [Tooltip("Use '-1' to ignore this gravity.")]
    public int yNegativeVolume = -1;
    [Tooltip("Use '-1' to ignore this gravity.")]
    public int zPositiveVolume = -1;
    [Tooltip("Use '-1' to ignore this gravity.")]
    public int zNegativeVolume = -1;

    void OnTriggerStay(Collider other)
    {
        // This runs on every physics step of overlap. Any playing story or switch cutscene skips
        // the whole step, including the camera lookup.
        if (other.CompareTag("Player") && !man.cutsceneManager.GetAStoryCutsceneIsPlaying() && !man.cutsceneManager.GetASwitchCutsceneIsPlaying())
        {
            if (cam == null)
            {
                // The managers are assigned first because the next steps read cameraManager. Then
                // the scene-specific objects are linked, and the scene setup's camera is tried
                // last.
                if (man.cameraManager == null)
                {
                    man.globalManagers.AssignManagers();
                }

                if (man.cameraManager.cameraMovementComponent == null)
                {
                    man.cameraManager.LinkSceneSpecificGameobjects();
                }

                if (man.cameraManager.cameraMovementComponent != null)
                {
                    cam = man.cameraManager.cameraMovementComponent;
                }

                if (cam == null)
				{
                    if (man.currentSceneSetup != null && man.currentSceneSetup.cam != null)
					{
                        cam = man.currentSceneSetup.cam.GetComponent<CameraMovement>();
					}
					else
					{
                        // Returning leaves cam null, so the next trigger step repeats the whole
                        // lookup.
                        return;
					}
				}
            }

            if (cam != null)
            {
                // -1 stays when the gravity has no volume assigned, and nothing is applied.
                int finalTransitionNumber = -1; //Default value
                // Example: under Y_Negative gravity with yNegativeVolume 3, the camera gets volume
                // 3. If yNegativeVolume is -1, nothing changes.
                switch (man.playerManager.GetGravity(false))
                {
                    case EtherbornUtils.Direction.X_Positive:
                        if (xPositiveVolume >= 0)
						{
                            finalTransitionNumber = xPositiveVolume;
                        }
                        break;

                    case EtherbornUtils.Direction.Y_Positive:
                        if (yPositiveVolume >= 0)
                        {
                            finalTransitionNumber = yPositiveVolume;
                        }
                        break;

                    case EtherbornUtils.Direction.Z_Positive:
                        if (zPositiveVolume >= 0)
                        {
                            finalTransitionNumber = zPositiveVolume;
                        }
                        break;

                    case EtherbornUtils.Direction.X_Negative:
                        if (xNegativeVolume >= 0)
                        {
                            finalTransitionNumber = xNegativeVolume;
                        }
                        break;

                    case EtherbornUtils.Direction.Y_Negative:
                        if (yNegativeVolume >= 0)
                        {
                            finalTransitionNumber = yNegativeVolume;
                        }
                        break;

                    case EtherbornUtils.Direction.Z_Negative:
                        if (zNegativeVolume >= 0)
						{
                            finalTransitionNumber = zNegativeVolume;
						}
                        break;

                    // Any other direction value leaves the number at -1.
                    default:
                        break;
                }

                if (finalTransitionNumber >= 0)
				{
                    // This check reads the player's own cutscene state, separate from the cutscene
                    // manager checks above.
                    if (!man.playerManager.States.isInCutscene)
                    {
                        cam.SetCameraVolume(finalTransitionNumber);
                    }
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The reset does not check which volume is active, so it also replaces a volume set by
            // another trigger.
            if (returnToSetZeroOnExit && cam != null)
            {
                cam.SetCameraVolume(0);
            }
        }
    }

	/// <summary>
	/// Tries to get the camera before any trigger step. If this leaves cam null, OnTriggerStay's
	/// longer fallback chain tries again.
	/// </summary>
	private void Start()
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
    }
}
