/*
 * Moves each child of cubes back and forth without end between the children of startPositions and
 * endPositions, pairing them by sibling index. Awake caches the three child lists and places the
 * cubes on their start points. Update lerps along movementCurve by t, and CheckAnimationEnd wraps
 * t and flips state, which swaps the two point arrays. The gizmo methods draw wire boxes at both
 * point sets, either always or only while the object is selected.
 */
using UnityEngine;

[SelectionBase]
public class TwoPositionMovementCubes : MonoBehaviour
{
    public Transform cubes;
    public Transform startPositions;
    public Transform endPositions;

    private Transform[] cubesArray;
    private Transform[] startPositionsArray;
    private Transform[] endPositionsArray;

    /// <summary>
    /// These arrays point to whichever point array is the source and which is the target for the
    /// current leg. Update reassigns them from state every frame.
    /// </summary>
    private Transform[] starts;
    private Transform[] ends;

    public float movementSpeed;

    int numberOfCubes;

    int a, b;

    /// <summary>
    /// Takes only 0 or 1. In state 0 the cubes travel from startPositions to endPositions, and in
    /// state 1 they travel back.
    /// </summary>
    int state; //0 es el estado 1 y 1 es el estado 2

    /// <summary>
    /// Advances by movementSpeed per second, so one leg lasts about 1/movementSpeed seconds. For
    /// example, 0.5 gives about 2 seconds. A speed of 0 freezes the cubes.
    /// </summary>
    float t; // 0 a 1
    public AnimationCurve movementCurve;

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
                // This matrix makes each child's localPosition draw in the parent's space,
                // including its rotation and scale.
                Gizmos.matrix = Matrix4x4.TRS(startPositions.position, startPositions.rotation, startPositions.lossyScale);

                for (int c = 0; c < cubes.childCount; c++)
                {
                    Gizmos.color = Color.green;

                    // Every box takes the first cube's local scale as its size.
                    Gizmos.DrawWireCube(startPositions.GetChild(c).localPosition, cubes.GetChild(0).localScale);
                }
            }

            if (endPositions != null)
            {
                Gizmos.matrix = Matrix4x4.TRS(endPositions.position, endPositions.rotation, endPositions.lossyScale);

                for (int c = 0; c < cubes.childCount; c++)
                {
                    Gizmos.color = Color.blue;

                    Gizmos.DrawWireCube(endPositions.GetChild(c).localPosition, cubes.GetChild(0).localScale);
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

                    Gizmos.DrawWireCube(startPositions.GetChild(c).localPosition, cubes.GetChild(0).localScale);
                }
            }

            if (endPositions != null)
            {
                Gizmos.matrix = Matrix4x4.TRS(endPositions.position, endPositions.rotation, endPositions.lossyScale);

                for (int c = 0; c < cubes.childCount; c++)
                {
                    Gizmos.color = Color.blue;

                    Gizmos.DrawWireCube(endPositions.GetChild(c).localPosition, cubes.GetChild(0).localScale);
                }

            }
        }
    }

    void Awake()
    {
        // The number of cubes sets the count. startPositions and endPositions each need at least
        // that many children or GetChild throws; any extra children are ignored.
        numberOfCubes = cubes.childCount;
        t = 0;
        state = 0;

        cubesArray = new Transform[numberOfCubes];
        startPositionsArray = new Transform[numberOfCubes];
        endPositionsArray = new Transform[numberOfCubes];

        starts = new Transform[numberOfCubes];
        ends = new Transform[numberOfCubes];

        for (int c = 0; c < numberOfCubes; c++)
        {
            cubesArray[c] = cubes.GetChild(c);
            startPositionsArray[c] = startPositions.GetChild(c);
            endPositionsArray[c] = endPositions.GetChild(c);
        }

        for (int c = 0; c < numberOfCubes; c++)
        {
            // Starting on the start points matches state 0 at t = 0, so the first Update frame
            // does not jump.
            cubesArray[c].position = startPositionsArray[c].position;
        }

    }

    void Update()
    {
        #region SetDirectionPoints(startPositions, endPositions)
        if (state == 0)
        {
            //Si estoy en el estado 1

            // Las posiciones objetivo son los puntos 2

            starts = startPositionsArray;
            ends = endPositionsArray;
        }
        else if (state == 1)
        {
            //Si estoy en el estado 2

            // Las posiciones objetivo son los puntos 1

            starts = endPositionsArray;
            ends = startPositionsArray;
        }
        #endregion

        #region Movement Lerp
        for (int c = 0; c < numberOfCubes; c++)
        {
            // Vector3.Lerp clamps its factor to 0–1, so a curve that overshoots cannot carry the
            // cubes past either point. The point transforms are read every frame, so moving them
            // at runtime changes the path.
            cubesArray[c].position = Vector3.Lerp(starts[c].position, ends[c].position, movementCurve.Evaluate(t));
        }
        #endregion


        #region Comprobar si el ciclo de movimiento ha finalizado + Actualizar variables
        // The check runs before t advances. For example, with t at 0.98 and a step of 0.05, t
        // becomes 1.03. The next frame draws the end pose, resets t, flips state and adds the
        // step, so the return leg starts at 0.05 rather than 0.
        CheckAnimationEnd();

        t += 1 * movementSpeed * Time.deltaTime;
        #endregion
    }

    void CheckAnimationEnd()
    {
        // The comparison is strictly greater, so t exactly 1 still gets one more frame in the same
        // leg.
        if (t > 1)
        {
            t = 0;

            if (state == 0)
            {
                state = 1;
            }
            else if (state == 1)
            {
                state = 0;
            }
        }
    }
}
