using System;
using System.Collections;
using UnityEngine;

/*
 * PlayerManager - Etherborn
 * This class control all aspects of our main character moment.
 */


public class PlayerManager : MonoBehaviour {

    [Serializable]
    public struct PlayerMovementParameters
    {
        public float inputParameter;
        public float runSprintParameter;
        public float walkRunParameter;
        public float lateralDirectionParameter;
        public float normalInclinationParameter;
    }

    [Serializable]
    public struct PlayerStates
    {
        //movement states
        public bool isGrounded;
        public bool isWalking;
        public bool isRunning;
        public bool isSprinting;
        //death by fall states
        public bool isFalling;
        public bool isFallingHigh;
        public bool isFallingToDeath;
        public bool hasJustFallen;
        public bool isDead;
        public bool isDeadByFall;    
        public bool shouldDieOnSpot;
        //jump states
        public bool isJumping;
        //environment states
        public bool isInWater;
        public bool isInDanger;
        public bool isInCutscene;
        //wall states
        public bool isNearAWall;
        public bool isInFrontOfAWall;
        public bool isInACorner;
        public bool isNearAGround;
        //enemies and boss states
        public bool isDisabledByEnemy;
        //portal states
        public bool isEnteringPortal;
        public bool isLeavingPortal;
        //wall orientation animation parameters
        public bool isInWallLeft;
        public bool isInWallFront;
        public bool isInWallRight;
        //spawning and hints
        public bool isSpawning;
        public bool isSimulatingMove;
    }

    // MANAGERS //
    [SerializeField]
    private PlayerHealthManager playerHealthMan;
    public PlayerHealthManager HealthManager
    {
        get { return playerHealthMan; }
        private set { playerHealthMan = value; }
    }
    [SerializeField]
    private PlayerAnimatorManager playerAnimatorMan;
    public PlayerAnimatorManager AnimatorManager
    {
        get { return playerAnimatorMan; }
        private set { playerAnimatorMan = value; }
    }
    [SerializeField]
    private PlayerVisualsManager playerVisualsMan;
    public PlayerVisualsManager VisualsManager
    {
        get { return playerVisualsMan; }
        private set { playerVisualsMan = value; }
    }
    [SerializeField]
    private PlayerSoundsManager playerSoundsMan;
    public PlayerSoundsManager SoundsManager
    {
        get { return playerSoundsMan; }
        private set { playerSoundsMan = value; }
    }

    // MOVEMENT PARAMETERS //
    [Header("MOVEMENT PARAMETERS:")]
    public float walkRunSpeed = 6f;
    public float sprintSpeed = 12f;
    public float wallSpeed = 4f;
    [Range(0f, 1f)]
    public float walkMinLimit = 0.1f;
    [Range(0f, 1f)]
    public float walkMaxLimit = 0.35f;
    [Range(0f, 1f)]
    public float runMinLimit = 0.9f;
    [Range(0f, 1f)]
    public float sprintAccelerationTime = 0.25f;

    // JUMP PARAMETERS //
    [Header("JUMP PARAMETERS:")]
    public float jumpSpeed = 23f;
    public float gravitySpeed = 40f;
    public float gravityAcceleration = 40f;
    [Range(0f, 30f)]
    public float bigJumpHeight = 10f;
    [Range(0f, 2f)]
    public float resetFallingHighTime = 0.5f;
    [Range(0f, 0.25f)]
    public float ghostJumpTime = 0.1f;
    [Range(0f, 0.25f)]
    public float minimumTimeForNewJump = 0.1f;

    // MOMENTUM PARAMETERS //
    [Header("WALK MOMENTUM PARAMETERS:")]
    [Range(0f, 1f)]
    public float walkMomentum = 0.15f;
    [Range(0f, 40f)]
    public float lastWalkingForwardLerpSpeed = 20f;
    [Header("SPRINT MOMENTUM PARAMETERS:")]
    [Range(0f, 1f)]
    public float sprintMomentum = 0.3f;
    [Range(0f, 40f)]
    public float lastRunningForwardLerpSpeed = 20f;
    [Header("AIR MOMENTUM PARAMETERS:")]
    [Range(0f, 1f)]
    public float airSpeed = 1f;
    [Range(0f, 1f)]
    public float airMomentum = 0.4f;
    [Range(0f, 20f)]
    public float lastGroundedForwardLerpSpeed = 4f;


    #region COMPONENTS & INPUTS & STATES & TRANSFORM & TIME & SPEED PARAMETERS

    //COMPONENTS//
    //reference for capsule collider                    
    private CapsuleCollider col;            
    //reference for player rigidbody
    private Rigidbody body;                     
    //reference for player's animator
    private Animator anim;                                 

    // COMPONENT INPUTS //
    //user input in the 'X' axis: "left/right"
    private float horizontal;           
    //user input in the 'Z' axis: "up/down"
    private float vertical;             
    //movement vector for the player
    private Vector3 movement;
    //relative movement vector for the player
    private Vector3 relativeMovementProjected;
    //this temporally blocks the player's horizonatal and vertical inputs
    private bool blockPlayerInputs;

    // INPUTS //
    //booleans that tell us if the inputs have changed
    private bool inputHasChanged;
    //vector 2 with the inputs of the player: [1, 1]
    private Vector2 inputs;
    //vector 2 with the previous inputs
    private Vector2 previousInputs;
    //reference for the inputs
    private Vector2 referenceInputs;
    //this angle makes the player's normal follows the surface normal, even when it climbs a wall
    private float normalAngle;
    //this boolean prepares the reorientation of the player on the wall
    private bool diagonalCorrection;
    //these 'previous normals' allow us to lock the correct orientation and position:
    private Vector3 previousSurfaceNormal;
    //new input angle to reorient the previous inputs
    private float newInputAngle;
    //this angle handle the inputs changes when the player horizontally moves through the outer_edge
    private float normalAngleDifference;
    //this angle relaunches the inputs control, if the player had not managed right at the perfect angle
    private float previousNormalAngleDifference;
    //boolean for reorienting the player on the wall after contact
    private bool reorientingPlayerOnWall;

    // MOVEMENT //
    //movement parameters on different contexts, to inject to the animator controller as 0 < x < 1
    private PlayerMovementParameters movParameters;
    //current player's speed, depending if he is walking or running

    private float speed;                
    //damped magnitude, to store the speed before starting to sprint
    private float dampedInputMagnitude;
    //boolean to check if the sprint is starting or not
    private bool sprintCoroutineActivated;
    //boolean to check if the sprint coroutine is going on or not    
    private bool sprintCoroutineIsGoingOn;
    //boolean that disables the sprinting state
    private bool forceNoSprinting;

    // JUMP //
    float jumpElapsedTime = 0.0f; 
    //vertical speed                
    private float verticalSpeed;                  
    //quantity of time that our ghost jump is going to be activated, after we leave the floor
    private float ghostTimeCounter;               
    //the time in seconds that we need to reset the falling high state
    private float resetFallingHighCounter;        

    //boolean that activates the jump when the player presses X
    private bool jump;
    //boolean to check if we are pressing the jump button
    private bool jumpHold;                        
    //boolean that disables the jump state
    private bool forceNoJumping;
    //boolean that disables the jump input
    private bool cancelJumpInput;
    //boolean that starts the jump
    private bool startJumping;                    
    //boolean that checks if we were grounded or not for the ghost jumping
    private bool wasGroundedForGhostJump;         
    //boolean to double check if we can do a ghost jumping
    private bool canGhostJump;                    

    // TRANSFORM //                
    [HideInInspector]
    public Vector3 myForward;                           
    //last running forward for momentum calculation
    private Vector3 lastRunningForward;           
    //float momentum factor for sprinting
    private float sprintDeltaFactor;
    //the orientation used for the reorienting the player on the wall
    private Vector3 lastGroundedForward;          
    [HideInInspector]
    public Vector3 actualRightInWall;
    [HideInInspector]
    public Vector3 actualUpInWall;
    [HideInInspector]
    public Vector3 referenceRightInWall;
    [HideInInspector]
    public Vector3 referenceUpInWall;
    [HideInInspector]
    public Vector3 rightInWallFin;
    [HideInInspector]
    public Vector3 upInWallFin;

    // HIGH FALL & DEATH //
    public bool fallDeathOnAir;
    private float fallDistance = 0.0f;              // distance when the player is falling at the moment
    private float lastFallDistance = 0.0f;          // distance when was falling and touch the floor
    private Vector3 lastFallPosition;               // last position of the falling for checking the fall height distance
    private bool ignoreFallDistance;                // disables the counter of the fall distance
    [Header("FALL DEATH PARAMETERS:")]
    public float deathFallDistance = 50f;           // max distance for considering a fall like a death fall
    // for limiting the speed in death falls
    private Vector3 rigidbodyVelocity;
    private float maxRigidbodyVelocity = 80f;
    private float recentJump = 0.0f;

    // STATES //
    private PlayerStates states;
    [HideInInspector]
    public bool hasJustDied;
    public bool hasJustDiedForItemControl;

    // COLLISIONS //
    //the radius of the collisions spheres raycasts
    [Header("COLLISIONS PROPERTIES:")]
    public float sphereCastRadius = 0.2f;
    [Tooltip("Player is grounded up to this distance.")]
    //the distance to check if we are grounded or not
    public float deltaGround = 0.1f;            
    [Tooltip("Player is in front of a wall up to this distance.")]
    //the distance to check if we are in front of a wall or not
    public float deltaFront = 0.1f;             
    //distance between the body and the floor to check if we are grounded or not
    private float distanceToGround;              
    //distance between the body and the front to check if we are in front of a wall or not
    private float distanceToFront;
    //the raycast distance to check if the player is grounded or not
    public float groundCastDistance = 3;          
    //RaycastHit, to obtain info about the hit in front 
    private RaycastHit hitFront;                  
    //RaycastHit, to obtain info about the hit on the ground 
    private RaycastHit hitGround;                 
    //RaycastHit, to obtain info about the hit to know the ground normal
    private RaycastHit hitGroundNormal;           
    //space in world space where Raycast function will shoot from
    private Vector3 center;  
    //boolean that checks if the ground is not disorientable (i.e., because of platforms)              
    private bool groundIsNotOrientable;
    //boolean that checks if the ground is a surface instead of a curve
    private bool surfaceIsACurve;
    //boolean that checks if the ground is a surface instead of a ramp
    private bool surfaceIsARamp;
    //boolean that checks if the surface is not disorientable (i.e., because of platforms)
    private bool surfaceIsNotOrientable;
    //RaycastHit, to obtain info about the hit in upper part of the player
    private RaycastHit hitHead;
    //the normal range to consider if we are climbing a wall or we crash on it 
    [Range(0f, 20f)]
    public float normalCastDistance = 8f;
    //wall check offset
    [Range(0f, 1f)]
    public float wallCheckVerticalOffset = 0.5f;
    //boolean to actone after death in check a wall or an edge collision
    private bool checkWallAndEdgeOnDeath;
    //boolean that saves a collision with a wall
    private bool deadOnWall;
    //boolean that saves a collision with an edge
    private bool deadOnEdge;
    //boolean that tells us if the player has hit the ground after dead
    private bool hasHitTheGroundAfterDead;
    //quantity of time used to check when we change the input towards the wall
    private int quickInputChangeTimer = 5;
    private Vector3 wallAuxMyForward = Vector3.zero;
    //gravity for applying the inputs
    private EtherbornUtils.Direction gravityForInput;
    private RaycastHit hitFrontLateral1 = new RaycastHit();
    private RaycastHit hitFrontLateral2 = new RaycastHit();
    private RaycastHit hitFrontLateral3 = new RaycastHit();
    private RaycastHit hitFrontLateral4 = new RaycastHit();
    private RaycastHit hitUpperFront = new RaycastHit();
    private RaycastHit hitUpperFrontLateral1 = new RaycastHit();
    private RaycastHit hitUpperFrontLateral2 = new RaycastHit();
    private RaycastHit hitUpperFrontLateral3 = new RaycastHit();
    private RaycastHit hitUpperFrontLateral4 = new RaycastHit();
    //normal angle limit for not rotating on curves
    private const float NORMAL_ANGLE_THRESHOLD = 65f;
    //the effective normal for calculations
    private Vector3 surfaceNormal;                                          
    //the mantaining normal for calculations
    private Vector3 movementNormal;
    //the normal of the player and the lerp destination of the movement normal
    private Vector3 orientationNormal;
    //this variable tracks if the camera input is changing
    private bool cameraInputIsChanging;

    // CAMERA READING //
    //variables to store information about the camera direction and its changes
    private Vector3 cameraForwardDirection;
    private Vector3 previousCameraForwardDirection;
    private Vector3 referenceCameraForwardDirection;
    private float referenceAxesAngleDifference;
    private bool cameraDirectionHasChanged;

    // LATERAL AXES //
    private Vector3 lastTransformRightOnStop;
    private bool weHaveReversedTheRightWallVector;
    
    [Header("DEBUG:")]
    //Determines if the movement lines will be shown (on editor)
    public bool showMovementLines;                   
    //Determines if the rays for axes calculations are going to be shown (on editor)
    public bool showMovementReferenceAxesRaycasts; 
    //Determines if the ground raycast will be shown (on editor)
    public bool showGroundedRaycast;
    //Determines if the normal raycast will be shown (on editor)
    public bool showNormalRaycast;
    //Determines if the wall collisions raycasts will be shown (on editor)
    public bool showWallCollisionRaycast;
    //Determines if the raycasts for wall and edge after death will be shown (on editor)
    public bool showDeadWallAndEdgeCollisionRaycasts;
    //Determines if the head raycast will be shown (on editor)
    public bool showHeadRaycast;

	#endregion
  
    private bool safeRespawn;               
    //layers to manage the raycast of the floor and the well function of the inputs respect the camera
    private int layerMaskWalkable;          
    //layers to manage collisons in the case of being *player* 
    private int layerMaskPlayer;            
    
    //raycast points of axes calculation on screen space
    private Vector2 viewPlayerPoint;
    //raycast point of the viewRightPoint axe (X)
    private Vector2 viewRightPoint;
    //raycast point of the viewUpPoint (Y)
    private Vector2 viewUpPoint;
    //raycast results for axes calculation on world space
    private Vector3 rightPoint;
    //raycast result for up points
    private Vector3 upPoint;
    //distance between the points and the player
    private float rightRayDistance;
    //the distance of the vertical axis
    private float upRayDistance;
    private bool upRayDistanceIsNegative = false;
    private bool upRayDirectionIsNegative = false;
    private bool upRayDirectionIsInverted = false;
    private bool cameraIsReturningToOrbitZeroAfterDeath = false;

    //to stop the coroutine of lerping with the sprint
    private Coroutine sprintCoroutine;

    //Lerp speed for the normals
    private const float NORMAL_LERP_SPEED = 13f;            
    //Index to lerp movement speed
    private const float MOVEMENT_LERP_SPEED = 13f;        
    //Lerp speed for the lateral direction
    private const float LATERAL_DIRECTION_LERP_SPEED = 2f; 

    //Boolean for checking if the player is active
    private bool activePlayer = false;
    //delta time capped to the max delta time
    private float cappedDeltaTime;
    //max delta time
    private const float MAX_DELTA_TIME = 0.04f;
    //time counter to know if we can do a new jump or we need to wait a second
    private float t_secondCounter;
    //the coroutine to activate the player
    private Coroutine playerActivatorCoroutine;

    #region SETTERS AND GETTERS

    public PlayerStates States { get { return states; } }
    public PlayerMovementParameters MovParameters { get { return movParameters; } }

    #endregion
    
    /*
     * SETUP & DISPOSE AND DEBUG RAYS
     */

    //DEBUG DRAWING METHOD: Draw rays and mark pointns to visualize what is managing the players inputs
    void OnDrawGizmos()
    {
        //Calculare and debug the grounded raycast
        if (showGroundedRaycast)
        {
            Debug.DrawLine(body.position, hitGround.point, Color.white);
            Gizmos.color = new Color(1, 1, 1, 0.25F);
            Gizmos.DrawSphere(hitGround.point, sphereCastRadius);

            Gizmos.color = new Color(0, 0, 1, 0.25F);
            // The blue sphere marks the far end of the ground check, half the height plus
            // deltaGround along the orientation normal.
            Gizmos.DrawSphere(center - orientationNormal * (distanceToGround + deltaGround), sphereCastRadius);
        }

        //Calculate and debug the player's right and up vectors
        if (showMovementReferenceAxesRaycasts)
        {
            Vector3 point = man.cameraManager.cameraComponent.ViewportToWorldPoint(new Vector3(viewPlayerPoint.x, viewPlayerPoint.y, man.cameraManager.cameraComponent.nearClipPlane + 1));
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(point, 0.01f);

            point = man.cameraManager.cameraComponent.ViewportToWorldPoint(new Vector3(viewRightPoint.x, viewRightPoint.y, man.cameraManager.cameraComponent.nearClipPlane + 1));
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(point, 0.01f);

            point = man.cameraManager.cameraComponent.ViewportToWorldPoint(new Vector3(viewUpPoint.x, viewUpPoint.y, man.cameraManager.cameraComponent.nearClipPlane + 1));
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(point, 0.01f);
           
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(rightPoint, 0.1f);
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(upPoint, 0.1f);
        }
    }

    //This is used for check collisions
    void OnCollisionEnter(Collision colli)
    {
        //Check if the collision is a Death hitbox
        if (colli.gameObject.layer == 13 || colli.collider.CompareTag("Death"))
        {
            // if we are falling when colliding with a death collider
            if (states.isFalling || states.isFallingToDeath)
            {
                // play sound manager
                playerSoundsMan.PlayDead();
                //if we died
                DeathRespawn();
            }
            else
            {
                //Kill the player
                SetIsDead();
            }
            //Do rumble
            man.rumbleManager.DoThisRumble(RumbleManager.RumbleTypes.PlayerDeath, false);
        }
        else
        {
            // check if the player has a collision with something (Yes, it is)
            ContactPoint contact = colli.contacts[0];
            bool tmpBool;
            // A contact counts as "below" when it lies on the gravity side of the stored center.
            // With gravity Y_Negative, a contact at y 0.4 against a center y of 1.0 is below, so
            // walls and ceilings do not count as floor.
            switch (gravityForInput)
            {
                case EtherbornUtils.Direction.X_Positive:
                    tmpBool = contact.point.x > center.x;
                    break;
                case EtherbornUtils.Direction.Y_Positive:
                    tmpBool = contact.point.y > center.y;
                    break;
                case EtherbornUtils.Direction.Z_Positive:
                    tmpBool = contact.point.z > center.z;
                    break;
                case EtherbornUtils.Direction.X_Negative:
                    tmpBool = contact.point.x < center.x;
                    break;
                case EtherbornUtils.Direction.Y_Negative:
                    tmpBool = contact.point.y < center.y;
                    break;
                case EtherbornUtils.Direction.Z_Negative:
                    tmpBool = contact.point.z < center.z;
                    break;
                // Any direction outside the six listed cases is treated as normal downward
                // gravity.
                default:
                    tmpBool = contact.point.y < center.y;
                    break;
            }

            // After death this only records that a solid surface was reached on the gravity side.
            // Trigger colliders never count.
            if (states.isDead && !contact.otherCollider.isTrigger && tmpBool)
            {
                hasHitTheGroundAfterDead = true;
            }
            // Floor sound state only changes while alive and only for solid contacts on the
            // gravity side.
            if (!states.isDead && !contact.otherCollider.isTrigger && tmpBool)
            {
                // check if the floor has an sound component and set as the actual floor
                if (contact.otherCollider.GetComponent<FloorSound>())
                {
                    playerSoundsMan.SetCurrentFloor(contact.otherCollider.GetComponent<FloorSound>().typeOfFloor);
                }
                // set the new floor state of the sounds of the player
                playerSoundsMan.SetPlayerHasMadeContactOnFloor(true);
            }
        }
    }

    //main set up
    void Awake()
    {
        //Heavy setting, used to avoid problems with physics collisions
        //https://docs.unity3d.com/ScriptReference/Physics-autoSyncTransforms.html
        Physics.autoSyncTransforms = true;

        //Search for some components if we haven't do it on the inspector yet
        if (HealthManager == null)
        {
            HealthManager = GetComponent<PlayerHealthManager>();
        }
        if (VisualsManager == null)
        {
            VisualsManager = GetComponent<PlayerVisualsManager>();
        }
        if (SoundsManager == null)
        {
            SoundsManager = GetComponent<PlayerSoundsManager>();
        }
        if (AnimatorManager == null)
        {
            AnimatorManager = GetComponent<PlayerAnimatorManager>();
        }
        //Search components
        anim = GetComponent<Animator>();
        body = GetComponent<Rigidbody>();
        col = GetComponent<CapsuleCollider>();
        //obtain the center with the collider
        center = col.bounds.center;
    }

    //Main initializations of the player and parameters
    void Start() {
        //Freeze the rotation of the body
        body.freezeRotation = true;

        // Half the capsule height is the distance from center to feet, and the radius is the
        // distance from center to front, as used in the ground and wall checks.
        distanceToGround = col.height / 2;
        distanceToFront = col.radius;

        // vectors starts as the up vector
        movementNormal = transform.up;
        orientationNormal = movementNormal;
        surfaceNormal = movementNormal;

        // Below is used to determine the closest vector to our surface for gravity determination
        gravityForInput = EtherbornUtils.CheckClosestGravity(-movementNormal);

        lastTransformRightOnStop = transform.right;

        // set initial position as last fall position (used to check the distance of fall)
        lastFallPosition = body.position;

        // speed starts as the walk run speed
        speed = walkRunSpeed;
        // rigidbody gravity of the player
        gravitySpeed = gravityAcceleration;

        // walk run sprint bools as false
        states.isWalking = false;
        states.isRunning = false;
        states.isSprinting = false;
        states.isJumping = false;
        states.isInWater = false;

        //Layer mask for all layers except 9, 10 and 13
        layerMaskWalkable = 1 << 9;
        layerMaskWalkable |= 1 << 10;
        layerMaskWalkable |= 1 << 13;
        // The three shifted bits are combined first and inverted last, so the walkable mask keeps
        // every layer except 9, 10 and 13. Inverting before all three are set would leave the
        // later layers included.
        layerMaskWalkable = ~layerMaskWalkable;

        //Layer mask for all layers except 9
        layerMaskPlayer = 1 << 9;
        // The player mask keeps every layer except 9, so wall raycasts from inside the player do
        // not hit the player's own layer.
        layerMaskPlayer = ~layerMaskPlayer;

        // The high-fall reset counter starts full.
        resetFallingHighCounter = resetFallingHighTime;
    }

    //Set inputs to the player from the input manager
    public void SetInput(float h, float v){
		horizontal = h;
		vertical = v;
    }

    //Block the players inputs for a short lapse
    public void BlockPlayerInputs(bool b)
    {
        blockPlayerInputs = b;
    }

    //Set camera touching inputs to see if the player is touching the trigger (and for rotate the camera pseudo-leading)
    public void SetCameraInput(float ch , float cv)
    {
        // Any camera axis value other than exactly zero counts as the camera moving.
        cameraInputIsChanging = (!ch.Equals(0.0f) || !cv.Equals(0.0f));
    }

    //Getter of the character inputs
    public Vector2 GetInputsVector()
    {
        return inputs;
    }

    //Getter of the character last inputs
    public Vector2 GetPreviousInputsVector()
    {
        return previousInputs;
    }
    
    //Getter of the inputs reference
    public Vector2 GetReferenceInputsVector()
    {
        return referenceInputs;
    }

    //Sprint state from the player's controller
    public void Sprint(bool sprinting)
    {
        if (states.isGrounded)
        {
            // the player is at least running
            if (states.isRunning && !states.isWalking && !states.isNearAWall && !states.isInACorner && !forceNoSprinting && sprinting)
            {
                states.isSprinting = sprinting;
            }
            else
            {
                states.isSprinting = false;
            }
        }
    }

    //Set when the player want to jump
    public void Jump()
    {
        //if the player is not cutscene, dead, die by fall or has just died
        if (!states.isInCutscene && !states.isDead && !states.isDeadByFall && !hasJustDied)
        {
            //if it is grounded, is not jumping and is not falling. Or it can do a ghost jumping
            if ((states.isGrounded && !states.isJumping && !states.isFalling && !states.isFallingHigh) || ((canGhostJump && states.isFalling)))
            {
                // if we haven't cancel the jumping and not force no jumping 
                if (!cancelJumpInput && !forceNoJumping)
                {
                    jump = true;
                }
                else
                {
                    jump = false;
                }
            }
            else
            {
                jump = false;
            }
        }
        else
        {
            jump = false;
        }
    }
   
    //Set if the player is pressing jump or not
    public void JumpHold(bool pressed)
    {
        //if the player press the jump key and he is not in cutscene, dead, died by fall state and his state is not fall high
        if (pressed && !states.isInCutscene && !states.isDead && !states.isDeadByFall && !states.isFallingHigh)
        {
            //if he is not  falling or if he is falling and than can do a ghost jumping
            if (!states.isFalling || canGhostJump)
            {
                //if he can force jumping
                if (!forceNoJumping)
                {
                    //jump holding
                    jumpHold = true;
                }
                else
                {
                    //no jump holding
                    jumpHold = false;
                }
            }
            else
            {
                jumpHold = false;
            }
        }
        else
        {
            jumpHold = false;
        }
    }

    //Jump method
    private void DoJump()
    {
        // play jump sound
        playerSoundsMan.PlayJump();
        playerVisualsMan.EmitJumpParticles(3);
        //state that we are jumping
        states.isJumping = true;
        //not starting jumping anymore
        startJumping = false;

        //if we are in ghost jump
        if (canGhostJump)
        {
            //not anymore
            canGhostJump = false;
        }
        // to avoid ice dash when entering a platform wall, stop any movement before deprecate speed
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;

        //we apply the correct jump values depending on the type of jump we are using
        ApplyJumpSettings(23.12f, 40);
    }

    //this method choose who we want to apply the correct jump values depending on the type of jump we are doing
    private void ApplyJumpSettings(float j, float g)
    {
        // Vertical speed starts at the jump speed and gravity speed restarts at the acceleration
        // value. Both are reset on every jump.
        jumpSpeed = j;
        verticalSpeed = jumpSpeed;
        gravityAcceleration = g;
        gravitySpeed = gravityAcceleration;       
    }

    //Set player's normal for point normal vertical player position
    public void SetNormal(Vector3 n){
        movementNormal = n;
    }

    //Get player normal for make it
    public Vector3 GetNormal(){
		return movementNormal;
    }

    //Returns if the player is moving or not (not for character rotations)
    public bool IsMoving(){
        // Subtracting zero has no effect. The check is whether movement length exceeds about
        // 0.032.
        return (movement - Vector3.zero).sqrMagnitude > 0.001;
    }

    //Cancel player's jump input
    public void CancelJumpInput()
    {
        cancelJumpInput = true;
    }

    //Takes the gravity for applying the movement inputs
    public EtherbornUtils.Direction GetGravity(bool takeImmediatePosition = false)
    {
        if (takeImmediatePosition)
        {
            // With takeImmediatePosition, gravity is taken from the current transform instead of
            // the cached value.
            return EtherbornUtils.CheckClosestGravity(-transform.up);
        }
        else { return gravityForInput; }
    }

    //Called from the water manager
    public void SetIsInWater(bool w)
    {
        states.isInWater = w;
    }

    //Called from the level changer in the mushroom puzzle to set a good in danger state
    public void SetIsInDanger(bool d)
    {
        states.isInDanger = d;
    }

    //Called from the enemy script when an enemy disable us
    public void SetIsDisabledByEnemy(bool d)
    {
        states.isDisabledByEnemy = d;
    }

    //Called from the dialogue event caller while dialoguing
    public void SetSprintValue(float s)
    {
        movParameters.runSprintParameter = s;
    }

    //Set that is in a cutscene and the animator that the player starts in cutscene
    public void SetIsInCutscene(bool c, bool setStartInCutscene = false)
    {
        //set in cutscene the player
        states.isInCutscene = c;
        if (setStartInCutscene)
        {
            // This may run before Awake, so the animator manager is looked up if it is still
            // missing.
            if (playerAnimatorMan == null) { playerAnimatorMan = GetComponent<PlayerAnimatorManager>(); }
            //and set the start in cutscene to the animator
            playerAnimatorMan.StartInCutscene = c;
        }
    }

    //Getter of the cutscene state
    public bool GetIsInCutscene()
    {
        return states.isInCutscene;
    }

    //Called from the animator for set the parameters of anmiation (X)
    public void SetWalkRunValue(float w)
    {
        movParameters.walkRunParameter = w;
    }

    //Called from the mushroom puzzle when the player has to die
    public void SetIsDead()
    {
        hasJustDiedForItemControl = true;
        
        //set that the player has just die
        states.isDead = true;
        // if the hit has no normal --> cover the edge case of a death collider on a the edge of a wall inbetween
        if (states.isFallingToDeath && states.isNearAGround)
        {
            states.isDeadByFall = true;
        }
        // disable light on dead
        playerVisualsMan.EnableLightProjector(false);

        // play the sound associated with the death
        playerSoundsMan.PlayDead();

        //We do death rumble.
        if (states.isDeadByFall == true)
        {
            man.rumbleManager.DoThisRumble(RumbleManager.RumbleTypes.PlayerDeathByFall, false);
        } else
        {
            man.rumbleManager.DoThisRumble(RumbleManager.RumbleTypes.PlayerDeath, false);
        }
    }

    #region PORTALS

    //Called from the level changer when there is a portal
    public void SetEnteringPortalAndDisablePlayer()
    {
        // The body is made kinematic and movement zeroed before the component is disabled, so the
        // player stays in place during the portal animation.
        SetIsKinematic(true);

        SetIsEnteringPortal(true);
        SetIsLeavingPortal(false);

        playerAnimatorMan.SetIsEnteringPortalTrigger();

        playerAnimatorMan.ResetAnimatorMovementParameters();

        MovementZero();

        this.enabled = false;
    }

    //Called from the level changer when there is a portal
    public void SetLeavingPortalAndEnablePlayer()
    {
        SetIsKinematic(false);

        SetIsEnteringPortal(false);
        SetIsLeavingPortal(true);

        playerAnimatorMan.SetIsLevingPortalTrigger();
        // Re-enabling comes last, after the body is dynamic again and the leaving trigger is set.
        this.enabled = true;
    }

    //Called by two methods from tha level changer
    public void SetIsEnteringPortal(bool p)
    {
        states.isEnteringPortal = p;
    }

    //Called by three methods from tha level changer
    public void SetIsLeavingPortal(bool p)
    {
        states.isLeavingPortal = p;
    }

    #endregion

    #region FALLINGS
    //Getter from the level manager to check if the player has made a fall high or not
    public float GetLastFallDistance()
    {
        return lastFallDistance;
    }
    //Called from the level manager to disable the check of the fall in levels with no floor
    public void SetIgnoreFallDistance(bool f)
    {
        ignoreFallDistance = f;
    }

    //Called from here for make death while falling
    public void DeathRespawn()
    {
            // The death and fall flags are all cleared before the spawn call, so the spawn logic
            // sees a living player.
            hasJustDied = true;
        hasJustDiedForItemControl = true;
        hasHitTheGroundAfterDead = false;

        states.isFallingToDeath = false;
        states.isDead = false;
        states.isDeadByFall = false;
        fallDistance = 0;
        checkWallAndEdgeOnDeath = false;
        deadOnWall = false;
        deadOnEdge = false;

        states.shouldDieOnSpot = false;

        //Fade
        man.levelsManager.FadeToClearRespawn(true);

        // spawn the position in the last position in which the player was grounded
        man.spawnManager.SpawnComplete(man.gameDataManager.GetLastSafeSpawner(false));

        //Reset player health
        playerHealthMan.SetRespawnHealthProperties();

        //Reset animator layers and reset his state
        playerAnimatorMan.ResetMaskLayersWeight();
        playerAnimatorMan.UpdatePlayerAnimator();
        playerAnimatorMan.UpdateAnimatorStateImmediately();

        // enable the light
        playerVisualsMan.EnableLightProjector(true);

        // play the respawn sound
        playerSoundsMan.PlayRespawn();

        
        //Do a special camera behaviour on death if you are not in a cutscene
        if (!states.isInCutscene)
        {
            if (man.cameraManager.cam.activeSelf && man.cameraManager.cameraMovementComponent != null) {
                man.cameraManager.cameraMovementComponent.InstantVolumeReset();
            }
        }
        else
        {
            man.levelsManager.FadeToClearRespawn(false); 
        }
        
    }
    #endregion

    #region OTHERS
    
    //To stop the movement of the player
    public void MovementZero()
    {
        // FreezeDirection resets every stored forward to the current transform, so momentum cannot
        // carry an old direction past the stop.
        FreezeDirection();
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
        // Gravity speed restarts at its base acceleration, so built-up fall speed is lost.
        gravitySpeed = gravityAcceleration;
        verticalSpeed = 0;
    }

    private void FreezeDirection()
    {
        inputs = Vector2.zero;
        previousInputs = Vector2.zero;
        movement = Vector3.zero;
        myForward = transform.forward;
        lastTransformRightOnStop = transform.right;
        lastGroundedForward = transform.forward;
        lastRunningForward = transform.forward;
    }

    //PlayerController force places no walkable methods
    public void ForceNoSprintingNoJumping(bool b)
    {
        forceNoSprinting = b;
        forceNoJumping = b;
    }

    //Set is kinematic the player for the body
    public void SetIsKinematic(bool k)
    {
        body.isKinematic = k;
    }

    //Set body position
    public void SetBodyPosition(Vector3 pos)
    {
        // Callers may reach this before Awake has cached the body, so it looks the body up if the
        // cache is empty.
        if (body == null) { body = GetComponent<Rigidbody>(); }
        if (body != null) {
            this.body.position = pos;
        }
    }

    //Set body rotation
    public void SetBodyRotation(Quaternion rot)
    {
        if (body == null) { body = GetComponent<Rigidbody>(); }
        if (body != null)
        {
            this.body.rotation = rot;
        }
    }

    //Specially created for put the player on the correct position after the loading level mode
    public void ResetPlayerAndProperties(Vector3 position, Quaternion rotation, Vector3 normal)
    {
        // isSpawning is set here and never cleared in this method.
        states.isSpawning = true;

        ResetHighFallDistance();

        // The transform is set directly, not through the body. Awake turns on autoSyncTransforms,
        // so physics queries see the new position.
        transform.position = position;
        transform.rotation = rotation;
        SetNormal(normal);

        MovementZero();
    }

    public void ResetHighFallDistance()
    {
        fallDistance = 0;
        states.isFallingHigh = false;
        states.isFallingToDeath = false;
    }

    public void SetCameraIsReturningToOrbitZeroAfterDeath(bool b)
    {
        cameraIsReturningToOrbitZeroAfterDeath = b;
    }
    #endregion
    
    /*
     * FIXED UPDATE - PHYSICS
     */

    //Physics step: moves the body on its surface by the inputs relative to the camera, with the momentum of walking,
    //sprinting and the air; stops in front of walls; turns the body's normal and gravity with the ground it stands on (curves);
    //jumps, also just after walking off an edge; falls by its own gravity until the ground below holds it, and measures the
    //fall: a high fall, and a death fall that kills on landing (or in the air with fallDeathOnAir)
    void FixedUpdate()
    {
        cappedDeltaTime = Mathf.Min(Time.deltaTime, MAX_DELTA_TIME);
        bool canMove = activePlayer && !states.isInCutscene && !states.isDead && !blockPlayerInputs;
        previousInputs = inputs;
        inputs = canMove ? Vector2.ClampMagnitude(new Vector2(horizontal, vertical), 1f) : Vector2.zero;
        inputHasChanged = inputs != previousInputs;
        center = col.bounds.center;

        // Standing on ground whose normal is within NORMAL_ANGLE_THRESHOLD of the player's, the player's normal turns toward
        // it (a curve); gravity is the axis closest to the normal's opposite.
        states.isNearAGround = Physics.Raycast(center, -movementNormal, out hitGroundNormal, normalCastDistance, layerMaskWalkable);
        if (states.isGrounded && states.isNearAGround && Vector3.Angle(hitGroundNormal.normal, movementNormal) < NORMAL_ANGLE_THRESHOLD)
        {
            orientationNormal = hitGroundNormal.normal;
            movementNormal = Vector3.Lerp(movementNormal, orientationNormal, NORMAL_LERP_SPEED * cappedDeltaTime).normalized;
        }
        gravityForInput = EtherbornUtils.CheckClosestGravity(-movementNormal);

        Transform view = man.cameraManager.cam != null ? man.cameraManager.cam.transform : transform;
        movement = Vector3.ProjectOnPlane(view.right, movementNormal).normalized * inputs.x + Vector3.ProjectOnPlane(view.forward, movementNormal).normalized * inputs.y;
        movParameters.inputParameter = inputs.magnitude;
        states.isWalking = IsMoving() && inputs.magnitude <= walkMaxLimit;
        states.isRunning = IsMoving() && !states.isWalking;

        // Sprinting takes the sprint parameter to 1 over sprintAccelerationTime, and back to 0 when it ends.
        if (!states.isInCutscene && (states.isSprinting ? !sprintCoroutineActivated && movParameters.runSprintParameter < 1f
            : movParameters.runSprintParameter > 0f && (sprintCoroutineActivated || !sprintCoroutineIsGoingOn)))
        {
            if (sprintCoroutine != null)
            {
                StopCoroutine(sprintCoroutine);
            }
            sprintCoroutineActivated = states.isSprinting;
            sprintCoroutine = StartCoroutine(LerpRunSprintParameterToValue(states.isSprinting ? 1f : 0f, sprintAccelerationTime));
        }
        // Speed blends walkRunSpeed toward sprintSpeed by the sprint parameter, as SimulateMoving does.
        speed = walkRunSpeed + (sprintSpeed - walkRunSpeed) * movParameters.runSprintParameter;

        // Momentum: the moved direction turns toward the input's at the walking / running forward lerp speed, or in the air
        // at the grounded one (with airSpeed); without input the body goes on until the walk / sprint / air momentum
        // (seconds) has passed.
        float sprintBlend = movParameters.runSprintParameter;
        float turnSpeed = states.isGrounded ? Mathf.Lerp(lastWalkingForwardLerpSpeed, lastRunningForwardLerpSpeed, sprintBlend) : lastGroundedForwardLerpSpeed;
        float momentum = states.isGrounded ? Mathf.Lerp(walkMomentum, sprintMomentum, sprintBlend) : airMomentum;
        Vector3 direction = IsMoving() ? Vector3.Lerp(lastRunningForward, movement.normalized, turnSpeed * cappedDeltaTime) : lastRunningForward;
        lastRunningForward = Vector3.ProjectOnPlane(direction, movementNormal);
        dampedInputMagnitude = IsMoving() ? movement.magnitude * (states.isGrounded ? 1f : airSpeed) : Mathf.MoveTowards(dampedInputMagnitude, 0f, cappedDeltaTime / momentum);
        relativeMovementProjected = lastRunningForward * dampedInputMagnitude;

        if (dampedInputMagnitude > 0f)
        {
            myForward = lastRunningForward;
            float wallAngle = 0f;
            CheckWallCollision(center, myForward, ref hitFront, ref states.isInWallFront, ref wallAngle, false);
            if (states.isInWallFront)
            {
                relativeMovementProjected = Vector3.zero;
                dampedInputMagnitude = 0f;
            }
        }
        states.isNearAWall = states.isInWallFront;
        Vector3 facing = Vector3.ProjectOnPlane(myForward, movementNormal);
        if (facing.sqrMagnitude > 0.001f)
        {
            myForward = facing.normalized;
            body.MoveRotation(Quaternion.Lerp(body.rotation, Quaternion.LookRotation(myForward, movementNormal), NORMAL_LERP_SPEED * cappedDeltaTime));
        }

        // A new jump waits minimumTimeForNewJump after landing; a ghost jump needs no ground.
        if (jump && canMove && ((states.isGrounded && t_secondCounter >= minimumTimeForNewJump) || canGhostJump))
        {
            DoJump();
        }
        jump = false;
        // A cancelled jump input (a pause closing) ends the hold, as letting go does, and lets the next jump in.
        jumpHold &= !cancelJumpInput;
        cancelJumpInput = false;
        // Letting go of the jump button ends the rise.
        if (states.isJumping && !jumpHold && verticalSpeed > 0f)
        {
            verticalSpeed = 0f;
        }
        verticalSpeed = Mathf.Max(verticalSpeed - gravitySpeed * cappedDeltaTime, -maxRigidbodyVelocity);

        Vector3 step = (relativeMovementProjected * speed + movementNormal * verticalSpeed) * cappedDeltaTime;
        Vector3 position = body.position + step;
        center += step;
        states.isGrounded = verticalSpeed <= 0f && Physics.Raycast(center, -movementNormal, out hitGround, distanceToGround + deltaGround, layerMaskWalkable);
        if (states.isGrounded)
        {
            position += movementNormal * (distanceToGround - hitGround.distance);
            center += movementNormal * (distanceToGround - hitGround.distance);
            verticalSpeed = 0f;
            states.isJumping = false;
        }
        bool wasFalling = states.isFalling;
        states.isFalling = !states.isGrounded && verticalSpeed < 0f;

        // Walking off an edge leaves ghostJumpTime to jump.
        if (wasGroundedForGhostJump && !states.isGrounded && !states.isJumping)
        {
            canGhostJump = true;
            ghostTimeCounter = ghostJumpTime;
        }
        else if (canGhostJump)
        {
            ghostTimeCounter -= cappedDeltaTime;
            canGhostJump = !states.isGrounded && ghostTimeCounter > 0f;
        }
        t_secondCounter = states.isGrounded ? t_secondCounter + cappedDeltaTime : 0f;

        // The fall is measured from where it began: past bigJumpHeight it is a high fall (its sound plays, and it holds
        // resetFallingHighTime after landing), past deathFallDistance a death fall.
        if (states.isFalling && !ignoreFallDistance)
        {
            fallDistance = Vector3.Dot(lastFallPosition - position, movementNormal);
            states.isFallingHigh |= fallDistance > bigJumpHeight;
            states.isFallingToDeath = fallDistance > deathFallDistance;
            if (states.isFallingHigh)
            {
                playerSoundsMan.PlayFallToVoid(fallDistance);
            }
            if (states.isFallingToDeath && fallDeathOnAir && !states.isDead)
            {
                SetIsDead();
            }
        }
        else
        {
            lastFallPosition = position;
        }
        wasGroundedForGhostJump = states.isGrounded;
        states.hasJustFallen = states.isGrounded && wasFalling;
        if (states.hasJustFallen)
        {
            lastFallDistance = fallDistance;
            fallDistance = 0f;
            playerSoundsMan.SetShouldPlayLanding(true);
            if (playerSoundsMan.GetFallToVoidIsPlaying())
            {
                playerSoundsMan.PlayFallToVoid(lastFallDistance, true);
            }
            if (states.isFallingToDeath && !states.isDead)
            {
                SetIsDead();
            }
        }
        if (states.isGrounded && states.isFallingHigh && (resetFallingHighCounter -= cappedDeltaTime) <= 0f)
        {
            states.isFallingHigh = false;
            resetFallingHighCounter = resetFallingHighTime;
        }
        body.MovePosition(position);
        playerAnimatorMan.UpdatePlayerAnimator();
    }

    public Vector3 GetCenter()
    {
        return center;
    }

    //the wallCheck method is for obtain the raycast hit info about is the player is near a wall and dispose some agle info about the collision
    private void CheckWallCollision(Vector3 wallCheckPos, Vector3 raycastDirection, ref RaycastHit raycastHitInfo, ref bool isColliding, ref float wallAngle, bool dismissCurves)
    {
        // The ray reaches at most 1 unit, but a hit only counts as a wall within distanceToFront +
        // deltaFront. With radius 0.5 and deltaFront 0.1 that limit is 0.6. Hits between 0.6 and 1
        // still update hitInfo and wallAngle.
        if (Physics.Raycast(wallCheckPos, raycastDirection, out raycastHitInfo, 1f, layerMaskPlayer))
        {
            // dismiss curves for camera collision
            if (!raycastHitInfo.transform.CompareTag("Curve") || dismissCurves)
            {
                // if the hit and the player are close after one frame (so that's a quick collision due to the speed of the player) -- before deltaGround was 0.1f
                if (raycastHitInfo.distance <= (distanceToFront + deltaFront))
                {
                    // set colliding
                    isColliding = true;
                    // pseudo lockup the player to the wall depending on the direction of the ray
                    Vector3 newPosition = Vector3.Lerp(body.position, body.position + raycastDirection * (raycastHitInfo.distance - (distanceToFront + deltaFront)), 5f * cappedDeltaTime);
                    body.MovePosition(newPosition);
                }
                else
                {
                    // not towards the wall
                    isColliding = false;
                }
            }
            else 
            { 
                // check if the normal is not a "normal" value (like up or down) for having allowance in curves
                if ((raycastHitInfo.normal == Vector3.up || raycastHitInfo.normal == Vector3.down || 
                    raycastHitInfo.normal == Vector3.left || raycastHitInfo.normal == Vector3.right ||
                    raycastHitInfo.normal == Vector3.forward || raycastHitInfo.normal == Vector3.back))
                {
                    if (raycastHitInfo.distance <= (distanceToFront + deltaFront))
                    {
                        // set colliding
                        isColliding = true;
                        // pseudo lockup the player to the wall depending on the direction of the ray
                        Vector3 newPosition = Vector3.Lerp(body.position, body.position + raycastDirection * (raycastHitInfo.distance - (distanceToFront + deltaFront)), 5f * cappedDeltaTime);
                        body.MovePosition(newPosition);
                    }
                    else
                    {
                        // not towards the wall
                        isColliding = false;
                    }
                }
                else
                {
                    if (raycastHitInfo.distance <= (distanceToFront + deltaFront))
                    {
                        // set colliding
                        isColliding = true;
                        // pseudo lockup the player to the wall depending on the direction of the ray
                        Vector3 newPosition = Vector3.Lerp(body.position, body.position + raycastDirection * (raycastHitInfo.distance - (distanceToFront + deltaFront)), 5f * cappedDeltaTime);
                        body.MovePosition(newPosition);
                    }
                    else
                    {
                        // not towards the wall
                        isColliding = false;
                    }
                }
            }
            // calculate the angle between the normal of the hit and the forward of the player
            wallAngle = EtherbornUtils.AngleSigned(-raycastHitInfo.normal, myForward, movementNormal);
        }
        else
        {
            isColliding = false;
        }
    }

    //the wallCheck method is for obtain the raycast hit info about is the player is near a wall and dispose some agle info about the collision
    private void CheckWallCollision(Vector3 wallCheckPos, Vector3 raycastDirection, ref RaycastHit raycastHitInfo, ref bool isColliding, ref bool isCollidingWithCurve, ref float wallAngle, bool dismissCurves)
    {
        if (Physics.Raycast(wallCheckPos, raycastDirection, out raycastHitInfo, 1f, layerMaskPlayer))
        {
            // dismiss curves for camera collision
            if (!raycastHitInfo.transform.CompareTag("Curve") || dismissCurves)
            {
                // if the hit and the player are close after one frame (so that's a quick collision due to the speed of the player) -- before deltaGround was 0.1f
                if (raycastHitInfo.distance <= (distanceToFront + deltaFront))
                {
                    // set colliding
                    isColliding = true;
                    // pseudo lockup the player to the wall depending on the direction of the ray
                    Vector3 newPosition = Vector3.Lerp(body.position, body.position + raycastDirection * (raycastHitInfo.distance - (distanceToFront + deltaFront)), 5f * cappedDeltaTime);
                    body.MovePosition(newPosition);
                }
                else
                {
                    // not towards the wall
                    isColliding = false;
                }
                isCollidingWithCurve = false;
            }
            
            else
            {
                // Once dismissCurves is true, a "Curve" hit takes the branch above, so this flag
                // is only true when curves are not dismissed.
                isCollidingWithCurve = true;

                // check if the normal is not a "normal" value (like up or down) for having allowance in curves
                if ((raycastHitInfo.normal == Vector3.up || raycastHitInfo.normal == Vector3.down ||
                    raycastHitInfo.normal == Vector3.left || raycastHitInfo.normal == Vector3.right ||
                    raycastHitInfo.normal == Vector3.forward || raycastHitInfo.normal == Vector3.back))
                {
                    if (raycastHitInfo.distance <= (distanceToFront + deltaFront))
                    {
                        // set colliding
                        isColliding = true;
                        // pseudo lockup the player to the wall depending on the direction of the ray
                        Vector3 newPosition = Vector3.Lerp(body.position, body.position + raycastDirection * (raycastHitInfo.distance - (distanceToFront + deltaFront)), 5f * cappedDeltaTime);
                        body.MovePosition(newPosition);
                    }
                    else
                    {
                        // not towards the wall
                        isColliding = false;
                    }
                }
                else
                {
                    if (raycastHitInfo.distance <= (distanceToFront + deltaFront))
                    {
                        // set colliding
                        isColliding = true;
                        // pseudo lockup the player to the wall depending on the direction of the ray
                        Vector3 newPosition = Vector3.Lerp(body.position, body.position + raycastDirection * (raycastHitInfo.distance - (distanceToFront + deltaFront)), 5f * cappedDeltaTime);
                        body.MovePosition(newPosition);
                    }
                    else
                    {
                        // not towards the wall
                        isColliding = false;
                    }
                }
            }
            // calculate the angle between the normal of the hit and the forward of the player
            wallAngle = EtherbornUtils.AngleSigned(-raycastHitInfo.normal, myForward, movementNormal);
        }
        else
        {
            isColliding = false;
        }
    }

    //Progressive lerp to running without moving inputs for less popping
    IEnumerator LerpRunSprintParameterToValue(float finishValue, float time)
    {
        sprintCoroutineIsGoingOn = true;

        if (finishValue.Equals(1f))
        {
            // start sprint particles if the player is not in a wall
            if (!states.isInWallFront) playerVisualsMan.SetSprintParticles(true);
        }
        else
        {
            // stop sprint particles
            playerVisualsMan.SetSprintParticles(false);
        }

        float elapsedTime = 0.0f;
        float startValue = movParameters.runSprintParameter;

        while (elapsedTime < time)
        {
            movParameters.runSprintParameter = Mathf.Lerp(startValue, finishValue, (elapsedTime / time));
            // Capped delta time, not real time, drives the progress. A long frame therefore
            // advances the lerp by at most the cap.
            elapsedTime += cappedDeltaTime;
            yield return null;
        }
        // The final assignment lands exactly on the target, because the loop stops before
        // elapsedTime / time reaches 1.
        movParameters.runSprintParameter = finishValue;

        // Both flags are cleared only when the coroutine completes. A coroutine stopped partway
        // leaves them set.
        sprintCoroutineIsGoingOn = false;
        sprintCoroutineActivated = false;
        
    }

    public void SetActivePlayer(bool newState)
    {
        // if we have a player trigger and the player has moved to the zone
        if (newState && !activePlayer)
        {
            // have to do some coroutine and only enable when the fade has been completed
            if (playerActivatorCoroutine != null)
            {
                StopCoroutine(playerActivatorCoroutine);
            }
            playerActivatorCoroutine = StartCoroutine(TryToEnablePlayer());
        }
        else
        {
            activePlayer = newState;
        }
    }

    //We ensure that the player is activated only after the fade/blur process
    IEnumerator TryToEnablePlayer()
    {
        // The loop waits one frame per iteration until the fade reports finished. If the fade
        // never ends, the player is never activated.
        while (man.levelsManager.IsFading())
        {
            yield return null;
        }
        activePlayer = true;
        playerActivatorCoroutine = null;
    }

    public void SetIsSimulatingMove(bool b)
    {
        states.isSimulatingMove = b;
    }

    public void SimulateMoving(Vector3 dir, float inputP, float runSprintP, bool setActivePlayerToFalse = false)
    {
        // Simulated movement does nothing while the component is disabled, for example during
        // portal entry.
        if (this.enabled)
        {
            if (setActivePlayerToFalse)
            {
                SetActivePlayer(false);
            }

            Quaternion tempRot = Quaternion.LookRotation(dir, orientationNormal);
            // The rotation eases toward dir with the surface normal as up, by 13 times capped
            // delta per call, at most 0.52 per step.
            tempRot = Quaternion.Lerp(body.rotation, tempRot, NORMAL_LERP_SPEED * cappedDeltaTime);
            body.MoveRotation(tempRot);

            float inputPT = inputP;
            // Speed blends walkRunSpeed toward sprintSpeed by runSprintP, then scales by inputP.
            // With the defaults 6 and 12, inputP 1 and runSprintP 0.5, the result is 9 units per
            // second.
            float speedT = inputPT * (walkRunSpeed + (sprintSpeed - walkRunSpeed) * runSprintP);
            Vector3 nextPosition = body.position + dir * speedT * cappedDeltaTime;

            this.body.MovePosition(nextPosition);


            AnimatorManager.SetBoolParameter("IsMoving", true, true);
            AnimatorManager.SetFloatParameter("Speed", inputPT, true);
            AnimatorManager.SetFloatParameter("RunSprintParameter", runSprintP, true);

            // WalkRunParameter receives the sum of both inputs, so it can exceed 1.
            AnimatorManager.SetFloatParameter("WalkRunParameter", inputPT + runSprintP, true);
            AnimatorManager.SetFloatParameter("LateralDirectionParameter", 0f, true);
        }
    }
}
