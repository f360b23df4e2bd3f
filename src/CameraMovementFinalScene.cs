/*
 * Keeps the camera following the player's X position, at the horizontal offset it had at start,
 * while its Y and Z stay fixed. The X target is clamped to within amplitudeX of the camera's
 * starting X, and the camera eases toward that target every LateUpdate.
 */
using UnityEngine;

public class CameraMovementFinalScene : MonoBehaviour
{
    Vector3 startPosition, finalPosition;
    float initialXOffset, positionY, positionZ;

    public float
        speed = 1;

    [Range(0, 30)]
    public float amplitudeX = 5; 

    void Start()
    {
        // These values are captured once, so the offset, height and depth stay the ones from the
        // first frame, whatever moves the transform later.
        startPosition = transform.position;
        initialXOffset = transform.position.x - man.player.transform.position.x;
        positionY = transform.position.y;
        positionZ = transform.position.z;
    }

    void LateUpdate()
    {
        finalPosition = man.player.transform.position;
        finalPosition.x += initialXOffset;
        finalPosition.y = positionY;
        finalPosition.z = positionZ;

        // Example: with startPosition.x 10 and amplitudeX 5, a target of 17 is clamped to 15 and a
        // target of 3 is clamped to 5.
        if (finalPosition.x > startPosition.x + amplitudeX) //if player goes too far, stop the camera
        {
            finalPosition.x = startPosition.x + amplitudeX;
        }

        else if (finalPosition.x < startPosition.x - amplitudeX)
        {
            finalPosition.x = startPosition.x - amplitudeX;
        }

        // Each frame this moves a fraction deltaTime*speed of the remaining distance, so motion
        // slows near the target. At speed 1 and 60 fps that is about 1/60 of the gap per frame.
        transform.position = Vector3.Lerp(transform.position, finalPosition, Time.deltaTime * speed);
    }
}
