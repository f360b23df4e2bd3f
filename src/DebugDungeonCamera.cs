/*
 * Follows a target at the world-space offset it had at start, easing toward that spot each frame
 * and optionally turning to face the target.
 */
using UnityEngine;

public class DebugDungeonCamera : MonoBehaviour
{
    public GameObject target;
    public bool lookAtPlayer = false;
    public Vector3 offset;

    public float damping = 3;

    void Start()
    {
        offset = this.transform.position - target.transform.position;
    }

    void LateUpdate()
    {
        Vector3 desiredPosition = target.transform.position + offset;
        // Lerp factor is deltaTime times damping: at 60 fps with damping 3 the camera covers 5% of
        // the remaining gap per frame.
        Vector3 position = Vector3.Lerp(transform.position, desiredPosition, Time.deltaTime * damping);
        transform.position = position;

        if(lookAtPlayer)
            transform.LookAt(target.transform.position);
    }
}
