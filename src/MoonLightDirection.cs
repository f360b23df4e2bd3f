/*
 * Each frame, in edit mode as well as play mode, turns this object to face the world origin.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoonLightDirection : MonoBehaviour
{
    void Update()
    {
        transform.LookAt(Vector3.zero);
    }
}
