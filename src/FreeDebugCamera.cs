/*
 * Drives a free-flying camera from inputs pushed in through its setter methods: each LateUpdate it
 * moves along its own right and forward axes, rolls while one roll input is held, and turns by
 * smoothed look input. Gamepad-style rotation input takes priority; otherwise mouse input is used
 * unless the pause menu reports paused. Rotation is rebuilt each frame from the pitch and yaw
 * captured in OnEnable plus the accumulated turn, so re-enabling clears the turn. Movement and
 * roll use unscaled time and keep working while the time scale is zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreeDebugCamera : MonoBehaviour
{
    private Vector2 cameraMovementInput;
    private Vector2 cameraRotationInput;
    private Vector2 mouseInput;

    private bool leftZ;
    private bool rightZ;
    private bool resetRotationZ;

    public float movSpeed = 20;
    public float zRotationSpeed = 25;

    public float maxAngleX = 360;
    public float maxAngleY = 360;

    private float sensitivity = 0.1f;
    private float sensitivityMultiplier = 1f;
    private float smoothing = 4f;

    //Other variables
    private Vector2 targetDirection;
    private Vector2 rotationSmooth;
    private Vector2 rotationAbsolute;
    private float rotationZ;

    private Dictionary<string, string> loadedParameters;

    void OnEnable()
    {
        // Base pitch and yaw in degrees; the z of zero drops any starting roll once rotation is
        // rebuilt from this.
        targetDirection = new Vector2(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y);

        mouseInput = Vector2.zero;
        rotationSmooth = Vector2.zero;
        rotationAbsolute = Vector2.zero;

        rotationZ = 0;
    }

    void LateUpdate()
    {
        // With movSpeed 20 and full input the camera moves 20 units per real second along its own
        // axes.
        transform.position += movSpeed * cameraMovementInput.x * transform.right * Time.unscaledDeltaTime;
        transform.position += movSpeed * cameraMovementInput.y * transform.forward * Time.unscaledDeltaTime;

        // Holding both roll inputs, or neither, leaves the roll unchanged.
        if (leftZ && !rightZ)
        {

            rotationZ += zRotationSpeed * Time.unscaledDeltaTime;

        }
        else if (rightZ && !leftZ)
        {
            rotationZ -= zRotationSpeed * Time.unscaledDeltaTime;
        }

        // The reset flag is used once and then cleared.
        if (resetRotationZ)
        {
            rotationZ = 0f;
            resetRotationZ = false;
        }


        Vector2 input = Vector2.zero;

        // Exact comparison, so any nonzero stick value wins over the mouse; stick input gets 0.25
        // sensitivity and mouse input gets 0.05.
        if (!cameraRotationInput.Equals(Vector2.zero))
        {
            input = new Vector2(cameraRotationInput.x, cameraRotationInput.y);
            sensitivity = 0.25f * sensitivityMultiplier;
        }
        else if (!mouseInput.Equals(Vector3.zero) && !man.menuManager.IsInPause)
        {
            input = new Vector2(mouseInput.x, mouseInput.y);
            sensitivity = 0.05f * sensitivityMultiplier;
        }

        //Input values go here
        input = Vector2.Scale(input, new Vector2(sensitivity * smoothing, sensitivity * smoothing));

        // Each frame moves the smoothed value 1/smoothing of the way toward the scaled input,
        // which was already multiplied by smoothing; for example, a stick x of 1 scales to 0.25 ×
        // 4 = 1, so yaw settles at about 1 degree per frame.
        rotationSmooth.x = Mathf.Lerp(rotationSmooth.x, input.x, 1f / smoothing);
        rotationSmooth.y = Mathf.Lerp(rotationSmooth.y, input.y, 1f / smoothing);

        rotationAbsolute += rotationSmooth;

        // A limit of 360 or more turns clamping off; maxAngleX 180 keeps the yaw offset within ±90
        // degrees.
        if (maxAngleX < 360)
            rotationAbsolute.x = Mathf.Clamp(rotationAbsolute.x, -maxAngleX * .5f, maxAngleX * .5f);

        if (maxAngleY < 360)
            rotationAbsolute.y = Mathf.Clamp(rotationAbsolute.y, -maxAngleY * .5f, maxAngleY * .5f);

        // Pitch is applied about the base orientation's left axis, then yaw about world up
        // converted into local space, then roll about the resulting forward axis.
        Quaternion yRotation = Quaternion.Euler(targetDirection);
        Quaternion xRotation = Quaternion.AngleAxis(rotationAbsolute.y, yRotation * Vector3.left);

        transform.localRotation = xRotation * yRotation;

        Quaternion yawRotation = Quaternion.AngleAxis(rotationAbsolute.x, transform.InverseTransformDirection(Vector3.up));
        transform.localRotation = transform.localRotation * yawRotation;

        Quaternion rollRotation = Quaternion.AngleAxis(rotationZ, transform.forward);
        transform.localRotation = rollRotation * transform.localRotation;
    }

    public void SetCameraMovementInput(float h, float v)
    {
        cameraMovementInput = new Vector2(h, v);
    }

    public void SetCameraRotationInput(float h, float v)
    {
        cameraRotationInput = new Vector2(h, v);
    }

    public void SetMouseInput(float h, float v)
    {
        mouseInput = new Vector2(h, v);
    }

    /// <summary>
    /// Both flags stay as set until the caller sends new values.
    /// </summary>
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
