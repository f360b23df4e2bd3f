/*
 * Orbits a debug camera around a followed object, which defaults to the player, at a set distance
 * and height. Yaw and pitch build up from input given through SetCameraInput, and roll builds up
 * from held roll inputs. The camera's rotation and position then ease toward the result each
 * LateUpdate. A helper object named Debug Camera Target is reused if found or created otherwise;
 * it trails the followed object and serves as the orbit centre.
 */
using UnityEngine;

public class OrbitalDebugCamera : MonoBehaviour
{
    public GameObject objectToLook;

    public float rotationSpeed = 2f;
    public bool invertedX = false;
    public bool invertedY = false;

    public float cameraHeight = 2.5f;
    public float cameraDistance = 40f;

    private Vector2 input;
    private bool leftZ;
    private bool rightZ;
    private bool resetRotationZ;

    private Quaternion targetRotation;
    private Vector3 targetPosition;

    private GameObject cameraTarget;
    private Vector3 positionOffset;

    private float cameraHorizontal;
    private float cameraVertical;

    private float yMinLimit = -360;
    private float yMaxLimit = 360;

    private float horizontalAngle;
    private float verticalAngle;

    private float rotationZ;
    private float lerpSpeed = 10;
    private float rotationZSpeed = 25;

    void OnEnable()
    {
        if (cameraTarget == null)
        {
            // Searching by name lets re-enabling reuse an existing helper rather than add another.
            cameraTarget = GameObject.Find("Debug Camera Target");
            if (cameraTarget == null)
            {
                //Create null object for target
                cameraTarget = new GameObject("Debug Camera Target");
            }
        }
        if (objectToLook == null)
        {
            GlobalManagers.CheckPlayerVariables(false);
            objectToLook = man.player;
        }

        // Snaps the helper onto the followed object so the first frames do not ease in from an old
        // spot.
        cameraTarget.transform.position = objectToLook.transform.position;

        // LateUpdate replaces this with a zero-height offset and adds the height along the
        // helper's up instead.
        positionOffset = new Vector3(0f, cameraHeight, -cameraDistance);

        cameraHorizontal = 0;
        cameraVertical = 0;

        // Starting angles come from the current orientation so that enabling does not jump the
        // view.
        horizontalAngle = transform.eulerAngles.y;
        verticalAngle = transform.eulerAngles.x;

        rotationZ = 0f;
    }

    void LateUpdate()
    {
        input.Set(cameraHorizontal, cameraVertical);

        // Horizontal input lowers yaw unless invertedX is set; input 1 at speed 2 turns 2 degrees
        // per frame, whatever the frame time.
        horizontalAngle -= input.x * rotationSpeed * (invertedX ? -1 : 1);
        verticalAngle += input.y * rotationSpeed * (invertedY ? -1 : 1);
        verticalAngle = EtherbornUtils.ClampAngle(verticalAngle, yMinLimit, yMaxLimit);


        positionOffset = new Vector3(0f, 0f, -cameraDistance);


        if (leftZ && !rightZ)
        {

            rotationZ += rotationZSpeed * Time.unscaledDeltaTime;

        }
        else if (rightZ && !leftZ)
        {
            rotationZ -= rotationZSpeed * Time.unscaledDeltaTime;
        }

        if (resetRotationZ)
        {
            rotationZ = 0f;
            resetRotationZ = false;
        }

        targetRotation = Quaternion.Euler(verticalAngle, horizontalAngle, rotationZ);

        // Factor lerpSpeed times unscaled time: at 60 fps, 10/60 ≈ 0.17 of the remaining gap is
        // covered per frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, lerpSpeed * Time.unscaledDeltaTime);
        // The helper uses scaled time, so at time scale zero it stops trailing the object while
        // rotation and position still ease.
        cameraTarget.transform.position = Vector3.Lerp(cameraTarget.transform.position, objectToLook.transform.position, lerpSpeed * Time.deltaTime);
        // Helper position, plus height along the helper's up, plus (0, 0, -distance) rotated; with
        // all angles zero this is 2.5 up and 40 behind along world -Z.
        targetPosition = cameraTarget.transform.position + (cameraTarget.transform.up * cameraHeight) + (targetRotation * positionOffset);
        transform.position = Vector3.Lerp(transform.position, targetPosition, lerpSpeed * Time.unscaledDeltaTime);
    }

    /// <summary>
    /// Values persist until set again, so the caller must send zeros to stop turning.
    /// </summary>
    public void SetCameraInput(float h, float v)
    {
        cameraHorizontal = h;
        cameraVertical = v;
    }

    public void SetRotationZInput(bool l, bool r)
    {
        leftZ = l;
        rightZ = r;
    }   
    /// <summary>
    /// Only raises a flag; the next LateUpdate zeroes the roll.
    /// </summary>
    public void ResetRotationZ()
    {
        resetRotationZ = true;
    }
}
