/*
 * Orbits around a target, or the world origin when there is none, while the left mouse button is
 * held. It keeps the camera at a set distance unless geometry lies in between, in which case it
 * pulls in to stop one unit short of the hit.
 */
using UnityEngine;

public class TESTCAMERA : MonoBehaviour
{
    public Transform targetTransform;

    public float cameraDistance = 20;
    public float cameraReturnSpeed = 10;
    public float cameraSpeed = 300;

    // Update is called once per frame
    void LateUpdate()
    {
        float deltaX = 0.0f;
        float deltaY = 0.0f;

        Vector3 posTarget;
        if (targetTransform != null)
        {
            posTarget = targetTransform.position;
        }
        else
        {
            posTarget = Vector3.zero;
        }

        transform.Translate(-Vector3.forward * cameraReturnSpeed * Time.deltaTime);

        if (Input.GetMouseButton(0))
        {
            deltaX = Input.GetAxis("Mouse X") * cameraSpeed;
            deltaY = Input.GetAxis("Mouse Y") * cameraSpeed;

            // Yaw turns about world up and pitch about the camera's own right axis, both centred
            // on the target.
            transform.RotateAround(posTarget, Vector3.up, deltaX * Time.deltaTime);
            transform.RotateAround(posTarget, transform.right, -deltaY * Time.deltaTime);
        }

        // Casts one unit past the wanted distance; with distance 20 and a hit at 12, r becomes 11.
        float r = cameraDistance + 1;

        Ray ray = new Ray(posTarget, transform.position - posTarget);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, r))
        {
            r = hit.distance - 1;

        }

        if (r > cameraDistance)
        {
            r = cameraDistance;
        }

        // A hit closer than one unit makes r negative, and zero then places the camera on the
        // target.
        if (r < 0)
        {
            r = 0;
        }

        transform.position = ray.GetPoint(r);
    }
}
