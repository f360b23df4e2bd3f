/*
 * Trigger volume that eases a camera's field of view to FOV when a Player-tagged collider enters,
 * and back to the value recorded at setup when it leaves. CheckCam gets the camera from
 * man.cameraManager and stores its starting FOV. Each transition runs as one coroutine that
 * replaces any running one, and it tells the camera movement component when FOV lerping begins and
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFOVVolume : MonoBehaviour
{
    private bool isInitialized = false;

    private const float LERP_SPEED = 0.25f;

    private Camera cam;
    private float originalFOV = 40;

    [Range(10, 100)] public float FOV = 40;

    private Coroutine changeCoroutine;

    private AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    void Start()
    {
        CheckCam();
    }

    // ZOOM IN
    IEnumerator OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // If Start could not find the camera, the lookup is retried one frame later, before
            // any lerp uses cam.
            if (!isInitialized)
            {
                // Wait until Start so that the required components are initialized!
                yield return null;

                CheckCam();
            }
            StartLerpCameraFOV(FOV, true);
        }
    }

    // ZOOM OUT
    IEnumerator OnTriggerExit(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            if (!isInitialized)
            {
                // Wait until Start so that the required components are initialized!
                yield return null;

                CheckCam();
            }
            StartLerpCameraFOV(originalFOV, false);
        }
    }

    private void CheckCam()
    {
        if (cam == null)
        {
            cam = man.cameraManager.cameraComponent;
        }

        if (cam != null)
        {
            // This runs only until the camera is first found, so a zoom out restores the FOV from
            // that moment, not any later value.
            originalFOV = cam.fieldOfView;
            isInitialized = true;
        }
    }

    #region Lerp Zoom In / Zoom Out

    void StartLerpCameraFOV(float newFOV, bool setCamIsLerpingFOV)
    {
        // Stopping the running lerp keeps two coroutines from writing the FOV in the same frame.
        if (changeCoroutine != null)
        {
            StopCoroutine(changeCoroutine);
        }

        changeCoroutine = StartCoroutine(LerpFOV(newFOV, setCamIsLerpingFOV));
    }

    IEnumerator LerpFOV(float newFOV, bool setCamIsLerpingFOV)
    {
        if (setCamIsLerpingFOV)
        {
            man.cameraManager.cameraMovementComponent.SetLerpingFOV(true);
        }

        float t = 0;
        float startFov = cam.fieldOfView;

        while (t < 1)
        {
            man.cameraManager.cameraMovementComponent.StopZoomOutCoroutine();
            // The ease-in-out curve maps t to a smoothed fraction of the path from startFov to
            // newFOV, so the change starts and ends slowly.
            cam.fieldOfView = Mathf.Lerp(startFov, newFOV, curve.Evaluate(t));
            // t grows by 0.25 per second, so a transition takes about four seconds at any frame
            // rate; at 60 fps each frame adds about 0.0042.
            t += LERP_SPEED * Time.deltaTime;

            yield return null;
        }

        // The last pass through the loop used a t just under 1, so the exact target is written
        // once the loop ends.
        cam.fieldOfView = newFOV;

        if(!setCamIsLerpingFOV)
        {
            // Finished zoom out
            man.cameraManager.cameraMovementComponent.SetLerpingFOV(false);
        }
    }

    #endregion
}
