using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Widens the camera's field of view while the zoom-out input is held and stops the player
/// sprinting and jumping for as long as it lasts. On release the FOV eases back. Needs a Camera and
/// a CameraMovement on the same GameObject.
/// </summary>
public class CameraZoomOutManager : MonoBehaviour
{
    //Camera component
    private Camera mainCam;
    private CameraMovement camMovement;
    private Camera originalMainCamera;

    //Variables for camera
    private float originalCameraFOV;
    private bool cameraZoomOutDown;
    private bool cameraZoomOutUp;

    private bool isZooming;//If is zooming or not
    private bool adaptingToZoomOut;
    private bool adaptingToOriginal;

    [Header("New Simple Zoom")]
    [Range(0.1f, 10)]
    public float zoomOutSpeed = 3;
    [Range(0.1f, 10)]
    public float zoomOutReturnSpeed = 2;
    [Range(0.1f, 100)]
    public float zoomOutFOV = 65;
    [Range(0, 1)]
    public float zoomOutOffsetFactor = 0.2f;

    private bool forcePlayerToWalk = true;
    private bool forcedPlayerToWalk;//Sees if player was forced for walking
    private bool triggerForcePlayerToWalk;//Artificial trigger to focus
    private bool triggerUndoForcePlayerToWalk;//Artificial trigger to unfocus

    private Coroutine zoomOutCoroutine;



    // Start is called before the first frame update
    void Start()
    {
        GlobalManagers.CheckPlayerVariables(true);

        mainCam = GetComponent<Camera>();//Grab Camera Component
        camMovement = GetComponent<CameraMovement>();//Grab CameraMovement Component
        // Captured once, at Start. Every return path, including ResetZoomOut, restores this exact
        // value, so FOV changes made later by other code are overwritten when the zoom ends.
        originalCameraFOV = GetComponent<Camera>().fieldOfView;
    }

    /// <summary>
    /// Returns false when no CameraMovement component is present.
    /// </summary>
    public bool CanZoomOut()
    {
        bool can = false;
        if (camMovement != null)
        {
            can = camMovement.GetCanZoomOut();
        }
        return can;
    }


    //Methods
    public void SetZoomOutButtons(bool down, bool up, bool forceExit = false)
    {
        // Both flags are stored but act only through DoZoom. A start request while already
        // zooming, or an end request while idle, does nothing, so repeating the same call each
        // frame is harmless.
        cameraZoomOutDown = down;
        cameraZoomOutUp = up;
        DoZoom(cameraZoomOutDown, cameraZoomOutUp, forceExit);
    }
    public void ForceExitZoomOut()
    {
        SetZoomOutButtons(false, true, true);
    }
    public void ResetZoomOut()
    {
        isZooming = false;
        cameraZoomOutDown = false;
        cameraZoomOutUp = false;
        adaptingToZoomOut = false;
        adaptingToOriginal = false;
        mainCam.fieldOfView = originalCameraFOV;
        man.playerManager.BlockPlayerInputs(false);
        man.playerManager.ForceNoSprintingNoJumping(false);
        // This also ends any other coroutine running on this component, not only the FOV blend.
        StopAllCoroutines();
        camMovement.SetAdaptingZoom(false);
        camMovement.SetZoomOutState(false);
    }
    private void DoZoom(bool enterZoom, bool exitZoom, bool forceExit = false)
    {
        // While CameraMovement ignores user input, every call counts as a release, so a zoom
        // cannot start and an active one ends.
        if (camMovement.GetIgnoreUserInput())
        {
            enterZoom = false;
            exitZoom = true;
        }
        // Setting isZooming makes the exit branch below run even when no zoom is active. Setting
        // forcedPlayerToWalk makes that branch also lift the sprint and jump block. Clearing both
        // adapting flags guarantees the return blend is restarted.
        if (forceExit)
        {
            isZooming = true;
            enterZoom = false;
            exitZoom = true;
            adaptingToZoomOut = false;
            adaptingToOriginal = false;
            forcedPlayerToWalk = true;//Mark that we are forcing walking
        }
        // Enter and exit are both checked in the same call. If both are true while idle, the zoom
        // starts and ends at once, and the return blend replaces the zoom-out blend.
        if (!isZooming && enterZoom)//Started zooming
        {
            isZooming = true;
            if (forcePlayerToWalk && !forcedPlayerToWalk)
            {
                triggerForcePlayerToWalk = true;
            }
            // A zoom-out blend already running is left alone rather than restarted.
            if (!adaptingToZoomOut)
            {
                adaptingToOriginal = false;
                if (zoomOutCoroutine != null)
                {
                    StopCoroutine(zoomOutCoroutine);// Stop the previous coroutine if it's running
                    zoomOutCoroutine = null;
                }
                zoomOutCoroutine = StartCoroutine(AdaptMainCameraToZoomOutCamera());// Start a new coroutine
            }
            if (triggerForcePlayerToWalk)
            {
                man.playerManager.ForceNoSprintingNoJumping(true);
                triggerForcePlayerToWalk = false;
                forcedPlayerToWalk = true;
            }

        }
        if (isZooming && exitZoom)//Ended zooming
        {
            isZooming = false;
            if (forcedPlayerToWalk)
            {
                triggerUndoForcePlayerToWalk = true;
            }

            if (!adaptingToOriginal)
            {
                adaptingToZoomOut = false;
                if (zoomOutCoroutine != null)
                {
                    StopCoroutine(zoomOutCoroutine);// Stop the previous coroutine if it's running
                    zoomOutCoroutine = null;
                }
                zoomOutCoroutine = StartCoroutine(AdaptMainCameraToOriginalCamera());// Start a new coroutine
            }
            if (triggerUndoForcePlayerToWalk)
            {
                man.playerManager.ForceNoSprintingNoJumping(false);

                triggerUndoForcePlayerToWalk = false;
                forcedPlayerToWalk = false;
            }
        }
    }
    /// <summary>
    /// The FOV eases exponentially: each frame covers zoomOutSpeed * deltaTime of the remaining
    /// gap. At speed 3 and 60 fps that is 5% per frame, so a 5 degree gap drops under 0.01 after
    /// about 120 frames, roughly 2 s.
    /// </summary>
    private IEnumerator AdaptMainCameraToZoomOutCamera()
    {
        adaptingToZoomOut = true;
        camMovement.SetAdaptingZoom(true);
        float initialCameraFOV = mainCam.fieldOfView;
        float finalCameraFOV = zoomOutFOV;
        if (camMovement != null)
        {
            camMovement.SetZoomOutState(true);
        }


        // Interpolate FOV over time
        while (Mathf.Abs(mainCam.fieldOfView - finalCameraFOV) > 0.01f)
        {
            mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, finalCameraFOV, zoomOutSpeed * Time.deltaTime);
            yield return null;
        }

        // Ensure FOV is exactly the final value
        mainCam.fieldOfView = finalCameraFOV;

        adaptingToZoomOut = false;
    }

    // Coroutine to interpolate FOV over time
    private IEnumerator AdaptMainCameraToOriginalCamera()
    {
        // SetAdaptingZoom(false) is called when this blend finishes, in StopZoomOutCoroutine and in
        // ResetZoomOut. The zoom-out blend leaves it true.
        adaptingToOriginal = true;
        float initialCameraFOV = mainCam.fieldOfView;
        if (camMovement != null)
        {
            camMovement.SetZoomOutState(false);
        }

        // Interpolate FOV over time
        while (Mathf.Abs(mainCam.fieldOfView - originalCameraFOV) > 0.01f)
        {
            mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, originalCameraFOV, zoomOutReturnSpeed * Time.deltaTime);
            yield return null;
        }

        // Ensure FOV is exactly the original value
        mainCam.fieldOfView = originalCameraFOV;
        adaptingToOriginal = false;
        camMovement.SetAdaptingZoom(false);
    }

    /// <summary>
    /// Does nothing unless a blend handle is stored.
    /// </summary>
    public void StopZoomOutCoroutine()
    {
        if (zoomOutCoroutine != null)
        {
            // Stop the running coroutine
            StopCoroutine(zoomOutCoroutine);
            zoomOutCoroutine = null; // Set coroutine to null
            adaptingToZoomOut = false;
            adaptingToOriginal = false;
            camMovement.SetAdaptingZoom(false);
            camMovement.SetZoomOutState(false);
        }
    }
}
