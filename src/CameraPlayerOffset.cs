/*
 * Each frame, places this object on the line through the player along the camera's forward axis, 5
 * units ahead of the plane that passes through the camera and faces forward.
 */
using UnityEngine;

public class CameraPlayerOffset : MonoBehaviour
{
    Plane cameraPlane;

    public Transform playerGO;

    public Transform cameraGO;

    void Update()
    {
        cameraPlane = new Plane(cameraGO.transform.forward, cameraGO.transform.position);
        cameraPlane.Raycast(new Ray(playerGO.transform.position, -cameraGO.transform.forward), out float enterPoint);
        enterPoint -= 5;
        transform.position = playerGO.transform.position - enterPoint * cameraGO.transform.forward;
    }
}
