/*
 * Spins an object and bobs it around a centre point in local space. Awake takes the current local
 * position as the centre unless one was set. Each Update rotates the object on the enabled axes
 * and writes the centre plus a wave offset. The awakeLoop and updatePosition flags let a later
 * re-enable move the centre.
 */
using UnityEngine;

public class ItemFloatSpin : MonoBehaviour
{
    public Vector3 center;
    private Vector3 newRotation;
    public float offset = 0.0f;
    public bool movementX = false;
    public bool movementY;
    public bool movementZ = false;
    public Vector3 movementAmplitude;
    public Vector3 movementSpeed;
    public bool onlyPositiveMovementValues;
    public bool rotationX = false;
    public bool rotationY;
    public bool rotationZ = false;
    public Vector3 rotationSpeed;
    private bool awakeLoop = false;
    private bool updatePosition = false;
    private Vector3 displacement;
    float t;

    private void Awake()
    {
        if (center == Vector3.zero)
            center = transform.localPosition;

        // Marks the first enable after Awake, so only later enables ask for a centre check. The
        // first Update clears both flags.
        awakeLoop = true;
        updatePosition = false;
    }

    private void OnEnable()
    {
        // When re-enabled after the first enable, a position set while it was off becomes the new
        // center at the next Update.
        if (!awakeLoop)
            updatePosition = true;
    }

    void Update()
    {
        if (awakeLoop)
        {
            awakeLoop = false;
            updatePosition = false;
        }
        if (updatePosition)
        {
            // Left where it was, it keeps its center; moved while off, it bobs around its new place.
            if (transform.localPosition != center + displacement)
                center = transform.localPosition;
            updatePosition = false;
        }
        //Rotación
        newRotation = new Vector3((rotationX ? 1 : 0) * rotationSpeed.x, (rotationY ? 1 : 0) * rotationSpeed.y, (rotationZ ? 1 : 0) * rotationSpeed.z);
        // rotationSpeed is scaled by 10, so a speed of 9 turns 90 degrees per second.
        transform.Rotate(newRotation * 10f * Time.deltaTime);

        //Movimiento
        Vector3 dir;
        // x follows a cosine and y and z a sine, so at the start x is at full amplitude while y
        // and z are at the centre. A speed of 2 gives a period of about 3.14 seconds.
        dir.x = Mathf.Cos(t * movementSpeed.x);
        dir.y = Mathf.Sin(t * movementSpeed.y);
        dir.z = Mathf.Sin(t * movementSpeed.z);

        // Clamping drops the negative half of each wave, so the object rises, returns, and then
        // rests at the centre for half of each period.
        if (onlyPositiveMovementValues)
        {
            if (dir.x < 0)
                dir.x = 0;

            if (dir.y < 0)
                dir.y = 0;

            if (dir.z < 0)
                dir.z = 0;
        }

        displacement = new Vector3((movementX ? 1 : 0) * movementAmplitude.x * dir.x, (movementY ? 1 : 0) * movementAmplitude.y * dir.y, (movementZ ? 1 : 0) * movementAmplitude.z * dir.z);
        transform.localPosition = center + displacement;

        t += Time.deltaTime;
    }
}
