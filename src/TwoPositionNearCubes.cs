/*
 * Moves the child cubes between matching start and end points in response to the player. While the
 * player is inside this object's trigger, with an allowed gravity direction and (when
 * affectedByEnemy is set) not disabled by an enemy, the target is endPositions; otherwise it is
 * startPositions. The trigger callbacks set playerIsInsideVolume, Update turns that into state
 * changes through SetCubesState, and the same Update lerps the cubes while a move is playing. A
 * change that arrives mid-move records the cubes' current positions and restarts the lerp from
 * there toward the new target.
 */
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class TwoPositionNearCubes : MonoBehaviour
{
    public Transform cubes;
    public Transform startPositions;
    public Transform endPositions;

    private Transform[] cubesArray;
    private Transform[] startPositionsArray;
    private Transform[] endPositionsArray;

    private Transform[] starts;
    private Transform[] ends;

    int numberOfCubes;

    /// <summary>
    /// 1 targets endPositions and 0 targets startPositions. It changes only through SetCubesState.
    /// </summary>
    int state; //0 es start, 1 es end
    bool playerIsInsideVolume;
    /// <summary>
    /// Progress of the current move. It returns to 0 when a move completes and when one is
    /// interrupted, so every move begins at 0.
    /// </summary>
    float t; // 0 a 1
    /// <summary>
    /// Holds one position per cube, captured when a move is interrupted. These replace starts as
    /// the lerp source until that move ends.
    /// </summary>
    Vector3[] interrumpedNewStarts;
    /// <summary>
    /// animationIsPlaying gates the whole lerp. animationInterrumped picks the captured positions
    /// as the source.
    /// </summary>
    bool animationIsPlaying;
    bool animationInterrumped;

    [Header("Enemy Behaviour:")]
    public bool affectedByEnemy = false;
    public float movementSpeed = 1f;
    public AnimationCurve movementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    //Only react on Gravities Settings
    [Header("React only on these Player gravities:")]
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;
    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;
    /// <summary>
    /// Filled once in Start from the six toggles. Changing the toggles later has no effect on it.
    /// </summary>
    List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();

    [Header("DEBUG:")]
    public bool showPositionGizmos = true;
    public bool onlyShowGizmosOnSelected = true;

    private void OnDrawGizmos()
    {
        // Obligatoriamente en OnDrawGizmos o en OnDrawGizmosSelected

        if (showPositionGizmos && !onlyShowGizmosOnSelected)
        {
            if (startPositions != null)
            {
                Gizmos.matrix = Matrix4x4.TRS(startPositions.position, startPositions.rotation, startPositions.lossyScale);

                for (int c = 0; c < cubes.childCount; c++)
                {
                    Gizmos.color = Color.green;

                    // Each box takes the size of the cube at the same index, so the cube and point
                    // children must match in count here as well.
                    Gizmos.DrawWireCube(startPositions.GetChild(c).localPosition, cubes.GetChild(c).localScale);
                }
            }

            if (endPositions != null)
            {
                Gizmos.matrix = Matrix4x4.TRS(endPositions.position, endPositions.rotation, endPositions.lossyScale);

                for (int c = 0; c < cubes.childCount; c++)
                {
                    Gizmos.color = Color.blue;

                    Gizmos.DrawWireCube(endPositions.GetChild(c).localPosition, cubes.GetChild(c).localScale);
                }

            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Obligatoriamente en OnDrawGizmos o en OnDrawGizmosSelected

        if (showPositionGizmos && onlyShowGizmosOnSelected)
        {
            if (startPositions != null)
            {
                Gizmos.matrix = Matrix4x4.TRS(startPositions.position, startPositions.rotation, startPositions.lossyScale);

                for (int c = 0; c < cubes.childCount; c++)
                {
                    Gizmos.color = Color.green;

                    Gizmos.DrawWireCube(startPositions.GetChild(c).localPosition, cubes.GetChild(c).localScale);
                }
            }

            if (endPositions != null)
            {
                Gizmos.matrix = Matrix4x4.TRS(endPositions.position, endPositions.rotation, endPositions.lossyScale);

                for (int c = 0; c < cubes.childCount; c++)
                {
                    Gizmos.color = Color.blue;

                    Gizmos.DrawWireCube(endPositions.GetChild(c).localPosition, cubes.GetChild(c).localScale);
                }

            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Matches only a collider whose object name is exactly "Player". Any other collider
        // entering or leaving is ignored.
        if (other.name == "Player")
        {
            playerIsInsideVolume = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            playerIsInsideVolume = false;
        }
    }

    void Start()
    {
        // As in the gizmos, startPositions and endPositions need at least as many children as
        // cubes, or GetChild throws below.
        numberOfCubes = cubes.childCount;
        t = 0;
        state = 0;
        animationIsPlaying = false;
        animationInterrumped = false;
        playerIsInsideVolume = false;

        cubesArray = new Transform[numberOfCubes];
        startPositionsArray = new Transform[numberOfCubes];
        endPositionsArray = new Transform[numberOfCubes];

        starts = new Transform[numberOfCubes];
        ends = new Transform[numberOfCubes];

        interrumpedNewStarts = new Vector3[numberOfCubes];

        for (int c = 0; c < numberOfCubes; c++)
        {
            cubesArray[c] = cubes.GetChild(c);
            startPositionsArray[c] = startPositions.GetChild(c);
            endPositionsArray[c] = endPositions.GetChild(c);
        }

        // No move is running yet, so this starts one in state 0, from endPositions to
        // startPositions. With the default EaseInOut curve, the first frame places the cubes on
        // endPositions and they then travel to the start points.
        SetCubesState(state);

        //Only react on Gravities Settings
        if (xPositive) { checkedGravities.Add(EtherbornUtils.Direction.X_Positive); }
        if (yPositive) { checkedGravities.Add(EtherbornUtils.Direction.Y_Positive); }
        if (zPositive) { checkedGravities.Add(EtherbornUtils.Direction.Z_Positive); }
        if (xNegative) { checkedGravities.Add(EtherbornUtils.Direction.X_Negative); }
        if (yNegative) { checkedGravities.Add(EtherbornUtils.Direction.Y_Negative); }
        if (zNegative) { checkedGravities.Add(EtherbornUtils.Direction.Z_Negative); }
    }

    void Update()
    {
        #region Trigger volume Condition
        // Each branch calls SetCubesState only when leaving the current state is warranted. The
        // call flips state at once, so each transition fires once, not on every frame.
        if (state == 0)
        {
            if (playerIsInsideVolume)
            {
                //If enemies are used, check Guardian and his volume. Else, go with normal committed behaviour

                if (affectedByEnemy == true)
                {
                    // With affectedByEnemy set, the enemy check comes before the gravity check.
                    // While the player is disabled by an enemy, the cubes do not leave state 0.
                    if (man.playerManager.States.isDisabledByEnemy == false)
                    {
                        //If the trigger is linked to a gravity
                        if (EtherbornUtils.IsPlayerInGravities(checkedGravities, false))
                        {
                            SetCubesState(1);
                        }
                    }
                    else
                    {
                        //Si el jugador está dentro del volumen pero está inhabilitado por un guardián, no se disparará el planteamiento
                    }
                }
                else
                {
                    //If the trigger is linked to a gravity
                    if (EtherbornUtils.IsPlayerInGravities(checkedGravities, false))
                    {
                        SetCubesState(1);
                    }
                }
            }
        }
        else if (state == 1)
        {
            // Any one of three conditions sends the cubes back: the player left the volume, their
            // gravity is not in the list, or (with affectedByEnemy) they are disabled by an enemy.
            // Leaving is tested first, so the gravity query is skipped while the player is
            // outside.
            if (playerIsInsideVolume == false)
            {
                SetCubesState(0);
            }
            else
            {
                //If the trigger is linked to a gravity
                if (EtherbornUtils.IsPlayerInGravities(checkedGravities, false) == false)
                {
                    SetCubesState(0);
                }
                else
                {
                    if (affectedByEnemy == true)
                    {
                        if (man.playerManager.States.isDisabledByEnemy == true)
                        {
                            SetCubesState(0);
                        }
                        else
                        {
                            //Si el jugador está dentro del volumen y no está inhabilitado por un guardián, no se desactiva la animación
                        }
                    }
                }
            }
        }
        #endregion

        #region SetDirectionPoints(startPositions, endPositions)
        // In state 1 a move goes from startPositions to endPositions; in state 0 it goes the other
        // way. An uninterrupted move therefore always begins on the point set opposite its target.
        if (state == 1)
        {
            //Si estoy en el estado 0

            // Las posiciones objetivo son los puntos 2

            starts = startPositionsArray;
            ends = endPositionsArray;
        }
        else if (state == 0)
        {
            //Si estoy en el estado 1

            // Las posiciones objetivo son los puntos 1

            starts = endPositionsArray;
            ends = startPositionsArray;
        }
        #endregion

        #region Movement Lerp
        if (animationIsPlaying)
        {
            if (animationInterrumped == true)
            {
                for (int c = 0; c < numberOfCubes; c++)
                {
                    // The source is where the cubes stood when interrupted. The target still comes
                    // from ends, which follows the new state.
                    cubesArray[c].position = Vector3.Lerp(interrumpedNewStarts[c], ends[c].position, movementCurve.Evaluate(t));
                }
            }
            else
            {
                for (int c = 0; c < numberOfCubes; c++)
                {
                    cubesArray[c].position = Vector3.Lerp(starts[c].position, ends[c].position, movementCurve.Evaluate(t));
                }
            }

            #region Comprobar si el ciclo de movimiento ha finalizado + Actualizar variables
            // This is the same check-before-advance order as a free-running loop. The last frame
            // of a move lerps at t just above 1, which with the default curve lands on the target,
            // and the next frame ends the move.
            CheckAnimationEnd();

            t += movementSpeed * Time.deltaTime;
            #endregion
        }

        #endregion
    }

    /// <summary>
    /// Example: cubes are halfway to endPositions when the player leaves. state becomes 0, their
    /// halfway positions are saved and t resets, so they glide back to startPositions over a full
    /// move time, not half of one. If nothing is moving, this simply starts a fresh move from the
    /// opposite point set.
    /// </summary>
    void SetCubesState(int s)
    {
        state = s;

        //Si mi animación estaba en marcha, estoy siendo interrumpido y soy redirigido hacia una nueva posición
        if (animationIsPlaying)
        {
            animationInterrumped = true;
            t = 0;

            //Guardo la información del punto en el que me han interrumpido
            for (int i = 0; i < numberOfCubes; i++)
            {
                interrumpedNewStarts[i] = cubesArray[i].position;
            }
        }
        else
        {
            //Lanzo mi animación desde el principio hasta el final
            TriggerAnimation();
        }
    }

    /// <summary>
    /// Only sets the flag. t is already 0 here, left there by Start or by CheckAnimationEnd.
    /// </summary>
    void TriggerAnimation()
    {
        animationIsPlaying = true;
    }

    void CheckAnimationEnd()
    {
        // Clearing both flags stops the lerp, so the cubes hold the pose of the last frame, which
        // is the target. Update keeps testing the trigger conditions while they rest.
        if (t > 1)
        {
            t = 0;
            animationIsPlaying = false;
            animationInterrumped = false;
        }
    }
}
