using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves each child of cubes between the matching children of startPositions and endPositions while
/// the player is in the trigger and in a ticked gravity; all three parents need the same child
/// order and at least as many children as cubes.
/// </summary>
public class MazeMatrixTransforms_Edit : MonoBehaviour
{
    public Transform cubes;

    private Transform[] cubesArray;

    public Transform startPositions;
    public Transform endPositions;
    private Transform[] startPositionsArray;
    private Transform[] endPositionsArray;

    private Transform[] starts;
    private Transform[] ends;

    private int numberOfCubes;

    private Vector3 playerCenter;           // center point of Player Collider, Collider must be a CapsuleCollider

    public float nearDistance;              // if player is in this distance, scaling will be executed

    private Vector3 targetPosition;
    public float positionLerpSpeedNear;   // near speed, player came near
    public float positionLerpSpeedFar;    // far speed, player went far away
    private float positionLerpSpeed;

    private AudioSource au;

    private bool[] audioHasPlayed;          // store if cube has already played its end sound

    private bool isNearGroup;               // for OnTriggerEnter/Exit callbacks

    public bool nearStartPosition;          // if you move towards the given position ot the start, set this bool
    public bool nearEndPosition;            // if you want to move towards the target position or the end, set this bool

    [Header("React only on these Player gravities:")]
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;
    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;

    private List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();   // temp container for set gravities


    /// <summary>
    /// Every gizmo uses the scale of the first cube, so it needs at least one cube child.
    /// </summary>
    void OnDrawGizmos()
    {
        for (int i = 0; i < cubes.childCount; ++i)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(startPositions.GetChild(i).position, cubes.GetChild(0).localScale);
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(endPositions.GetChild(i).position, cubes.GetChild(0).localScale);
        }
    }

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
    /// Measures from the player's collider centre, offset along the gravity normal and scaled by
    /// the player's height scale, to obj.
    /// </summary>
    private bool IsNear(Transform obj, float distance)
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

    /// <summary>
    /// Returns false for every gravity when all six flags are cleared, which turns the whole group
    /// off.
    /// </summary>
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
        startPositionsArray = new Transform[numberOfCubes];
        endPositionsArray = new Transform[numberOfCubes];
        audioHasPlayed = new bool[numberOfCubes];

        // set start positions, set all bools false
        // fill arrays
        for (int i = 0; i < numberOfCubes; ++i)
        {
            cubesArray[i] = cubes.GetChild(i);
            startPositionsArray[i] = startPositions.GetChild(i);
            endPositionsArray[i] = endPositions.GetChild(i);
            // Cubes are snapped to their start markers at load, whatever their scene position.
            cubesArray[i].position = startPositionsArray[i].position;      // cubes at start position
            audioHasPlayed[i] = false;
        }

        // set start positions, setc all bools false
        isNearGroup = false;
        au = GetComponent<AudioSource>();
        // Reallocating gives the same all-false array as the loop above.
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
    /// Outside the trigger or in a non-ticked gravity nothing is updated, so cubes freeze wherever
    /// they are until the player returns.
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
                    bool isNearCar;

                    // check what entity to check
                    if (nearStartPosition)
                    {
                        isNearCar = IsNear(startPositionsArray[i], nearDistance);
                    }
                    else if (nearEndPosition)
                    {
                        isNearCar = IsNear(endPositionsArray[i], nearDistance);
                    }
                    else
                    {
                        isNearCar = IsNear(startPositionsArray[i], nearDistance);
                    }


                    // set controlled properties near
                    if (isNearCar)
                    {
                        targetPosition = endPositionsArray[i].position;
                        positionLerpSpeed = positionLerpSpeedNear;

                        // A cube that comes near while the shared source is playing keeps its flag
                        // false and may play later while still near.
                        if (!au.isPlaying && !audioHasPlayed[i])
                        {
                            au.PlayOneShot(au.clip, 1.0f);
                            audioHasPlayed[i] = true;
                        }
                    }
                    else
                    {
                        targetPosition = startPositionsArray[i].position;
                        positionLerpSpeed = positionLerpSpeedFar;
                        audioHasPlayed[i] = false;
                    }

                    // lerp position
                    cubesArray[i].position = Vector3.Lerp(cubesArray[i].position, targetPosition, positionLerpSpeed * Time.deltaTime);

                    // set fix position after reaching end
                    if ((cubesArray[i].position - targetPosition).sqrMagnitude < 0.0001f)
                    {
                        cubesArray[i].position = targetPosition;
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
}
