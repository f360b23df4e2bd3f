/*
 * Each frame passes the object's right, up and forward axes through
 * EtherbornUtils.ClosestCardinalAxis and draws the results as debug rays from its position.
 */
using UnityEngine;

public class CheckCameraDirection : MonoBehaviour
{
    private Vector3 r;
    private Vector3 u;
    private Vector3 f;

    // Update is called once per frame
    void Update()
    {
        r = EtherbornUtils.ClosestCardinalAxis(transform.right);
        u = EtherbornUtils.ClosestCardinalAxis(transform.up);
        f = EtherbornUtils.ClosestCardinalAxis(transform.forward);

        // Colours follow the usual red, green and blue for right, up and forward, and the lengths
        // 5, 10 and 15 tell them apart.
        Debug.DrawRay(transform.position, r * 5, Color.red);
        Debug.DrawRay(transform.position, u * 10, Color.green);
        Debug.DrawRay(transform.position, f * 15, Color.blue);
    }
}
