using UnityEngine;

/// <summary>
/// Moves cubes between their start positions and a lowered stair layout, alternating direction each
/// time the animation is triggered.
/// </summary>
public class CubePyramidAnimation : MonoBehaviour
{
    public bool triggerAnimation;
    public bool animationIsPlaying;
    public GameObject[] cubes;
    Vector3[] originalPositions; //To Animate
    Vector3[] targets;
    Vector3[] offsets; //To Animate
    Vector3[] finalPositions;
    public float speed; //Change this according to your final Animation time
    int state; //0 to pyramid - 1 to original position
    int count;
    float t;

    // Start is called before the first frame update
    void Start()
    {
        triggerAnimation = false;
        animationIsPlaying = false;
        count = cubes.Length;
        
        originalPositions = new Vector3[count];
        offsets = new Vector3[count];
        finalPositions = new Vector3[count];

        for (int i = 0; i < count; i++) 
        { 
            originalPositions[i] = cubes[i].transform.position; //Save Original Positions
            // Each cube is lowered 8 units per index: cube 0 stays, cube 1 drops 8 and cube 2
            // drops 16.
            offsets[i] = new Vector3(0, 8 * i, 0); //Create pyramid
            finalPositions[i] = originalPositions[i] - offsets[i]; //Get Final Position
        }
        
        targets = new Vector3[count];
        state = 0;
    }

    // Update is called once per frame
    void Update()
    {

        if (triggerAnimation)
        {
            TriggerAnimation();
            triggerAnimation = false;
        }

        if (animationIsPlaying)
        {
            if (state == 0) //If inside state 0 moving to pyramid state
            {
                targets = finalPositions; //Get final target

                for (int i = 0; i < count; i++) //Change pos
                { 
                    cubes[i].transform.position = Vector3.Lerp(originalPositions[i], 
                                                            targets[i], 
                                                                    (t) * (t) * (t) *((t) * ((6.0f) * (t)-(15.0f)) + (10.0f)));
                }

            }
            else if (state == 1)//If inside state 1 moving to original state
            {
                targets = originalPositions; //Get original target

                for (int i = 0; i < count; i++) //Change pos
                {
                    cubes[i].transform.position = Vector3.Lerp(finalPositions[i], 
                                                            targets[i], 
                                                                    (t) * (t) * (t) * ((t) * ((6.0f) * (t) - (15.0f)) + (10.0f)));
                }
            }

            checkAnimationEnd(); //Check if lerp has reached the end
            // t grows by speed per second, so the move lasts about 1/speed seconds.
            t += speed * Time.deltaTime; //t has to always increment
        }
    }

    void checkAnimationEnd()
    {
        // On the finishing frame the last position written is at t just under 1, not exactly at
        // the target.
        if (t > 1) //if interpolation has reached the end
        {
            t = 0;

            if (state == 0) //if we were in the standing state before
            {
                state = 1; //change to pyramid
            }
            else if (state == 1) //if we were in the pyramid state before
            {
                state = 0; //change to standing
            }

            // Playback stops after one direction; the next trigger plays the opposite way.
            animationIsPlaying = false; //Not supposed to be Animation playing
        }
    }

    public void TriggerAnimation()
    {
        animationIsPlaying = true;
    }

    public int GetState()
    {
        return state;
    }
}
