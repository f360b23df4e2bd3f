using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Four-state approach: 0 idle, 1 alert within 8, 2 chasing within 4, 3 in contact within 0.2.
/// </summary>
public class SpiderManager : MonoBehaviour
{

    private NavMeshAgent navigator;

    protected float distance;
    protected float height;

    protected int enemyState;
    private int delay;

    // Use this for initialization
    void Start()
    {

    }

    void Awake()
    {
        navigator = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // The delay counts down each step once state 3 sets it; nothing else reads it.
        if (delay > 0)
        {
            delay--;
        }

        distance = Vector3.Distance(transform.position, man.player.transform.transform.position);
        height = Mathf.Abs(transform.position.y - man.player.transform.transform.position.y); ;

        switch (enemyState)
        { //state detection
            case 0:
                if (height <= 1.3f && distance <= 8)
                {
                    enemyState = 1;
                }
                break;
            case 1:
                if (height <= 1.3f && distance <= 4)
                {
                    enemyState = 2;
                }
                if (height > 1.3f || distance > 8)
                {
                    enemyState = 0;
                }
                break;
            case 2:
                // Destinations are only set in state 2; other states leave the agent's last
                // destination in place.
                navigator.SetDestination(man.player.transform.position);
                if (height <= 1.3f && distance <= 0.2f)
                {
                    enemyState = 3;
                }
                // Checked after the contact test, so if in contact range it moves to state 3,
                // and if it leaves chase range it drops back to 1.
                if (height > 1.3f || distance > 4)
                {
                    enemyState = 1;
                }
                break;
            case 3:
                if (delay <= 0)
                {
                    delay = 10;
                }
                // Leaving contact range returns to chasing.
                if (height > 1.3f || distance > 0.2f)
                {
                    enemyState = 2;
                }
                break;
        }
    }
}
