/*
 * Drives a NavMesh enemy through a five-step state machine (Idle, Wake, Attack, Alert, Retreat)
 * that runs once per frame in Update. Each frame it first measures the player against the enemy:
 * same gravity, detection zone, danger zone and collected item count. It then switches state on
 * those flags and timers, and finally runs the action for the new state. The NavMeshAgent only
 * plans the path: it is set not to move the transform, so each action lerps the transform toward
 * agent.nextPosition. The blob and waves child objects are then placed relative to the enemy along
 * its gravity axis.
 */
using UnityEngine;
using UnityEngine.AI;
using CjLib;

public partial class EnemyManagerNav : MonoBehaviour {
    [Header("Enemy Objects:")]
    public GameObject enemyBlob;
    public GameObject enemyWaves;
    public Transform[] patrolPoints;

    /// <summary>
    /// Damage component; SetDanger turns it on only for Attack.
    /// </summary>
    private Danger dangerMan;
    private Material enemyMaterial;
    private NavMeshAgent agent;
    /// <summary>
    /// Start also sets Idle; transitions happen only in Update, before the action for the state
    /// runs.
    /// </summary>
    private EnemyState state = EnemyState.Idle;
    /// <summary>
    /// Fixed in Awake from the enemy's down vector; detection, offsets and the waves' position all
    /// depend on this axis.
    /// </summary>
    private EtherbornUtils.Direction enemyGravity;
    /// <summary>
    /// Extra height of the blob against gravity, animated only when not patrolling: 0 at rest,
    /// verticalOffset once fully awake.
    /// </summary>
    private float appliedVerticalOffset;
    private float timer;
    private float originalAcceleration;
    private float retreatAcceleration;
    /// <summary>
    /// Factor for Lerp(position, agent.nextPosition, 8 * deltaTime); at 60 fps the transform covers
    /// about 13% of the remaining gap each frame.
    /// </summary>
    private float movementLerpSpeed = 8f;
    private Vector3 target;
    private Vector3 lastTarget;
    private Vector3 retreatTarget;
    private int destPoint = 0;
    /// <summary>
    /// Set while heading back to the closest patrol point after Alert; it blocks patrol advancing
    /// and vertical bobbing until arrival clears it.
    /// </summary>
    private bool goingToNearestPoint;
    private bool goingToLastTarget;
    private bool goingToRetreatTarget;
    /// <summary>
    /// Refreshed by HasAgentMovementReachedTheEnd, which runs in every action except Retreat.
    /// </summary>
    private bool agentHasReachedTheDestination;
    private int count = 0;
    /// <summary>
    /// Marks that this enemy set the player's disabled flag, so it only clears a flag it set
    /// itself, not one set by another enemy.
    /// </summary>
    private bool isCurrentlyDisablingPlayer;
    private bool playerIsInSameGravity = false;
    private bool playerIsInDetectionZone = false;
    private bool playerIsInDangerZone = false;
    private bool playerHasNumberOfItemsRequired = false;

    [Header("Detection Parameters:")]
    public float detectionRadius = 20f;
    public float detectionAboveFeetRange = 5f;
    public float detectionBelowFeetRange = 1f;
    public float dangerRadius = 10f;

    [Header("Timer Parameters:")]
    public float wakeTimer = 2f;
    public float alertTimer = 4f;

    [Header("Movement:")]
    public float idleSpeed = 2f;
    public float attackSpeed = 5f;
    public float alertSpeed = 3f;
    public float retreatSpeed = 12f;
    [Tooltip("If not Patroling, the Enemy moves to and stays at the Patrol Point 0.")]
    public bool patrol = true;
    public float verticalOffset = 2f;
    /// <summary>
    /// Constant lift added to the blob on top of appliedVerticalOffset.
    /// </summary>
    private float verticalBlobBaseCorrection = 1f;

    [Header("Items Behaviour:")]
    [Range(0, 5)]
    public int numberOfItemsRequired = 1;

    [Header("Particles:")]
    public bool showDamageParticles = true;
    public ParticleSystem playerDamageParticleSystem;

    [Header("DEBUG:")]
    public bool showEnemyZones = true;
    public bool showPatrolPoints = true;
    public bool showTargetPoints = true;
    public bool useDebugColors;
    public Color idleColor = new Color(0f, 0f, 0f, 1f);
    public Color wakeColor = new Color(1f, 0.8f, 0f, 1f);
    public Color attackColor = new Color(1f, 0f, 0f, 1f);
    public Color alertColor = new Color(1f, 0.4f, 0f, 1f);
    public Color retreatColor = new Color(0.65f, 1f, 0.61f, 1f);
    public Color detectionZoneColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public Color dangerZoneColor = new Color(1f, 0f, 0f, 0.5f);

    [Header("Sound Effects:")]
    public AudioSource attackSound;

    private SwitchItemsManager switchItemsMan;

    private enum EnemyState {
        None,
        Idle,
        Wake,
        Attack,
        Alert,
        Retreat,
    }

    /// <summary>
    /// Editor drawing: the danger sphere, a detection cylinder matching
    /// IsPlayerInVerticalDetection, patrol points (first green, last red, others blue) and the
    /// current target. With detectionAboveFeetRange 5 and detectionBelowFeetRange 1, the cylinder's
    /// center moves (5 - 1) / 2 = 2 against gravity and its height is 6. It therefore spans from 1
    /// below the feet to 5 above them.
    /// </summary>
    private void OnDrawGizmos() {
        if (this.showEnemyZones) {
            GizmosUtil.DrawSphere(this.transform.position, this.dangerRadius, 16, 16, this.dangerZoneColor, GizmosUtil.Style.SmoothShaded);
            Vector3 cyPos = AddOffsetByGravity(this.transform.position, (this.detectionAboveFeetRange - this.detectionBelowFeetRange) / 2);
            float cyHeight = this.detectionAboveFeetRange + this.detectionBelowFeetRange;
            Quaternion cyRot = Quaternion.LookRotation(this.transform.forward, this.transform.up);
            GizmosUtil.DrawCylinder(cyPos, cyRot, cyHeight, this.detectionRadius, 32, this.detectionZoneColor, GizmosUtil.Style.SmoothShaded);
        }

        if (this.patrolPoints != null) {
            if (this.showPatrolPoints) {
                for (int i = 0; i < this.patrolPoints.Length; i++) {
                    if (this.patrolPoints[i] != null) {
                        if (i == 0) {
                            Gizmos.color = Color.green;
                        } else if (i == this.patrolPoints.Length - 1) {
                            Gizmos.color = Color.red;
                        } else {
                            Gizmos.color = Color.blue;
                        }

                        Gizmos.DrawWireCube(this.patrolPoints[i].position, new Vector3(0.5f, 0.5f, 0.5f));
                    }
                }
            }
        }

        if (this.showTargetPoints) {
            Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
            Gizmos.DrawLine(this.transform.position, this.target);
            Gizmos.DrawSphere(this.target, 0.5f);
        }
    }

    /// <summary>
    /// Keeps an attached SphereCollider's radius equal to dangerRadius whenever the value is edited
    /// in the inspector.
    /// </summary>
    private void OnValidate() {
        if (this.GetComponent<SphereCollider>()) {
            this.GetComponent<SphereCollider>().radius = this.dangerRadius;
        }
    }

    /// <summary>
    /// The gravity is taken from -transform.up snapped to the closest axis, so the enemy has to be
    /// placed already upright on its surface.
    /// </summary>
    private void Awake() {
        this.enemyGravity = EtherbornUtils.CheckClosestGravity(-this.transform.up);
    }

    private void Start () {
        this.state = EnemyState.Idle;

        // Fallback when no points are assigned: the children of the scene object "Enemy Patrol
        // Points", taken in hierarchy order.
        if(this.patrolPoints == null || this.patrolPoints.Length == 0) {
            GameObject patrolPointsObj = GameObject.Find("Enemy Patrol Points");

            if (patrolPointsObj) {
                this.patrolPoints = new Transform[patrolPointsObj.transform.childCount];

                for (int i = 0; i < patrolPointsObj.transform.childCount; i++) {
                    this.patrolPoints[i] = patrolPointsObj.transform.GetChild(i);
                }
            } else {
                Debug.Log("Error: no Patrol Points found.");
            }
        }

        this.dangerMan = this.GetComponent<Danger>();
        this.SetDanger(false);

        if (this.enemyBlob != null) {
            if (this.useDebugColors) {
                // Renderer.material gives a per-renderer material instance, so debug colors change
                // this enemy only.
                this.enemyMaterial = this.enemyBlob.GetComponent<MeshRenderer>().material;
            }
        } else {
            Debug.Log("No Enemy Blob gameobject detected.");
        }

        if (this.enemyWaves == null) {
            Debug.Log("No Enemy Waves gameobject detected.");
        }

        // Looks up the scene setup if it is not known yet; without a levels item manager,
        // playerHasNumberOfItemsRequired stays false and the enemy never retreats.
        if (man.currentSceneSetup == null) {
            GlobalManagers.FindSceneMiniSetup();
        }

        if (man.currentSceneSetup != null) {
            if (man.currentSceneSetup.levelItemsManager != null) {
                this.switchItemsMan = man.currentSceneSetup.levelItemsManager;
            }
        }

        this.agent = this.GetComponent<NavMeshAgent>();
        // With auto braking off the agent doesn't slow down near the goal; arrival is judged by
        // HasAgentMovementReachedTheEnd's 0.5 threshold.
        this.agent.autoBraking = false;
        // The agent simulates movement but leaves the transform alone; every action moves the
        // transform toward agent.nextPosition itself.
        this.agent.updatePosition = false;

        this.originalAcceleration = this.agent.acceleration;
        this.retreatAcceleration = this.originalAcceleration * 1.5f;

        // The first destination is patrol point 0; with patrol off the enemy stays there.
        this.destPoint = 0;
        GoToTarget(this.patrolPoints[this.destPoint].position);
    }

    /// <summary>
    /// Order matters. Sensing comes first, then player disabling and particles, then state
    /// transitions, then the action for the resulting state, so a new state acts in the same frame.
    /// Blob and waves placement comes last so they follow the moved transform.
    /// </summary>
    private void Update() {
        this.playerIsInSameGravity = man.playerManager.GetGravity().Equals(this.enemyGravity);
        this.playerIsInDetectionZone = this.IsPlayerInDetectionZone();
        this.playerIsInDangerZone = this.IsPlayerInDangerZone();

        if (this.switchItemsMan != null) {
            this.playerHasNumberOfItemsRequired = this.DoesPlayerHaveNumberOfItemsRequired();
        }

        // The detection zone test already includes the same-gravity check, so the player is
        // disabled only from the enemy's own gravity.
        if (this.playerIsInDetectionZone) {
            if (!man.playerManager.States.isDisabledByEnemy && !this.isCurrentlyDisablingPlayer) {
                man.playerManager.SetIsDisabledByEnemy(true);
                this.isCurrentlyDisablingPlayer = true;
            }
        }

        if (!this.playerIsInDetectionZone) {
            if (man.playerManager.States.isDisabledByEnemy && this.isCurrentlyDisablingPlayer) {
                man.playerManager.SetIsDisabledByEnemy(false);
                this.isCurrentlyDisablingPlayer = false;
            }
        }

        // Particles play only while attacking a player in the same gravity and inside the danger
        // radius. StopEmitting lets live particles fade instead of vanishing.
        if (this.showDamageParticles) {
            if (this.state.Equals(EnemyState.Attack) && this.playerIsInSameGravity && this.playerIsInDangerZone) {
                if (this.playerDamageParticleSystem != null && !this.playerDamageParticleSystem.isPlaying) {
                    this.playerDamageParticleSystem.Play(false);
                }
            } else {
                if (this.playerDamageParticleSystem != null && this.playerDamageParticleSystem.isPlaying) {
                    this.playerDamageParticleSystem.Stop(false, ParticleSystemStopBehavior.StopEmitting);
                }
            }
        }

        // Idle wakes on sight. Without patrol, once parked at its point, it runs down the timer
        // that Alert set, which lowers the blob in DoIdleAction.
        if (this.state.Equals(EnemyState.Idle)) {
            if (this.playerIsInSameGravity && this.playerIsInDetectionZone) {
                this.state = EnemyState.Wake;
                this.timer = this.wakeTimer;
            } else if (!this.patrol && this.agentHasReachedTheDestination && !this.goingToNearestPoint && this.timer > 0f) {
                this.timer -= Time.deltaTime;
            }
        } else if (this.state.Equals(EnemyState.Wake)) {
            // Wake lasts wakeTimer seconds of continuous sight. Losing sight drops back to Idle.
            // At zero the item count picks Retreat (harmless) or Attack (danger on, sound).
            if (this.timer <= 0f) {
                if (this.playerHasNumberOfItemsRequired) {
                    this.state = EnemyState.Retreat;
                    this.timer = 0;
                    this.count = 0;
                    this.SetDanger(false);
                } else {
                    this.state = EnemyState.Attack;
                    this.timer = 0;
                    this.count = 0;
                    this.SetDanger(true);

                    //Sound.
                    if (this.attackSound) {
                        this.attackSound.PlayOneShot(this.attackSound.clip);
                    }
                }
            } else {
                this.timer -= Time.deltaTime;
                if (!this.playerIsInSameGravity || !this.playerIsInDetectionZone) {
                    this.state = EnemyState.Idle;
                    this.timer = 0;
                }
            }
        } else if (this.state.Equals(EnemyState.Attack)) {
            // Losing the player wins over the item check. lastTarget keeps the last chase position
            // for Alert to walk to.
            if (!this.playerIsInSameGravity || !this.playerIsInDetectionZone) {
                this.state = EnemyState.Alert;
                this.timer = this.alertTimer;
                this.lastTarget = this.target;
                this.SetDanger(false);
            } else if (this.playerHasNumberOfItemsRequired) {
                this.state = EnemyState.Retreat;
                this.count = 0;
                this.lastTarget = this.target;
                this.SetDanger(false);
            }

            // Checked after the other transitions so a player death always ends the chase in Idle,
            // whatever was picked above.
            if (man.playerManager.hasJustDied) {
                this.state = EnemyState.Idle;
                this.SetDanger(false);
            }
        } else if (this.state.Equals(EnemyState.Retreat)) {
            if (!this.playerIsInSameGravity || !this.playerIsInDetectionZone) {
                this.state = EnemyState.Alert;
                this.timer = this.alertTimer;
                this.lastTarget = this.target;
                this.SetDanger(false);
            } else if (!this.playerHasNumberOfItemsRequired) {
                this.state = EnemyState.Attack;
                this.count = 0;
                this.SetDanger(true);

                //Sound.
                if (this.attackSound) {
                    this.attackSound.PlayOneShot(this.attackSound.clip);
                }
            }

            if (man.playerManager.hasJustDied) {
                this.state = EnemyState.Idle;
                this.SetDanger(false);
            }
        } else if (this.state.Equals(EnemyState.Alert)) {
            //Waiting for the timer to activate (no movement)
            if (this.timer <= 0f) {
                // When Alert runs out, the enemy goes Idle with a full wakeTimer and heads for the
                // nearest patrol point.
                this.state = EnemyState.Idle;
                this.timer = this.wakeTimer;
                this.goingToLastTarget = false;

                this.GoToNearestPatrolPoint();
            } else {
                this.timer -= Time.deltaTime;
            }

            //Sees player while alerting
            if (this.playerIsInSameGravity && this.playerIsInDetectionZone) {
                // This runs after the timeout branch, so seeing the player in the same frame
                // overrides the return to Idle.
                if (this.playerHasNumberOfItemsRequired) {
                    this.state = EnemyState.Retreat;
                    this.timer = 0;
                    this.count = 0;
                    this.goingToLastTarget = false;
                    this.SetDanger(false);
                } else {
                    this.state = EnemyState.Attack;
                    this.timer = 0;
                    this.count = 0;
                    this.goingToLastTarget = false;
                    this.SetDanger(true);

                    //Sound.
                    if (this.attackSound) {
                        this.attackSound.PlayOneShot(this.attackSound.clip);
                    }
                }
            }
        }

        switch (this.state) {
            case EnemyState.None:
                Debug.Log("State 'None', do nothing.");
            break;
            case EnemyState.Idle:
                this.DoIdleAction();
            break;
            case EnemyState.Wake:
                this.DoWakeAction();
            break;
            case EnemyState.Attack:
                this.DoAttackAction();
            break;
            case EnemyState.Alert:
                this.DoAlertAction();
            break;
            case EnemyState.Retreat:
                this.DoRetreatAction();
            break;
            default:
                Debug.Log("State unknown, do nothing.");
            break;
        }

        if (this.useDebugColors) {
            this.SetEnemyColor();
        }
        if (this.enemyBlob) {
            // The blob sits above the enemy against gravity. Example: with gravity Y_Negative,
            // position y 0, offset 2 and base correction 1, the blob is at y 3.
            this.enemyBlob.transform.position = this.AddOffsetByGravity(this.transform.position, this.appliedVerticalOffset + this.verticalBlobBaseCorrection);
        }

        // The waves copy the enemy's two coordinates across the gravity axis but keep their own
        // coordinate along it, so they stay on the surface.
        switch (this.enemyGravity) {
            case EtherbornUtils.Direction.X_Positive:
            case EtherbornUtils.Direction.X_Negative:
                if (this.enemyWaves) {
                    this.enemyWaves.transform.position = new Vector3(this.enemyWaves.transform.position.x, this.transform.position.y, this.transform.position.z);
                }
            break;
            case EtherbornUtils.Direction.Y_Positive:
            case EtherbornUtils.Direction.Y_Negative:
                if (this.enemyWaves) {
                    this.enemyWaves.transform.position = new Vector3(this.transform.position.x, this.enemyWaves.transform.position.y, this.transform.position.z);
                }
            break;
            case EtherbornUtils.Direction.Z_Positive:
            case EtherbornUtils.Direction.Z_Negative:
                if (this.enemyWaves) {
                    this.enemyWaves.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.enemyWaves.transform.position.z);
                }
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// The player must share gravity, lie in the vertical band and be within detectionRadius,
    /// measured from the player's transform position in full 3D distance.
    /// </summary>
    private bool IsPlayerInDetectionZone() {
        bool isInDetection = false;
        if (this.GetEnemyGravity().Equals(man.playerManager.GetGravity())) {
            isInDetection = this.IsPlayerInVerticalDetection();
            if (isInDetection) {
                if (Vector3.Distance(this.transform.position, man.player.transform.position) <= this.detectionRadius) {
                    return true;
                }
                return false;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Tests the player's center along the gravity axis against a band around the enemy's feet.
    /// "Above" means against gravity. Example with default Y_Negative, enemy y 0, above 5, below 1:
    /// a center y strictly between -1 and 5 passes.
    /// </summary>
    private bool IsPlayerInVerticalDetection() {
        bool isInVerticalDetection = false;

        switch (this.GetEnemyGravity()) {
            // Gravity pulls toward +x, so "above" is toward -x: the band is (x - above, x +
            // below).
            case EtherbornUtils.Direction.X_Positive:
                if (man.playerManager.GetCenter().x > this.transform.position.x - this.detectionAboveFeetRange) {
                    if (man.playerManager.GetCenter().x < this.transform.position.x + this.detectionBelowFeetRange) {
                        isInVerticalDetection = true;
                    }
                }
                break;
            case EtherbornUtils.Direction.X_Negative:
                if (man.playerManager.GetCenter().x < this.transform.position.x + this.detectionAboveFeetRange) {
                    if (man.playerManager.GetCenter().x > this.transform.position.x - this.detectionBelowFeetRange) {
                        isInVerticalDetection = true;
                    }
                }
                break;
            case EtherbornUtils.Direction.Y_Positive:
                if (man.playerManager.GetCenter().y > this.transform.position.y - this.detectionAboveFeetRange) {
                    if (man.playerManager.GetCenter().y < this.transform.position.y + this.detectionBelowFeetRange) {
                        isInVerticalDetection = true;
                    }
                }
                break;
            // The default covers Y_Negative and any value not listed; it is the ordinary downward
            // case.
            default:
                if (man.playerManager.GetCenter().y < this.transform.position.y + this.detectionAboveFeetRange) {
                    if (man.playerManager.GetCenter().y > this.transform.position.y - this.detectionBelowFeetRange) {
                        isInVerticalDetection = true;
                    }
                }
                break;
            case EtherbornUtils.Direction.Z_Positive:
                if (man.playerManager.GetCenter().z > this.transform.position.z - this.detectionAboveFeetRange) {
                    if (man.playerManager.GetCenter().z < this.transform.position.z + this.detectionBelowFeetRange) {
                        isInVerticalDetection = true;
                    }
                }
                break;
            case EtherbornUtils.Direction.Z_Negative:
                if (man.playerManager.GetCenter().z < this.transform.position.z + this.detectionAboveFeetRange) {
                    if (man.playerManager.GetCenter().z > this.transform.position.z - this.detectionBelowFeetRange) {
                        isInVerticalDetection = true;
                    }
                }
                break;
        }

        return isInVerticalDetection;
    }

    /// <summary>
    /// Compares squared values to skip a square root: dangerRadius 10 means a squared distance
    /// under 100.
    /// </summary>
    private bool IsPlayerInDangerZone() {
        float sqrDistanceToPlayer = (man.playerManager.GetCenter() - this.transform.position).sqrMagnitude;

        if (sqrDistanceToPlayer < this.dangerRadius * this.dangerRadius) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// The count must reach numberOfItemsRequired; with 0 required, a count of 0 already passes.
    /// </summary>
    private bool DoesPlayerHaveNumberOfItemsRequired() {
        if (this.switchItemsMan.CheckNumberOfCollectedItemParts() >= this.numberOfItemsRequired) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Timed states blend colors. In Wake the timer falls from wakeTimer to 0, so the t value falls
    /// from 1 to 0 and the color goes from idleColor to wakeColor. With wakeTimer 2 and 0.5 left, t
    /// is 0.25.
    /// </summary>
    private void SetEnemyColor() {
        Color desiredColor;

        switch (this.state) {
            case EnemyState.None:
                desiredColor = Color.white;
                break;
            case EnemyState.Idle:
                desiredColor = this.idleColor;
                break;
            case EnemyState.Wake:
                desiredColor = Color.Lerp(this.wakeColor, this.idleColor, this.timer / this.wakeTimer);
                break;
            case EnemyState.Attack:
                desiredColor = this.attackColor;
                break;
            case EnemyState.Alert:
                desiredColor = Color.Lerp(this.alertColor, this.attackColor, this.timer / this.alertTimer);
                break;
            case EnemyState.Retreat:
                desiredColor = this.retreatColor;
                break;
            default:
                desiredColor = Color.white;
                break;
        }

        if (this.enemyMaterial) {
            this.enemyMaterial.color = desiredColor;
        }
    }

    /// <summary>
    /// Patrol mode loops through the points. Otherwise the enemy walks to its point, stops there,
    /// and lowers the blob as the Idle timer runs out.
    /// </summary>
    private void DoIdleAction() {
        this.agent.speed = this.idleSpeed;
        this.agent.acceleration = this.originalAcceleration;

        // Must run before the arrival checks below, which read its flags.
        this.HasAgentMovementReachedTheEnd();

        if (this.patrol) {
            this.agent.isStopped = false;

            // Choose the next destination point when the agent gets close to the current one.
            if (this.agentHasReachedTheDestination && !this.goingToNearestPoint) {
                this.GoToNextPatrolPoint();
            }

            this.transform.position = Vector3.Lerp(this.transform.position, this.agent.nextPosition, this.movementLerpSpeed * Time.deltaTime);
            
        } else {
            if (this.agentHasReachedTheDestination && !this.goingToNearestPoint) {
                this.agent.isStopped = true;
                // The timer falls from wakeTimer to 0, so the offset shrinks from verticalOffset
                // to 0.
                this.appliedVerticalOffset = Mathf.Lerp(0f, this.verticalOffset, this.timer / this.wakeTimer);
            } else {
                this.agent.isStopped = false;
                this.transform.position = Vector3.Lerp(this.transform.position, this.agent.nextPosition, this.movementLerpSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Wake keeps the Idle speed and movement. Without patrol, parked at its point, it raises the
    /// blob as the timer runs down, the reverse of DoIdleAction.
    /// </summary>
    private void DoWakeAction() {
        this.HasAgentMovementReachedTheEnd();

        if (this.patrol) {
            // Choose the next destination point when the agent gets close to the current one.
            if (this.agentHasReachedTheDestination && !this.goingToNearestPoint) {
                this.GoToNextPatrolPoint();
            }

            this.transform.position = Vector3.Lerp(this.transform.position, this.agent.nextPosition, this.movementLerpSpeed * Time.deltaTime);
            
        } else {
            if (this.agentHasReachedTheDestination && !this.goingToNearestPoint) {
                // The timer falls from wakeTimer to 0, so the offset grows from 0 to
                // verticalOffset.
                this.appliedVerticalOffset = Mathf.Lerp(this.verticalOffset, 0f, this.timer / this.wakeTimer);
            } else {
                this.transform.position = Vector3.Lerp(this.transform.position, this.agent.nextPosition, this.movementLerpSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Moves a point by offset against the enemy's gravity, toward its "up". For X_Positive
    /// gravity, x decreases.
    /// </summary>
    private Vector3 AddOffsetByGravity(Vector3 original, float offset) {
        Vector3 newV = original;

        switch (this.GetEnemyGravity()) {
            case EtherbornUtils.Direction.X_Positive:
                newV.x -= offset;
                break;
            case EtherbornUtils.Direction.Y_Positive:
                newV.y -= offset;
                break;
            case EtherbornUtils.Direction.Z_Positive:
                newV.z -= offset;
                break;
            case EtherbornUtils.Direction.X_Negative:
                newV.x += offset;
                break;
            // Y_Negative and any other value use +y, matching the default in
            // IsPlayerInVerticalDetection.
            default:
                newV.y += offset;
                break;
            case EtherbornUtils.Direction.Z_Negative:
                newV.z += offset;
                break;
        }

        return newV;
    }

    /// <summary>
    /// Chases the player's center. Re-targeting happens only when count is 0, which is once every
    /// 10 frames, so the path isn't recomputed each frame.
    /// </summary>
    private void DoAttackAction() {
        this.agent.isStopped = false;
        this.HasAgentMovementReachedTheEnd();

        if (this.count == 0) {
            this.agent.speed = this.attackSpeed;
            this.agent.acceleration = this.originalAcceleration;

            this.GoToTarget(man.playerManager.GetCenter());
        }

        // count runs 1 to 9, then resets at 10, and the next frame re-targets. Transitions into
        // Attack reset count to 0 so the first frame targets at once.
        this.count++;
        if (this.count >= 10) {
            this.count = 0;
        }
        this.transform.position = Vector3.Lerp(this.transform.position, this.agent.nextPosition, this.movementLerpSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Walks at alertSpeed to where the chase was last aimed and waits there until the Alert timer
    /// in Update expires.
    /// </summary>
    private void DoAlertAction() {
        this.agent.speed = this.alertSpeed;
        this.agent.acceleration = this.originalAcceleration;

        this.HasAgentMovementReachedTheEnd();

        // The destination is set once per Alert; every transition out of Alert clears
        // goingToLastTarget.
        if (!this.goingToLastTarget) {
            this.agent.isStopped = false;
            this.GoToTarget(this.lastTarget);
            this.goingToLastTarget = true;
        }

        if (this.agentHasReachedTheDestination) {
            this.agent.isStopped = true;
        }

        this.transform.position = Vector3.Lerp(this.transform.position, this.agent.nextPosition, this.movementLerpSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Moves to the point on the line from the player through the enemy, dangerRadius away from the
    /// player. It is re-aimed every 5 frames, and it is fast when close, at attack speed otherwise.
    /// </summary>
    private void DoRetreatAction() {
        this.agent.isStopped = false;
        if (this.count == 0) {
            float sqrDistanceToPlayer = (man.playerManager.GetCenter() - this.transform.position).sqrMagnitude;

            if (sqrDistanceToPlayer < this.dangerRadius * this.dangerRadius) {
                this.agent.speed = this.retreatSpeed;
                this.agent.acceleration = this.originalAcceleration;
            } else {
                this.agent.speed = this.attackSpeed;
                this.agent.acceleration = this.originalAcceleration;
            }

            // Example: player at (0,0,0), enemy at (3,0,4), dangerRadius 10: the direction
            // (0.6,0,0.8) gives a target of (6,0,8).
            this.retreatTarget = man.playerManager.GetCenter() + (this.transform.position - man.playerManager.GetCenter()).normalized * this.dangerRadius;

            this.GoToTarget(this.retreatTarget);
        }

        this.count++;
        if (this.count >= 5) {
            this.count = 0;
        }
        this.transform.position = Vector3.Lerp(this.transform.position, this.agent.nextPosition, this.movementLerpSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Advances cyclically; with 3 points the index goes 2 back to 0. It sets destPoint and target
    /// before the agent destination.
    /// </summary>
    private void GoToNextPatrolPoint() {
        // Returns if no points have been set up.
        if (this.patrolPoints.Length == 0) {
            return;
        }

        // Set the agent to go to the currently selected destination.
        this.destPoint = (this.destPoint + 1) % this.patrolPoints.Length;
        this.target = this.patrolPoints[this.destPoint].position;
        this.agent.destination = this.target;
    }

    private void GoToTarget(Vector3 t) {
        this.target = t;
        this.SetAgentDestination();
    }

    /// <summary>
    /// Picks the closest point by squared distance, or point 0 when not patrolling. The flag set
    /// here keeps Idle from moving on until arrival.
    /// </summary>
    private void GoToNearestPatrolPoint() {
        this.goingToNearestPoint = true;
        int closestPoint;

        if (this.patrol) {
            closestPoint = -1;
            float closestDistance = -1f;

            for (int i = 0; i < this.patrolPoints.Length; i++) {
                float sqrDistanceToPoint = (this.transform.position - this.patrolPoints[i].position).sqrMagnitude;

                // -1 marks "nothing found yet", so the first point is always taken and later
                // points replace it only when strictly closer.
                if (closestDistance.Equals(-1f) || sqrDistanceToPoint < closestDistance) {
                    closestDistance = sqrDistanceToPoint;
                    closestPoint = i;
                }
            }
        } else {
            closestPoint = 0;
        }

        this.destPoint = closestPoint;
        this.target = this.patrolPoints[this.destPoint].position;
        this.SetAgentDestination();
    }

    private void HasAgentMovementReachedTheEnd() {
        // Within 0.5 units counts as arrived; arrival also ends a return to the nearest patrol
        // point.
        if (this.agent.remainingDistance <= 0.5f) {
            this.goingToNearestPoint = false;
            this.agentHasReachedTheDestination = true;
        } else {
            this.agentHasReachedTheDestination = false;
        }
    }

    private void SetAgentDestination() {
        this.agent.destination = this.target;
    }

    /// <summary>
    /// Enables or disables the Danger component, which Attack keeps on and all other states keep
    /// off.
    /// </summary>
    private void SetDanger(bool d) {
        this.dangerMan.enabled = d;
    }

    public EtherbornUtils.Direction GetEnemyGravity() {
        return this.enemyGravity;
    }
}
