/*
 * Keeps the camera at its start offset from the target, turned about world up by a yaw that eases
 * toward the target's yaw, and always facing the target.
 */
using UnityEngine;

public class DebugFollowCamera : MonoBehaviour
{
    public GameObject target;
    public bool lookAtPlayer = false;
    public Vector3 offset;
    public float damping = 3;

    void Start()
    {
        // Offset is target minus camera, so positions are rebuilt by subtracting the rotated
        // offset from the target.
        offset = target.transform.position - transform.position;
    }

    void LateUpdate()
    {
        float currentAngle = transform.eulerAngles.y;
        float desiredAngle = target.transform.eulerAngles.y;
        float angle = Mathf.LerpAngle(currentAngle, desiredAngle, Time.deltaTime * damping);

        Quaternion rotation = Quaternion.Euler(0, angle, 0);
        transform.position = target.transform.position - (rotation * offset);

        transform.LookAt(target.transform);
    }
}
