using UnityEngine;

/// <summary>
/// Moves the object on an ellipse around where it stood at Start; each flag turns one axis of the
/// path on or off.
/// </summary>
public class Trayectoria : MonoBehaviour
{
    float t;
    public bool horizontal;
    public bool vertical;
    float speed;
    int i;
    Vector3 center;

    void Start()
    {
        speed = 2.0f;
        i = 1;
        center = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // With both flags off the object stays at center; with one on it swings back and forth
        // along that axis.
        transform.position = center + new Vector3((horizontal == true ? 1 : 0) * Mathf.Cos(t), 0, (vertical == true ? 1 : 0) * Mathf.Sin(t));

        i = 1;
        
        // Wraps after ten full turns, 62.8 radians, so t stays small and float precision holds.
        if (t >= 2 * Mathf.PI * 10)
        {
            t = 0;
        }

        // This uses the frame time inside Update, so the speed follows real time, not the
        // frame rate.
        t += i * speed * Time.deltaTime;
    }
}
