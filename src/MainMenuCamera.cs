/*
 * On start, places the camera at the start position and, if the end position differs, glides it
 * there along an easing curve in unscaled time, snapping exactly to the end once progress reaches
 * 1.
 */
using UnityEngine;

public class MainMenuCamera : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector3 endPosition;
    public AnimationCurve easingCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float speed = 5f;

    private bool moveToEndPosition = false;
    private float t = 0;

    void Start()
    {
        transform.position = startPosition;
        if (this.endPosition != this.startPosition)
        {
            this.t = 0;
            this.moveToEndPosition = true;
        }
    }
    void Update()
    {
        if (moveToEndPosition)
        {
            if (t < 1f)
            {
                transform.position = Vector3.Lerp(startPosition, endPosition, easingCurve.Evaluate(t));
                // Progress rises by speed per real second, so the default of 5 finishes in about
                // 0.2 seconds.
                t += Time.unscaledDeltaTime * speed;
            }
            else
            {
                transform.position = endPosition;
                moveToEndPosition = false;
            }
        }
    }
}
