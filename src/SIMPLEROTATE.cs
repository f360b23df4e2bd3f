using UnityEngine;

public class SIMPLEROTATE : MonoBehaviour
{
    public float speed = 1.0f;
    // Update is called once per frame
    void Update()
    {
        // Orbits the world origin, not its own pivot; speed is degrees per second.
        transform.RotateAround(Vector3.zero, Vector3.up, speed * Time.deltaTime);
    }
}
