/*
 * Every frame turns this object to face along the camera's forward, or opposite it when inverted,
 * so it stays parallel to the view.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private Transform cam;
    public bool invertDirection;

    void Start()
    {
        cam = man.cameraManager.cam.transform;
    }

    void Update()
    {
        // Fetches the camera transform again if it has been lost.
        if (cam == null)
            cam = man.cameraManager.cam.transform;

        if (cam != null)
            transform.rotation = Quaternion.LookRotation((invertDirection ? -1 : 1) * cam.forward);
    }
}
