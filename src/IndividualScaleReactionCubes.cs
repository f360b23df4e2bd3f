using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script can scale an array of transforms bigger or smaller individually.
/// </summary>
[SelectionBase]
public class IndividualScaleReactionCubes : MonoBehaviour
{
    #region PRIVATE_MEMBERS

    // cube array of transforms
    private Transform[] cubesArray;

    private Vector3 start;                  // startScale cache
    private Vector3 end;                    // endScale cache
    private int numberOfCubes;              // size of aubes array
    private bool[] activatedCubesArray;     // array of booleans which store equivalent to cubesArray, if cube has been activated or not

    private Vector3 playerCenter;           // center point of Player Collider, Collider must be a CapsuleCollider
    private float scaleLerpSpeed;           // scaling speed cache
    private bool playerIsInsideVolume;      // for OnTriggerEnter/Exit callbacks

    // sound related stuff
    private bool[] audioHasPlayed;          // store if cube has already played its end sound

    // lerp animation values, for each children seperate
    private int[] state;                    // 0 = far / reversed animation
                                            // 1 = near / normal animation
    private bool[] animationIsPlaying;      // animation has to be played ony once per state change, we have to handle it like that, because update function will update state magically
    private bool[] animationInterrumped;    // if animation gets interrumped by state change, we have to start it at a different position/scale, that's why this is neccessary
    private Vector3[] interrumpedNewStarts; // every cube gets interrumped at different position than at start, that's why this array is neccessary
    private float[] t;                      // t value for animation lerp

    private bool[] near;                             // stores if cube is in player distance, per cube

    // enemy stuff
    private bool[] nearEnemy;               // player can stand on other volumes, meanwhile enemies are active, here we extract if enemy is near and if it is near it will not be recovered

    #endregion PRIVATE_MEMBERS

    #region PUBLIC_MEMBERS

    // enteties to affect
    public Transform cubes;

    // start / end scales
    public Vector3 startScale;
    public Vector3 endScale;

    // modify distance to player
    public float nearDistance = 10.0f;        // if player is in this distance, scaling will be executed

    // scaling speed
    public float scaleLerpSpeedNear = 5.0f;   // near speed, player came near
    public float scaleLerpSpeedFar = 5.0f;    // far speed, player went far away

    [Range(0.0f, 1.0f)]
    public float randomizationFactor = 0.5f;

    public bool addRandomizationToSpeed;

    // scale animation start
    public bool startScaleFromStart = true;

    // scale animation curve
    public AnimationCurve scaleCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

    [Header("React only on these Player gravities:")]
    // gravities, that will react to scaling process
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;
    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;

    private List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();   // temp container for set gravities

    public bool keepCubesAtEndState = false;

    public enum DistanceType
    {
        Real,
        Projected
    }

    public DistanceType distanceType = DistanceType.Real;

    public bool onlyDisableCubesOnSameGravity = true;

    // sound to play when animation is completed
    public AudioSource cubeEndSound;

    public enum EnemyDisableMode
    {
        None,
        DisablePlayerEffect,
        DisableInidivualCube,
    }

    [Header("Enemy Behaviour:")]
    public EnemyDisableMode enemyEffect = EnemyDisableMode.None;
    public Transform enemyObject;
    private EnemyManagerNav enemyMan;

    // if gravity/distanceType of Player and gravity/distanceType of cube are not the same, the cubes will not react
    // nearDistance is independent from distance type for obvious reasons
    private DistanceType enemyDistanceType;
    private bool enemyIsInSameGravityAsCubes;
    private float[] cubeNearSpeeds;
    private float[] cubeFarSpeeds;

    // show gizmos to preview cube positions
    [Header("DEBUG:")]
    public bool showPositionGizmos = true;

    public bool onlyShowGizmosOnSelected = true;

    #endregion PUBLIC_MEMBERS

    #region CALLBACKS

    void OnDrawGizmos()
    {
        if (showPositionGizmos && !onlyShowGizmosOnSelected)
        {
            Gizmos.matrix = Matrix4x4.TRS(cubes.position, cubes.rotation, cubes.lossyScale);
            for (int i = 0; i < cubes.childCount; ++i)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireCube(cubes.GetChild(i).localPosition, cubes.localScale);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        if (showPositionGizmos && onlyShowGizmosOnSelected)
        {
            Gizmos.matrix = Matrix4x4.TRS(cubes.position, cubes.rotation, cubes.lossyScale);
            for (int i = 0; i < cubes.childCount; ++i)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireCube(cubes.GetChild(i).localPosition, cubes.localScale);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            playerIsInsideVolume = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            playerIsInsideVolume = false;
        }
    }

    /// <summary>
    /// Every per-cube array is sized from the child count of cubes, so children added or removed
    /// after Start are never animated and indices follow the child order at Start.
    /// </summary>
    void Start()
    {
        // init cube array and size
        numberOfCubes = cubes.childCount;
        cubesArray = new Transform[numberOfCubes];
        activatedCubesArray = new bool[numberOfCubes];
        animationIsPlaying = new bool[numberOfCubes];
        animationInterrumped = new bool[numberOfCubes];
        interrumpedNewStarts = new Vector3[numberOfCubes];
        audioHasPlayed = new bool[numberOfCubes];
        near = new bool[numberOfCubes];
        nearEnemy = new bool[numberOfCubes];
        t = new float[numberOfCubes];
        state = new int[numberOfCubes];
        cubeNearSpeeds = new float[numberOfCubes];
        cubeFarSpeeds = new float[numberOfCubes];

        // fill arrays
        for (int i = 0; i < numberOfCubes; ++i)
        {
            cubesArray[i] = cubes.GetChild(i);
            activatedCubesArray[i] = false;
            audioHasPlayed[i] = false;

            state[i] = 0;                       // set state to far state
            animationIsPlaying[i] = false;      // init bool
            animationInterrumped[i] = false;    // init bool
            near[i] = false;                    // cube is not near at start, gets calculated in update
            t[i] = 0.0f;                        // init t

            // With startScaleFromStart set, each cube begins animating toward startScale on its
            // first frames instead of keeping its authored scale.
            if (startScaleFromStart)
            {
                SetIndividualCubeState(i, state[i]);
            }
        }

        // get center of player collider
        playerCenter = man.player.GetComponent<CapsuleCollider>().center;
        playerIsInsideVolume = false;

        // have to differentiate in update function between enemy active and not beeing active, because otherwise enemy would not get recognized and always destroyed
        if (enemyObject != null)
        {
            enemyMan = enemyObject.GetComponent<EnemyManagerNav>();
            EtherbornUtils.Direction tempDirection = enemyMan.GetEnemyGravity();
            // The gravity of this volume is the closest cardinal direction to its own down vector.
            EtherbornUtils.Direction tempShadowmobGrav = EtherbornUtils.CheckClosestGravity(-transform.up);     // does not rotate this shadow scale tempShadowmobGrav
            if (onlyDisableCubesOnSameGravity)
            {
                enemyIsInSameGravityAsCubes = tempDirection.Equals(tempShadowmobGrav);
            }
            else
            {
                enemyIsInSameGravityAsCubes = true; // always inform, no matter what gravity, just lok at ditance
            }
        }

        // setup checked gravities container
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
    /// Per cube, Update first decides whether the state flips between 0 and 1, then picks the lerp
    /// direction for the current state, and finally advances the animation, so a flip always takes
    /// effect in the same frame.
    /// </summary>
    void Update()
    {
        // update near for each cube
        for (int i = 0; i < numberOfCubes; ++i)
        {
            // near is recomputed every frame even when the player is outside the trigger, because
            // the far branch below needs it to send cubes back.
            near[i] = IsNear(cubesArray[i], nearDistance);

            // this has to be done every frame, but it also has to be done if cube is not in near range / is in far range
            if (state[i] == 0) // switch cube to activated state / normal state
            {
                if (playerIsInsideVolume && EtherbornUtils.IsPlayerInGravities(checkedGravities, false))
                {
                    // nearEnemy is only refreshed in DisableInidivualCube mode with an enemy
                    // assigned and in matching gravity; otherwise it keeps its last value, which
                    // starts as false.
                    if (enemyEffect.Equals(EnemyDisableMode.DisableInidivualCube) && enemyObject != null && enemyIsInSameGravityAsCubes)
                    {
                        nearEnemy[i] = IsNearEnemy(enemyObject, cubesArray[i], enemyMan.detectionRadius);
                    }

                    if (!activatedCubesArray[i] && near[i])
                    {
                        if (!(enemyEffect.Equals(EnemyDisableMode.DisablePlayerEffect) && man.playerManager.States.isDisabledByEnemy))
                        {
                            if (!(enemyEffect.Equals(EnemyDisableMode.DisableInidivualCube) && nearEnemy[i]))
                            {
                                SetIndividualCubeState(i, 1);
                            }
                        }
                    }
                }
            }
            else if (state[i] == 1)  // switch to /deactivated state / recoverd state
            {
                if (enemyEffect.Equals(EnemyDisableMode.DisableInidivualCube) && enemyObject != null && enemyIsInSameGravityAsCubes)
                {
                    nearEnemy[i] = IsNearEnemy(enemyObject, cubesArray[i], enemyMan.detectionRadius);
                }

                // A locked cube (activatedCubesArray set) never leaves state 1, which is how
                // keepCubesAtEndState holds cubes at endScale.
                if (!activatedCubesArray[i])
                {
                    // Any one failed condition sends the cube back to state 0, so leaving the
                    // trigger, changing gravity, moving away or an enemy rule each reverses it.
                    if (!playerIsInsideVolume || !EtherbornUtils.IsPlayerInGravities(checkedGravities, false) || !near[i] || (enemyEffect.Equals(EnemyDisableMode.DisablePlayerEffect) && man.playerManager.States.isDisabledByEnemy || enemyEffect.Equals(EnemyDisableMode.DisableInidivualCube) && nearEnemy[i]))
                    {
                        SetIndividualCubeState(i, 0);
                    }
                }
            }

            // set individual scale / positions / states
            if (state[i] == 1)
            {
                start = startScale;
                end = endScale;
                scaleLerpSpeed = cubeNearSpeeds[i];

                // The sound flag is set even when the source is already playing, so a cube that
                // activates during another cube's sound stays silent until it returns to state 0.
                if (cubeEndSound != null && !audioHasPlayed[i])
                {
                    if (!cubeEndSound.isPlaying)
                    {
                        cubeEndSound.PlayOneShot(cubeEndSound.clip, 1.0f);
                    }
                    audioHasPlayed[i] = true;
                }
            }
            else if (state[i] == 0)
            {
                start = endScale;
                end = startScale;
                scaleLerpSpeed = cubeFarSpeeds[i];
                // Clearing the flag in state 0 lets the cube play the end sound again on its next
                // activation.
                audioHasPlayed[i] = false;
            }

            // Animation handling:
            if (animationIsPlaying[i])
            {
                // After an interruption the lerp starts from the scale the cube had at the moment
                // of the state change, so it reverses smoothly instead of jumping to the other
                // end.
                if (animationInterrumped[i])
                {
                    start = interrumpedNewStarts[i];
                }
                else
                {
                    // keep regular start
                }

                // update cube scaling (thats only animation)
                cubesArray[i].localScale = Vector3.Lerp(start, end, scaleCurve.Evaluate(t[i]));

                // The tolerance is on squared distance, so the snap happens once every axis is
                // within roughly 0.01 of the target.
                if ((cubesArray[i].localScale - end).sqrMagnitude < 0.0001f)
                {
                    cubesArray[i].localScale = end;
                    // Locking only happens when the cube reaches endScale while
                    // keepCubesAtEndState is on; reaching startScale never locks.
                    if (end == endScale && keepCubesAtEndState)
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

                // The end check runs before t is advanced, so the final frame draws with t just
                // above 1 and the curve value there.
                checkAnimationEnd(i);
                // t grows by speed per second, so a speed of 5 finishes one animation in about 0.2
                // s.
                t[i] += scaleLerpSpeed * Time.deltaTime;
            }
        }
    }

    #endregion CALLBACKS

    #region PUBLIC_METHODS

    // update starts to end, from end to start, or interrumpt while playing
    private void SetIndividualCubeState(int i, int s)
    {
        state[i] = s;

        // start scaling again
        float randomSpeedFloat = Random.Range(0.0f, (scaleLerpSpeedNear * randomizationFactor));

        cubeNearSpeeds[i] = scaleLerpSpeedNear + (addRandomizationToSpeed ? randomSpeedFloat : 0.0f);
        cubeFarSpeeds[i] = scaleLerpSpeedFar + (addRandomizationToSpeed ? randomSpeedFloat : 0.0f);

        // If an animation is running it is restarted from t = 0 at the current scale; otherwise a
        // fresh animation starts from the state's own start scale with the existing t, which
        // checkAnimationEnd left at 0.
        if (animationIsPlaying[i])
        {
            animationInterrumped[i] = true;
            t[i] = 0.0f;
            interrumpedNewStarts[i] = cubesArray[i].localScale;
        }
        else
        {
            TriggerIndividualAnimation(i);
        }
    }

    /// <summary>
    /// Like SetIndividualCubeState for all cubes, but it keeps the previously drawn per-cube
    /// speeds.
    /// </summary>
    private void SetCubesState(int s)
    {
        for (int i = 0; i < numberOfCubes; ++i)
        {
            state[i] = s;

            if (animationIsPlaying[i])
            {
                animationInterrumped[i] = true;
                t[i] = 0.0f;
                interrumpedNewStarts[i] = cubesArray[i].localScale;
            }
            else
            {
                TriggerIndividualAnimation(i);
            }
        }
    }

    #endregion PUBLIC_METHODS

    #region PRIVATE_METHODS

    private void TriggerIndividualAnimation(int i)
    {
        animationIsPlaying[i] = true;
    }

    /// <summary>
    /// Ending resets t and the interruption flag so the next animation starts from the regular
    /// start scale.
    /// </summary>
    private void checkAnimationEnd(int i)
    {
        if (t[i] > 1.0f)
        {
            t[i] = 0.0f;
            animationIsPlaying[i] = false;
            animationInterrumped[i] = false;
        }
    }

    /// <summary>
    /// Real measures from the player's collider centre, offset along the player's gravity normal
    /// and scaled by the player's height scale, to the cube centre. Projected drops the component
    /// along this volume's closest cardinal up axis.
    /// </summary>
    private bool IsNear(Transform obj, float distance)
    {
        bool retVal;

        // distance = vector from player feet to center of array object
        Vector3 d = Vector3.zero;
        switch (distanceType)
        {
            case DistanceType.Real:     // does calculation according to real player center, considered gravity,  center of array object
                d = man.player.transform.position + (man.playerManager.GetNormal() * playerCenter.y * man.player.transform.localScale.y) - obj.position;
                break;
            case DistanceType.Projected: // calculates distance without taking gravity into account
                // For Projected, the offset is the two coordinates across the volume's up axis, so
                // height along that axis is ignored; if no branch matches, the offset stays zero
                // and the check always passes.
                d = Vector2.zero; // set initial vector2 to zero

                // every closest axis gets own distance calculation, z excluded for all
                Vector3 gravAxis = EtherbornUtils.ClosestCardinalAxis(transform.up);

                if (gravAxis == Vector3.right || gravAxis == -Vector3.right)     // x = 1, fill y and z
                {
                    d = new Vector2((man.player.transform.position.y - obj.position.y), (man.player.transform.position.z - obj.position.z));
                }
                else if (gravAxis == Vector3.up || gravAxis == -Vector3.up)      // y = 1, fill x and z
                {
                    d = new Vector2((man.player.transform.position.x - obj.position.x), (man.player.transform.position.z - obj.position.z));
                }
                else if (gravAxis == Vector3.forward || gravAxis == -Vector3.forward) // z = 1, fill x and y
                {
                    d = new Vector2((man.player.transform.position.x - obj.position.x), (man.player.transform.position.y - obj.position.y));
                }
                break;
            default:    // calculates same way as real player center
                d = (man.player.transform.position + man.playerManager.GetNormal() * playerCenter.y * man.player.transform.localScale.y) - obj.position;
                break;
        }

        // Compares squared lengths to avoid a square root; a distance of 10 accepts any offset
        // with squared length up to 100.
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
    /// Same measure as IsNear, but from the enemy's pivot position rather than from a collider
    /// centre.
    /// </summary>
    private bool IsNearEnemy(Transform enemyObject, Transform obj, float distance)
    {
        bool retVal;

        // distance = vector from enemy to center of array object
        Vector3 d = Vector3.zero;

        switch (distanceType)
        {
            case DistanceType.Real:     // does calculation according to real enemy position and center of array object
                d = enemyObject.position - obj.position;
                break;
            case DistanceType.Projected: // calculates distance without taking gravity into account
                d = Vector2.zero;   // set initial vector2 to zero

                // every closest axis gets own distance calculation, z excluded for all
                Vector3 gravAxis = EtherbornUtils.ClosestCardinalAxis(transform.up);

                if (gravAxis == Vector3.right || gravAxis == -Vector3.right)     // x = 1, fill y and z
                {
                    d = new Vector2((enemyObject.position.y - obj.position.y), (enemyObject.position.z - obj.position.z));
                }
                else if (gravAxis == Vector3.up || gravAxis == -Vector3.up)      // y = 1, fill x and z
                {
                    d = new Vector2((enemyObject.position.x - obj.position.x), (enemyObject.position.z - obj.position.z));
                }
                else if (gravAxis == Vector3.forward || gravAxis == -Vector3.forward) // z = 1, fill x and y
                {
                    d = new Vector2((enemyObject.position.x - obj.position.x), (enemyObject.position.y - obj.position.y));
                }
                break;
            default:    // calculates same way as real enemy
                d = enemyObject.position - obj.position;
                break;
        }

        if (d.sqrMagnitude <= distance * distance)  // if shadowmob is in distance to other wall
        {
            retVal = true;
        }
        else // if shadowmob is not near other wall
        {
            retVal = false;
        }

        return retVal;
    }

    #endregion PRIVATE_METHODS
}
