/*
 * Drives one enemy through a state machine that runs every frame. While Idle it patrols; it enters
 * Wake when the player is within detectionRadius and on the same gravity, moves to Attack and
 * chases the player once the countdown ends, and in Alert drifts toward the player's last position
 * for alertTimer seconds before resuming the patrol. Update first refreshes the player flags, then
 * applies the transitions, then runs the current state's action and recolors the material. The
 * target, the timer and the two patrol indices are shared across states, and the Danger component
 * is switched on only when entering Attack. A player in range who carries enough item parts
 * overrides all of this with Retreating.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    //STATES
    private enum EnemyState { None, Idle, Wake, Attack, Alert, Retreating}
    /// <summary>
    /// Radii are compared as squared distances between the player's center and the enemy's
    /// position. Timers are in seconds and count down with Time.deltaTime.
    /// </summary>
    [Header("State Parameters:")]
    public float detectionRadius = 20;
    public float dangerRadius = 10;
    public float wakeTimer = 2;
    public float alertTimer = 4;
    
    [Header("Movement:")]
    public float idleSpeed = 2;
    public float attackSpeed = 5;
    public float alertSpeed = 3;
    public bool patrol = true;
    /// <summary>
    /// Idle steps through these in a cycle: with three points it goes 0→1, 1→2, then 2→0, and with
    /// one point it stays put. If none are assigned, Start fills the array from the children of a
    /// scene object.
    /// </summary>
    public Transform[] patrolPoints; //the movement through the patrol points (non-attacking movement) will be back and forth
    /// <summary>
    /// Computed once in Start from the enemy's down direction. The player must share it for Wake
    /// and Attack to begin.
    /// </summary>
    private EtherbornUtils.Direction enemyGravity;

    [Header("Items Behaviour:")]
    [Range(0, 5)]
    public int numberOfItemsRequired = 1; //number of items required for an enemy to react

    //UTIL
    private SwitchItemsManager switchItemsMan;
    private Danger dangerMan;
    private Material enemyMaterial;
    private Rigidbody body;
    /// <summary>
    /// Idle is the starting state. Retreating has no branch in the transition chain, so only the
    /// item-count override in Update enters it.
    /// </summary>
    private EnemyState state = EnemyState.Idle;
    /// <summary>
    /// Shared countdown: it is set to wakeTimer on entering Wake and to alertTimer on entering
    /// Alert, and it is zeroed on the other transitions.
    /// </summary>
    private float timer = 0;
    private float speed;
    private Vector3 target;
    /// <summary>
    /// Player position captured when Attack turns into Alert. Alert moves toward this point instead
    /// of following the player.
    /// </summary>
    private Vector3 lastTarget;
    private int previousPoint = 0;
    /// <summary>
    /// Indices into patrolPoints of the point last left and of the point being approached.
    /// </summary>
    private int nextPoint = 0;
    /// <summary>
    /// True only while this enemy is the one that set the player's disabled flag, so it clears only
    /// a flag it set itself.
    /// </summary>
    private bool isCurrentlyDisablingPlayer = false;
    private bool playerIsInSameGravity = false;
    private bool playerIsInDetectionZone = false;
    private bool playerHasNumberOfItemsRequired = false;
    
    //DEBUG
    [Header("DEBUG:")]
    public bool showEnemyZones = true;
    public bool showPatrolPoints = true;
    public bool showTargetPoints = true;
    public Color idleColor = new Color(0, 0, 0, 1);
    public Color wakeColor = new Color(1, 0.8f, 0, 1);
    public Color attackColor = new Color(1, 0, 0, 1);
    public Color alertColor = new Color(1, 0.4f, 0, 1);
    public Color retreatColor = new Color(0.65f, 1, 0.61f, 1);

    private void OnDrawGizmos()
    {
        if (showEnemyZones)
        {
            //detection zone
            Gizmos.color = new Color(0.7f, 0.7f, 0, 0.4f);
            Gizmos.DrawSphere(transform.position, detectionRadius);
            //attack zone
            Gizmos.color = new Color(1, 0, 0, 0.4f);
            Gizmos.DrawSphere(transform.position, dangerRadius);
        }

        //enemy movement
        if (patrolPoints != null && showPatrolPoints)
        {
            for (int i = 0; i < patrolPoints.Length; ++i)
            {
                if (patrolPoints[i] != null)
                {
                    // The first point is drawn green, the last red and the others blue; a single
                    // point counts as the first.
                    if (i == 0)
                    {
                        Gizmos.color = Color.green;
                    }
                    else if (i == patrolPoints.Length - 1)
                    {
                        Gizmos.color = Color.red;
                    }
                    else
                    {
                        Gizmos.color = Color.blue;
                    }
                    Gizmos.DrawWireCube(patrolPoints[i].position, new Vector3(.5f, .5f, .5f));
                }
            }
        }

        //Target
        if (showTargetPoints)
        {
            Gizmos.color = new Color(1, 0, 0, .5f);
            // In edit mode, before Start runs, target is still the zero vector, so the line points
            // to the world origin.
            Gizmos.DrawLine(this.transform.position, target);
            Gizmos.DrawSphere(target, 0.5f);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        state = EnemyState.Idle;
        // Measured only here, so rotating the enemy later does not change which player gravity it
        // reacts to.
        enemyGravity = EtherbornUtils.CheckClosestGravity(-transform.up);

        //if the enemy has no patrol points, take them from the scene
        if(patrolPoints == null || patrolPoints.Length == 0)
        {
            // Used only when nothing was assigned in the inspector. Children are taken in
            // hierarchy order, which becomes the patrol order.
            GameObject patrolPointsParent = GameObject.Find("Enemy Patrol Points");
            if (patrolPointsParent)
            {
                patrolPoints = new Transform[patrolPointsParent.transform.childCount];
                for (int i = 0; i < patrolPointsParent.transform.childCount; i++)
                {
                    patrolPoints[i] = patrolPointsParent.transform.GetChild(i);
                }
            }
            else
            {
                Debug.Log("Error: no Patrol Points found.");
            }
        }

        //danger functionality
        dangerMan = GetComponent<Danger>();
        // Enemies start with the Danger component off.
        SetDanger(false);

        //physics
        body = GetComponent<Rigidbody>();

        //color
        enemyMaterial = transform.GetChild(0).GetComponent<MeshRenderer>().material;

        //switchItemsManager
        switchItemsMan = GameObject.Find("Switch Items Manager").GetComponent<SwitchItemsManager>();

        //first patrol step
        SetDestinations(0, patrolPoints.Length > 1 ? 1 : 0);
        target = patrolPoints[nextPoint].position;
        transform.position = patrolPoints[previousPoint].position;
    }

    // Update is called once per frame
    void Update()
    {
        //STATE CONTROL
        playerIsInSameGravity = man.playerManager.GetGravity().Equals(enemyGravity);
        playerIsInDetectionZone = IsPlayerInDetectionZone();

        if (switchItemsMan)
        {
            playerHasNumberOfItemsRequired = DoesPlayerHaveNumberOfItemsRequired();
        }

        if (playerIsInDetectionZone)
        {
            // Disabling depends only on distance, not on gravity or state. An enemy sets the flag
            // only if no one else has already set it.
            if (!man.playerManager.States.isDisabledByEnemy)
            {
                if (!isCurrentlyDisablingPlayer)
                {
                    man.playerManager.SetIsDisabledByEnemy(true);
                    isCurrentlyDisablingPlayer = true;
                    Debug.Log("Disabled by enemy: true");
                }
            }
        }

        if (!playerIsInDetectionZone)
        {
            if (man.playerManager.States.isDisabledByEnemy)
            {
                if (isCurrentlyDisablingPlayer)
                {
                    man.playerManager.SetIsDisabledByEnemy(false);
                    isCurrentlyDisablingPlayer = false;
                    Debug.Log("Disabled by enemy: false");
                }
            }
        }


        // Transitions run before the action, so the new state's action executes on the same frame.
        if (state.Equals(EnemyState.Idle))
        {
            if (playerIsInSameGravity && playerIsInDetectionZone)
            {
                state = EnemyState.Wake;
                // Wake counts down from wakeTimer. With wakeTimer 2, the attack begins after about
                // two seconds of the player staying in range on the same gravity.
                timer = wakeTimer;
            }
        }
        else if (state.Equals(EnemyState.Wake))
        {
            if (timer <= 0)
            {
                state = EnemyState.Attack;
                timer = 0;
                SetDanger(true);
            }
            else
            {
                timer -= Time.deltaTime;
            }

            //if player gets out of the zone or changes gravity, return to initial patrolling
            if (!playerIsInSameGravity || !playerIsInDetectionZone)
            {
                state = EnemyState.Idle;
                timer = 0;
            }
        }
        else if (state.Equals(EnemyState.Attack))
        {
            // Losing the player leads to Alert rather than Idle. The current target, which is the
            // player's last center, is kept as lastTarget.
            if (!playerIsInSameGravity || !playerIsInDetectionZone)
            {
                state = EnemyState.Alert;
                timer = alertTimer;
                lastTarget = target;
                SetDanger(false);
            }
        }
        else if (state.Equals(EnemyState.Alert))
        {
            // The re-check below runs after the countdown, so a player back in range wins over the
            // return to Idle on the same frame.
            if (timer <= 0)
            {
                state = EnemyState.Idle;
                timer = 0;
                // The patrol resumes toward the point that was being approached before the chase.
                target = patrolPoints[nextPoint].position;
            }
            else
            {
                timer -= Time.deltaTime;
            }

            if (playerIsInSameGravity && playerIsInDetectionZone)
            {
                state = EnemyState.Attack;
                timer = 0;
                SetDanger(true);
            }
        }

        //override state if necessary
        if(playerIsInDetectionZone && playerHasNumberOfItemsRequired)
        {
            // This override runs after every transition and ignores gravity. It needs
            // switchItemsMan, because the item flag is refreshed only when that manager exists.
            state = EnemyState.Retreating;
            SetDanger(false);
        }

        switch (state)
        {
            case EnemyState.None:
                Debug.Log("State 'None', do nothing.");
                break;
            case EnemyState.Idle:
                DoIdleAction();
                break;
            case EnemyState.Wake:
                DoWakeAction();
                break;
            case EnemyState.Attack:
                DoAttackAction();
                break;
            case EnemyState.Alert:
                DoAlertAction();
                break;
            case EnemyState.Retreating:
                DoRetreatAction();
                break;
            default:
                Debug.Log("State '?', do nothing.");
                break;
        }

        SetEnemyColor();
    }


    //----------------------
    //STATE METHODS
    //----------------------
    private bool IsPlayerInDetectionZone()
    {
        // Squared distances avoid a square root; for example, a radius of 20 is compared against
        // 400.
        return ((man.playerManager.GetCenter() - transform.position).sqrMagnitude < detectionRadius * detectionRadius);
    }

    private bool IsPlayerInDangerZone()
    {
        return ((man.playerManager.GetCenter() - transform.position).sqrMagnitude < dangerRadius * dangerRadius);
    }

    private bool DoesPlayerHaveNumberOfItemsRequired()
    {
        return switchItemsMan.CheckNumberOfCollectedItemParts() >= numberOfItemsRequired;
    }

    private void SetEnemyColor()
    {
        Color c;
        switch (state)
        {
            case EnemyState.None:
                c = Color.white;
                break;
            case EnemyState.Idle:
                c = idleColor;
                break;
            case EnemyState.Wake:
                // The color fades from idleColor toward wakeColor as the timer drops: with
                // wakeTimer 2 and timer 1 it is halfway between them.
                c = Color.Lerp(wakeColor, idleColor, timer/wakeTimer);
                break;
            case EnemyState.Attack:
                c = attackColor;
                break;
            case EnemyState.Alert:
                // The color is attackColor when timer equals alertTimer and fades to alertColor.
                // With alertTimer 4 and timer 1 it is a quarter of the way toward attackColor.
                c = Color.Lerp(alertColor, attackColor, timer / alertTimer);
                break;
            case EnemyState.Retreating:
                c = retreatColor;
                break;
            default:
                c = Color.white;
                break;
        }

        enemyMaterial.color = c;
    }

    //----------------------
    //ACTION METHODS
    //----------------------
    private void DoIdleAction()
    {
        // Both indices step forward only after the current target is reached, and each wraps at
        // the end of the array. With patrol off, the enemy is pinned to point 0.
        if (patrol && MovementHasReachedTheEnd())
        {
            previousPoint++;
            if ( previousPoint == patrolPoints.Length )
            {
                previousPoint = 0;
            }
            nextPoint = previousPoint + 1;
            if ( nextPoint == patrolPoints.Length )
            {
                nextPoint = 0;
            }
            target = patrolPoints[nextPoint].position;
        }
        else if (!patrol)
        {
            previousPoint = 0;
            nextPoint = 0;
            target = patrolPoints[nextPoint].position;
        }

        speed = idleSpeed;
        // Idle moves through the Rigidbody's velocity at the constant idleSpeed, whereas Attack
        // and Alert move the transform directly.
        body.velocity = (target - transform.position).normalized * speed;
    }

    private void DoWakeAction()
    {
        //by the moment, nothing happens on wake moment
    }

    private void DoAttackAction()
    {
        // The target follows the player's center on every frame.
        target = man.playerManager.GetCenter();

        speed = attackSpeed;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

        // Reaching the player, or the player having just died, ends the chase and goes straight to
        // Idle. The target stays at the player's old center, so Idle heads there first and
        // advances the patrol once it arrives.
        if (MovementHasReachedTheEnd() || man.playerManager.hasJustDied)
        {
            state = EnemyState.Idle;
            SetDanger(false);
        }
    }

    private void DoAlertAction()
    {
        speed = alertSpeed;
        transform.position = Vector3.MoveTowards(transform.position, lastTarget, speed * Time.deltaTime);
    }

    private void DoRetreatAction()
    {
        //by the moment, nothing happens on retreating
    }

    //----------------------
    //UTILITIES
    //----------------------
    private bool MovementHasReachedTheEnd()
    {
        // Being within 0.1 units counts as arrived, since 0.1 squared is 0.01.
        if ((transform.position - target).sqrMagnitude < 0.01f)
        {
            return true;
        }
        return false;
    }

    private void SetDestinations(int prev, int next)
    {
        previousPoint = prev;
        nextPoint = next;
    }

    private void SetDanger(bool d)
    {
        // Danger is turned on and off only through its enabled flag.
        dangerMan.enabled = d;
    }
}
