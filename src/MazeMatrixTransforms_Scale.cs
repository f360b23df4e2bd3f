using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scales each child of cubes toward endScale when the player is near it and back toward startScale
/// otherwise, only while the player is in the trigger and in a ticked gravity.
/// </summary>
public class MazeMatrixTransforms_Scale : MonoBehaviour
{
    public Transform cubes;

    private Transform[] cubesArray;

    private int numberOfCubes;

    private bool[] activatedCubesArray;     // array of booleans which store equivalent to cubesArray, if cube has been activated or not

    /// <summary>
    /// playerCenter is read from the player capsule in Start and used by isNear.
    /// </summary>
    private Vector3 playerCenter;           // center point of Player Collider, Collider must be a CapsuleCollider

    private Vector3 targetScale;
    public bool keepCubesAtEndState;

    public float nearDistance;              // if player is in this distance, scaling will be executed

    public float scaleLerpSpeedNear;   // near speed, player came near
    public float scaleLerpSpeedFar;    // far speed, player went far away
    private float scaleLerpSpeed;

    private AudioSource au;

    private bool[] audioHasPlayed;          // store if cube has already played its end sound

    private bool isNearGroup;               // for OnTriggerEnter/Exit callbacks

    public Vector3 startScale = Vector3.one;
    public Vector3 endScale = Vector3.zero;
    public bool startScaleFromStart = true;

    [Header("React only on these Player gravities:")]
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;
    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;

    private List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();   // temp container for set gravities


    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            isNearGroup = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            isNearGroup = false;
        }
    }

    /// <summary>
    /// Measures from the player's collider centre to the cube centre, so the distance follows the
    /// cube as it scales but not as it moves.
    /// </summary>
    private bool isNear(Transform obj, float distance)
    {
        bool retVal;

        // distance = vector from player feet to center of array object
        Vector3 d = man.player.transform.position + man.playerManager.GetNormal() * playerCenter.y * man.player.transform.localScale.y - obj.position;

        if (d.sqrMagnitude <= distance * distance)  // if player is in distance to other wall
        {
            retVal = true;
        }
        else // if player is not near other wall
        {
            retVal = false;
        }

        return retVal;
    }

    private bool sameGravity(EtherbornUtils.Direction playerGrav)
    {
        for (int i = 0; i < checkedGravities.Count; ++i)
        {
            if (playerGrav == checkedGravities[i])
            {
                return true;
            }
        }
        return false;
    }

    void Start()
    {
        numberOfCubes = cubes.childCount;
        cubesArray = new Transform[numberOfCubes];
        activatedCubesArray = new bool[numberOfCubes];
        audioHasPlayed = new bool[numberOfCubes];

        // fill arrays
        for (int i = 0; i < numberOfCubes; ++i)
        {
            cubesArray[i] = cubes.GetChild(i);
            activatedCubesArray[i] = false;
            audioHasPlayed[i] = false;

            if (startScaleFromStart)
            {
                cubesArray[i].localScale = startScale;
            }
        }

        // get center of player collider
        playerCenter = man.player.GetComponent<CapsuleCollider>().center;

        // set start positions, setc all bools false
        isNearGroup = false;
        au = GetComponent<AudioSource>();
        audioHasPlayed = new bool[numberOfCubes];

        // setup chekcedGrav container
        if (xPositive)
        {
            checkedGravities.Add(EtherbornUtils.Direction.X_Positive);
        }
        if (yPositive)
        {
            checkedGravities.Add(EtherbornUtils.Direction.Y_Positive);
        }
        if (zPositive)
        {
            checkedGravities.Add(EtherbornUtils.Direction.Z_Positive);
        }
        if (xNegative)
        {
            checkedGravities.Add(EtherbornUtils.Direction.X_Negative);
        }
        if (yNegative)
        {
            checkedGravities.Add(EtherbornUtils.Direction.Y_Negative);
        }
        if (zNegative)
        {
            checkedGravities.Add(EtherbornUtils.Direction.Z_Negative);
        }
    }

    /// <summary>
    /// Outside the trigger or in a non-ticked gravity nothing is updated, so cubes keep whatever
    /// scale they had.
    /// </summary>
    void Update()
    {
        // do this if player is on group
        if (isNearGroup)
        {
            // check if player is in grav check
            if (sameGravity(man.playerManager.GetGravity(false)))
            {

                for (int i = 0; i < numberOfCubes; ++i)
                {
                    // A locked cube is skipped entirely, including the collider handling, so its
                    // collider keeps the state it had when locked.
                    if (!activatedCubesArray[i])
                    {
                        // set controlled properties near
                        if (isNear(cubesArray[i], nearDistance))
                        {
                            targetScale = endScale;
                            scaleLerpSpeed = scaleLerpSpeedNear;

                            // au may be null when no AudioSource is attached; the scaling still
                            // runs and only the sound is skipped.
                            if (au && !au.isPlaying && !audioHasPlayed[i])
                            {
                                au.PlayOneShot(au.clip, 1.0f);
                                audioHasPlayed[i] = true;
                            }
                        }
                        else
                        {
                            targetScale = startScale;
                            scaleLerpSpeed = scaleLerpSpeedFar;
                            audioHasPlayed[i] = false;
                        }

                        // lerp scale
                        cubesArray[i].localScale = Vector3.Lerp(cubesArray[i].localScale, targetScale, scaleLerpSpeed * Time.deltaTime);

                        // set fix scale after reaching end
                        if ((cubesArray[i].localScale - targetScale).sqrMagnitude < 0.0001f)
                        {
                            cubesArray[i].localScale = targetScale;

                            // sometimes lift wall do not want to change scale back, they want to remove scale, even if player is gone
                            if (targetScale == endScale && keepCubesAtEndState)
                            {
                                activatedCubesArray[i] = true;
                            }
                        }

                        // handle collider activation
                        if (cubesArray[i].transform.childCount == 0)
                        {
                            if (cubesArray[i].localScale.sqrMagnitude <= 0.06749999999999999)
                            {
                                if (cubesArray[i].GetComponent<BoxCollider>().enabled)
                                {
                                    cubesArray[i].GetComponent<BoxCollider>().enabled = false;
                                }
                            }
                            else
                            {
                                if (!cubesArray[i].GetComponent<BoxCollider>().enabled)
                                {
                                    cubesArray[i].GetComponent<BoxCollider>().enabled = true;
                                }
                            }
                        }
                        else
                        {
                            if (cubesArray[i].localScale.sqrMagnitude <= 0.06749999999999999)
                            {
                                if (cubesArray[i].transform.GetChild(0).GetComponent<MeshCollider>().enabled)
                                {
                                    cubesArray[i].transform.GetChild(0).GetComponent<MeshCollider>().enabled = false;
                                }
                            }
                            else
                            {
                                if (!cubesArray[i].transform.GetChild(0).GetComponent<MeshCollider>().enabled)
                                {
                                    cubesArray[i].transform.GetChild(0).GetComponent<MeshCollider>().enabled = true;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// used to check if cubes could be deactivated
    /// </summary>
    private bool CubeHasEndedAnimation(int i)
    {
        // targetScale is shared and holds the target of the last cube updated, so this only
        // compares against that cube's target.
        return (cubesArray[i].localScale - targetScale).sqrMagnitude < 0.0001f;
    }
}
