/*
 * Each frame, copies the player's X onto this transform and keeps its own Y and Z.
 */
using UnityEngine;

public class CameraPathControl : MonoBehaviour
{
    public Transform player;

    void Awake()
    {

    }

    void Update()
    {
        transform.position = new Vector3(player.position.x, transform.position.y, transform.position.z);
    }
}
