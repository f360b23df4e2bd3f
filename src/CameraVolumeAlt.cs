using UnityEngine;

/// <summary>
/// Chooses between two camera sets based on which of two gravities the player has while inside.
/// </summary>
public class CameraVolumeAlt : MonoBehaviour
{
    private CameraMovement cam;
    public EtherbornUtils.Direction firstGravity;
    public int firstCameraVolume; //primeiro set da camara
    public EtherbornUtils.Direction secondGravity;
    public int secondCameraVolume; //segundo set da camara
    public bool returnToSetZeroOnExit;

    //visual aid to know where the camera set will be triggered, sed also as a debug tool:
    [Header("Gizmo options:")]
    public bool solidColor;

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

    /// <summary>
    /// Runs every physics step while inside, so a gravity change inside the box switches set at
    /// once; other gravities leave the set alone.
    /// </summary>
    void OnTriggerStay(Collider other) //Defines the CameraSet to load when object is inside the trigger areas
    {
        if (other.CompareTag("Player"))
        {
            if (cam == null)
            {
                // Looked up by the object name "Main Camera"; renaming that object breaks this
                // lookup.
                cam = GameObject.Find("Main Camera").GetComponent<CameraMovement>();
            }

            if (other.GetComponent<PlayerManager>().GetGravity(false) == firstGravity) //first direction is forward
            {
                cam.SetCameraVolume(firstCameraVolume);
            }
            else if (other.GetComponent<PlayerManager>().GetGravity(false) == secondGravity) //else if second direction is foward
            {
                cam.SetCameraVolume(secondCameraVolume);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Resets to set 0 regardless of which set is active, unlike CameraVolume.
            if (returnToSetZeroOnExit)
            {
                cam.SetCameraVolume(0);
            }
        }
    }

    void Awake()
    {
        cam = GameObject.Find("Main Camera").GetComponent<CameraMovement>();
    }

    void Start()
    {
    }
}
