/*
 * Spins a UI element clockwise at 270 degrees per second, using unscaled time so it keeps turning
 * while the time scale is zero. Its rotation resets each time it is enabled.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour
{
    private RectTransform rectComponent;
    private float rotateSpeed = 270f;

    private void OnEnable()
    {
        rectComponent = GetComponent<RectTransform>();
        rectComponent.localRotation = Quaternion.identity;
    }

    // Update is called once per frame
    void Update()
    {
        rectComponent.Rotate(0f, 0f, -rotateSpeed * Time.unscaledDeltaTime);
    }
}
