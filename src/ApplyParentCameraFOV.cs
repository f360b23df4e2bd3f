using UnityEngine;

/// <summary>
/// Keeps this camera's field of view in sync with the parent camera.
/// </summary>
public class ApplyParentCameraFOV : MonoBehaviour
{
    Camera parentCamera;
    Camera thisCamera;

    void Awake()
    {
        // Needs a parent transform with a Camera; otherwise OnEnable and Update throw.
        parentCamera = transform.parent.GetComponent<Camera>();
        thisCamera = GetComponent<Camera>();
    }

    void OnEnable()
    {
        // Copies at enable so the first frame matches before Update runs.
        thisCamera.fieldOfView = parentCamera.fieldOfView;
    }

    // Update is called once per frame
    void Update()
    {
        thisCamera.fieldOfView = parentCamera.fieldOfView;
    }
}
