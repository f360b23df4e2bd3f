using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Same chase-or-patrol logic as EnemyMovement, but the waypoints sit at a fixed height of -0.3.
/// </summary>
public class FishManager : MonoBehaviour
{

    private NavMeshAgent navigator;

    protected float distance;
    protected float height;

    protected int enemyState;
    /// <summary>
    /// Records the last completed corner; it is written here but never read.
    /// </summary>
    protected int previousState;
    private int delay;


    void Awake()
    {
        navigator = GetComponent<NavMeshAgent>();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void FixedUpdate()
    {
        distance = Vector3.Distance(transform.position, man.player.transform.position);
        height = Mathf.Abs(transform.position.y - man.player.transform.position.y); ;

        //state detection
        if (height <= 1.3f && distance <= 8)
        {
            navigator.SetDestination(man.player.transform.position);
            delay = 0;
        }
        else
        {
            //state actuator
            switch (enemyState)
            {
                case 0: //state 0 (by default)
                    // Fixed Y of -0.3 instead of the agent's own height.
                    navigator.SetDestination(new Vector3(0f, -0.3f, -10));
                    // Each corner is held for 101 physics steps before moving on.
                    if (delay < 100)
                    {
                        delay++;
                    }
                    else
                    {
                        delay = 0;
                        enemyState = 1;
                        previousState = 0;
                    }
                    break;
                case 1:
                    navigator.SetDestination(new Vector3(0f, -0.3f, 10));
                    if (delay < 100)
                    {
                        delay++;
                    }
                    else
                    {
                        delay = 0;
                        enemyState = 2;
                        previousState = 1;
                    }
                    break;
                case 2:
                    navigator.SetDestination(new Vector3(-10f, -0.3f, 10));
                    if (delay < 100)
                    {
                        delay++;
                    }
                    else
                    {
                        delay = 0;
                        enemyState = 3;
                        previousState = 2;
                    }
                    break;
                case 3:
                    navigator.SetDestination(new Vector3(-10f, -0.3f, -10));
                    if (delay < 100)
                    {
                        delay++;
                    }
                    else
                    {
                        delay = 0;
                        enemyState = 0;
                        previousState = 3;
                    }
                    break;
                // An invalid state resets the patrol to corner 0.
                default:
                    enemyState = 0;
                    break;
            }
        }
    }
}
