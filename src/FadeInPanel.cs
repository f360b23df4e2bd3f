/*
 * Slides a target transform along one local axis and fades the alpha of listed Text and Image
 * objects when a collider tagged Player enters or leaves this trigger. The trigger handlers set
 * state (1 opens, 0 closes) and either start a run or redirect the one playing. Update chooses
 * start and end poses from state and advances t by speed per second through the curve, until
 * CheckAnimationEnd stops the run once t passes 1. OnEnable stores each object's original color,
 * used as the RGB of every fade target, and resets the panel to closed and transparent.
 */
using UnityEngine;
using UnityEngine.UI;

[SelectionBase]
public class FadeInPanel : MonoBehaviour
{
    /// <summary>
    /// Local axis along which the closed pose is offset from the origin.
    /// </summary>
    public enum MovementDirection { X, Y, Z }

    public Transform target;

    public MovementDirection movDirection = MovementDirection.Y;
    /// <summary>
    /// Offset of the closed pose along the chosen axis; the open pose is always the local origin.
    /// </summary>
    public float displacement = -100.0f;

    Vector3 positionUp;
    Vector3 positionDown;

    float alphaUp;
    float alphaDown;

    /// <summary>
    /// Position captured when a trigger event arrives mid-run; the redirected run starts from here
    /// instead of the usual start pose.
    /// </summary>
    Vector3 interrumpedPosition;
    Vector3 startPosition;
    Vector3 endPosition;
    float startAlpha;
    float endAlpha;

    /// <summary>
    /// Filled in OnEnable with one entry per object in objectsToLerp, in the same order.
    /// </summary>
    Color[] originalColors;
    public GameObject[] objectsToLerp;

    public float speed = 1.5f;
    int state;

    bool animationIsPlaying;
    bool animationInterrumped;
    float t;

    /// <summary>
    /// Maps normalized time t to a blend weight; its shape sets the easing of both the slide and
    /// the fade.
    /// </summary>
    public AnimationCurve curve;

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            state = 1;
            if (animationIsPlaying)         //Prevent led vibration by launching this animation when the other is playing
            {
                // Restarting t while a run plays makes the motion continue from the current
                // position toward the new end pose, rather than jumping back to that pose's start.
                animationInterrumped = true;
                t = 0.0f;
                interrumpedPosition = target.localPosition;
            }
            else
            {
                // The target is reactivated before opening because a finished close run
                // deactivates it.
                target.gameObject.SetActive(true);
                TriggerAnimation();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            state = 0;
            if (animationIsPlaying)         //Prevent led vibration by launching this animation when the other is playing
            {
                animationInterrumped = true;
                t = 0.0f;
                interrumpedPosition = target.localPosition;
            }
            else
            {
                TriggerAnimation();
            }
        }
    }

    private void OnEnable()
    {
        //change by selecting enum
        positionUp = new Vector3(0.0f, 0.0f, 0.0f);
        // For example, Y with displacement -100 puts the closed pose at (0, -100, 0); values
        // outside the enum also fall back to Y.
        switch (movDirection)
        {
            case MovementDirection.X:
                positionDown = new Vector3(displacement, 0.0f, 0.0f);
                break;
            case MovementDirection.Y:
                positionDown = new Vector3(0.0f, displacement, 0.0f);
                break;
            case MovementDirection.Z:
                positionDown = new Vector3(0.0f, 0.0f, displacement);
                break;
            default:
                positionDown = new Vector3(0.0f, displacement, 0.0f);
                break;
        }

        //change for min/max alpha
        alphaDown = 0.0f;
        alphaUp = 1.0f;

        state = 0;          // start out     
        t = 0.0f;           //0 - 1

        animationIsPlaying = false;
        animationInterrumped = false;

        // The panel starts in the closed pose, matching state 0 set above.
        target.localPosition = positionDown;

        //Get initial colors of objects to lerp
        originalColors = new Color[objectsToLerp.Length];
        // Text is checked before Image, so an object carrying both is faded as text.
        for (int i = 0; i < objectsToLerp.Length; ++i)
        {
            Text gameObjectText = objectsToLerp[i].GetComponent<Text>();
            if (gameObjectText == null)        //it's not text, it's an image
            {
                Image gameObjectImage = objectsToLerp[i].GetComponent<Image>();
                if (gameObjectImage != null)  //Make sure it's an image
                {
                    //Put initial color into array
                    originalColors[i] = gameObjectImage.color;
                    //Set image init color
                    gameObjectImage.color = new Color(originalColors[i].r, originalColors[i].g, originalColors[i].b, alphaDown);
                }
            }
            else
            {
                //Put initial color into array
                originalColors[i] = gameObjectText.color;
                //Set text init color
                gameObjectText.color = new Color(originalColors[i].r, originalColors[i].g, originalColors[i].b, alphaDown);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        //Control de open and close animations based on state
        if (state == 1)             //Open animation
        {
            // Poses are reassigned every frame from state, so a trigger event during a run
            // retargets it on the very next frame.
            startPosition = positionDown;
            startAlpha = alphaDown;

            endPosition = positionUp;
            endAlpha = alphaUp;
        }
        
        
        else if (state == 0)        //Close animation
        {
            startPosition = positionUp;
            startAlpha = alphaUp;

            endPosition = positionDown;
            endAlpha = alphaDown;
        }


        //Play animation
        if (animationIsPlaying)
        {
            if (animationInterrumped)   //Prevent led vibration by launching this animation before the previous has ended
            {
                // Here the fade lerps from the object's current color each frame, so the color
                // closes in on the target faster than curve(t) alone would suggest.
                target.localPosition = Vector3.Lerp(interrumpedPosition, endPosition, curve.Evaluate(t));
                for (int i = 0; i < objectsToLerp.Length; ++i)
                {
                    if (objectsToLerp[i].GetComponent<Text>())
                    {
                        //Text case
                        objectsToLerp[i].GetComponent<Text>().color = Color.Lerp(objectsToLerp[i].GetComponent<Text>().color, new Color(originalColors[i].r, originalColors[i].g, originalColors[i].b, endAlpha), curve.Evaluate(t));
                    }
                    else if (objectsToLerp[i].GetComponent<Image>())
                    {
                        //Image case
                        objectsToLerp[i].GetComponent<Image>().color = Color.Lerp(objectsToLerp[i].GetComponent<Image>().color, new Color(originalColors[i].r, originalColors[i].g, originalColors[i].b, endAlpha), curve.Evaluate(t));
                    }
                }
            }
            else
            {
                // Alpha runs from startAlpha to endAlpha while the RGB moves toward the stored
                // original color.
                target.localPosition = Vector3.Lerp(startPosition, endPosition, curve.Evaluate(t));
                for (int i = 0; i < objectsToLerp.Length; ++i)
                {
                    if (objectsToLerp[i].GetComponent<Text>())
                    {
                        //Text case
                        objectsToLerp[i].GetComponent<Text>().color = Color.Lerp(new Color(objectsToLerp[i].GetComponent<Text>().color.r, objectsToLerp[i].GetComponent<Text>().color.g, objectsToLerp[i].GetComponent<Text>().color.b, startAlpha), new Color(originalColors[i].r, originalColors[i].g, originalColors[i].b, endAlpha), curve.Evaluate(t));
                    }
                    else if (objectsToLerp[i].GetComponent<Image>())
                    {
                        //Image case
                        objectsToLerp[i].GetComponent<Image>().color = Color.Lerp(new Color(objectsToLerp[i].GetComponent<Image>().color.r, objectsToLerp[i].GetComponent<Image>().color.g, objectsToLerp[i].GetComponent<Image>().color.b, startAlpha), new Color(originalColors[i].r, originalColors[i].g, originalColors[i].b, endAlpha), curve.Evaluate(t));
                    }
                }
            }

            // The end check runs before t advances, so one last frame is drawn with t past 1
            // before the run stops. With speed 1.5, a run lasts about 0.67 seconds.
            CheckAnimationEnd();
            t += speed * Time.deltaTime;
        }
    }

    void TriggerAnimation()
    {
        animationIsPlaying = true;
    }

    void CheckAnimationEnd()
    {
        // A finished close run deactivates the target. The interrupt flag is cleared so the next
        // run starts from the normal start pose.
        if (t > 1.0f)
        {
            if (state == 0)
            {
                target.gameObject.SetActive(false);
            }
            t = 0.0f;
            
            animationIsPlaying = false;
            animationInterrumped = false;
        }
    }
}
