using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Chases the player when close, otherwise patrols the four corners of a 10-unit square in world
/// space.
/// </summary>
public class EnemyMovement : MonoBehaviour
{

    private NavMeshAgent nav;

    protected float dist;
    protected float alt;

    protected int enemyState;
    private int delay;

    private Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }

    void Awake()
    {
        nav = GetComponent<NavMeshAgent>();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void FixedUpdate()
    {
        dist = Vector3.Distance(transform.position, man.player.transform.position);
        alt = Mathf.Abs(transform.position.y - man.player.transform.position.y); ;

        //state detection
        if (alt <= 1.3f && dist <= 8)
        {
            nav.SetDestination(man.player.transform.position);
            // Chasing restarts the patrol timer but keeps the current corner.
            delay = 0;
        }
        else
        {
            //state actuator
            switch (enemyState)
            {
                case 0:
                    // Waypoints keep the agent's own height so only X/Z move.
                    nav.SetDestination(new Vector3(0f, transform.position.y, -10));
                    // Counts physics steps, so each corner lasts 101 FixedUpdates, about 2 s at
                    // the default 0.02 s step.
                    if (delay < 100)
                    {
                        delay++;
                    }
                    else
                    {
                        delay = 0;
                        enemyState = 1;
                    }
                    break;
                case 1:
                    nav.SetDestination(new Vector3(0f, transform.position.y, 10));
                    if (delay < 100)
                    {
                        delay++;
                    }
                    else
                    {
                        delay = 0;
                        enemyState = 2;
                    }
                    break;
                case 2:
                    nav.SetDestination(new Vector3(-10f, transform.position.y, 10));
                    if (delay < 100)
                    {
                        delay++;
                    }
                    else
                    {
                        delay = 0;
                        enemyState = 3;
                    }
                    break;
                case 3:
                    nav.SetDestination(new Vector3(-10f, transform.position.y, -10));
                    if (delay < 100)
                    {
                        delay++;
                    }
                    else
                    {
                        delay = 0;
                        enemyState = 0;
                    }
                    break;
                // Any out-of-range state falls back to the first corner.
                default:
                    enemyState = 0;
                    break;
            }
        }
    }
}
