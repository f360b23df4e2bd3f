/*
 * Orbits the camera horizontally around the target by an angle built from mouse X movement,
 * keeping the start offset and facing the target.
 */
using UnityEngine;

public class DebugMouseCamera : MonoBehaviour
{
    public GameObject target;
    public Vector3 offset;

    public float rotateSpeed = 5;
    public float desiredAngle;

    void Start()
    {
        offset = target.transform.position - transform.position;
    }

    void LateUpdate()
    {
        float horizontal = Input.GetAxis("Mouse X") * rotateSpeed;
        // The angle grows without wrapping, and Quaternion.Euler treats 370 the same as 10.
        desiredAngle += horizontal;

        Quaternion rotation = Quaternion.Euler(0, desiredAngle, 0);
        transform.position = target.transform.position - (rotation * offset);

        transform.LookAt(target.transform);
    }
}
