/*
 * Positions and aims a follow camera around the player every LateUpdate, using per-volume camera
 * sets stored in a ScriptableObject as spherical offsets (distance, longitude, latitude in
 * degrees) for both the camera and a look-at target object. SetCameraVolume and
 * SetTransitionVolumePosition report which camera or transition volume the player is in;
 * SetCameraVolume starts LerpCameraOffset, which owns cameraOffset, targetObjectOffset and the up,
 * forward and roll goals while it runs, with PrepareDynamicOffset and LerpTransitionVolumePosition
 * feeding shared fields for transitions. LateUpdate turns those offsets into a smoothed position,
 * applies zoom-out, player-plane, restriction, global-limit and environment collision adjustments,
 * moves the target, calls LookAt with a rolled up axis and adds stick-driven view rotation. State
 * is saved to and restored from man.cameraManager across disable, enable and instant resets, and
 * LateUpdate does nothing until cameraInitialPositionIsSet is true.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using CjLib;

///
/// \brief The camera script which handles everything camera related.
///
public class CameraMovement : MonoBehaviour
{
    #region Editor

    /// <summary>
    /// SOCameraSets.cameraSets is indexed by camera volume number and
    /// SOCameraSets.transitionCameraSets by transition number, each transition naming two
    /// cameraSets indices; every volume number handed to this class is used directly as an array
    /// index, and cameraSetsTransforms must line up with cameraSets index for index.
    /// </summary>
    [Header("Volume Sets:")]
    /// <summary>
    /// The Scriptable Object for camera sets
    /// </summary>
    public CameraSetsScriptableObject SOCameraSets;           // CAMERA SETS. Contains all the data needed for a camera to work when inside of its area.

    /// <summary>
    /// The parent GameObject for the Transform of each camera set.
    /// </summary>
    public GameObject cameraSetsTransformsParent;

    /// <summary>
    /// Current stack of volumes. Used to determine whether a camera transition should appear or not.
    /// </summary>
    public List<int> currentVolumesList;
    /// <summary>
    /// The camera should initialize in the first set position. Moved to the camera prefab because it shouldn't be accessible from the custom editor.
    /// To avoid the camera from initializing in transition between the first and second sets. If the camera doesn't start at the first set, enable this.
    /// </summary>
    public bool startOnVolumeZero;
    /// <summary>
    /// All the camera sets Transform of this level.
    /// </summary>
    private Transform[] cameraSetsTransforms;

    /// <summary>
    /// These two toggles act as latches for authoring: while a toggle is true the matching record
    /// flag is raised and LateUpdate stops driving that object, and on the first frame after it is
    /// turned off the object's position relative to the player center is converted to spherical
    /// values and written into the camera set for cameraVol.
    /// </summary>
    [Header("Edit CameraSets in Scene:")]
    /// <summary>
    /// State of the 'Set camera values in scene' input.
    /// </summary>
    public bool setCameraInScene;
    /// <summary>
    /// State of the 'Set target values in sceene' input.
    /// </summary>
    public bool setCameraTargetInScene;
    /// <summary>
    /// Raised while the matching toggle is on and cleared after the write-back, so each release of
    /// a toggle writes the set once.
    /// </summary>
    private bool recordCameraPosition;
    private bool recordTargetPosition;

    /// <summary>
    /// camZoomOut falls back to a CameraZoomOutManager on the same object in Awake; LateUpdate
    /// reads its offset factor and speeds while zooming out or returning, so one must be present by
    /// then.
    /// </summary>
    [Header("General:")]
    [SerializeField]
    private CameraZoomOutManager camZoomOut;
    public GameObject cameraTargetReference;                  // TARGET REFERENCE. All camera movements are relative to this object.

    /// <summary>
    /// Delay in seconds that InstantVolumeReset waits before restoring the camera to its current
    /// volume; a new call restarts the wait.
    /// </summary>
    private const float TIME_TO_INSTANT_VOLUME_RESET = 0.125f;
    private const float INSTANT_VOLUME_RESET_SPEED = 1;
    // Rotation Angles
    private const float HORIZONTAL_VIEW_ROTATION_ANGLE = 45;
    /// <summary>
    /// Largest view-rotation offsets in degrees: full stick deflection (input 1) eases the
    /// horizontal or vertical angle toward 45, half deflection toward 22.5, with the sign flipped
    /// when that axis is inverted.
    /// </summary>
    private const float VERTICAL_VIEW_ROTATION_ANGLE = 45;

    // Inherited from camera zoom out
    private bool zoomingOut;                                // When true the camera will interpolate its position to the camesra target's back. When false, it will interpolate back.
    /// <summary>
    /// Set through SetAdaptingZoom; OnEnable reads it to decide whether the zoom-out manager is
    /// reset together with this camera's extra offset or forced out of its zoom-out.
    /// </summary>
    private bool adaptingZoom;
    private Vector3 zoomOutExtraOffset;                     // The offset generated from the zoom out function.
    /// <summary>
    /// While true, GetCanZoomOut reports false whatever the volume allows.
    /// </summary>
    private bool lerpingFOV;                                // True when lerping FOV on zoom out in and zoom out out.
    private bool invertedX;
    private bool invertedY;
    /// <summary>
    /// Copied into ignoreViewRotation at the start of each LerpCameraOffset run, so view rotation
    /// can be suppressed for the length of a volume change.
    /// </summary>
    public bool ignoreViewRotationOnVolumeChange = false;
    /// <summary>
    /// Per-second rate for every follow smoothing step: camera position, target position, axis
    /// turning and roll. At 60 fps the default 6 closes about a tenth of the remaining gap per
    /// frame; Lerp clamps its factor at 1, so a very long frame snaps to the goal.
    /// </summary>
    public float followLerpSpeed = 6.0f;

    // Input Variables
    private Vector3 input;

    // Camera Properties
    public enum MyCameraType { None, OrbitTarget, ViewRotation }
    /// <summary>
    /// CaptureInput writes ViewRotation into both fields every frame, so a mode set by
    /// ChangeCameraType is replaced on the next LateUpdate; view rotation and the authoring rules
    /// in LateUpdate test cameraType.
    /// </summary>
    private MyCameraType defaultCameraType = MyCameraType.ViewRotation;
    private MyCameraType cameraType = MyCameraType.ViewRotation;

    // Ignoring Options
    private bool ignoreUserInput;
    /// <summary>
    /// Suppresses stick-driven view rotation. Set from ignoreViewRotationOnVolumeChange when a
    /// volume lerp starts, cleared when it finishes, and set again every frame by CaptureInput
    /// while allowViewRotation is off.
    /// </summary>
    private bool ignoreViewRotation;
    /// <summary>
    /// Both come from the camera set last reported to SetCameraVolume as a plain volume; transition
    /// calls leave them unchanged.
    /// </summary>
    private bool ignoreViewRotationVolume;
    private bool ignoreZoomOutVolume;

    // Distances and Volumes
    private int cameraVol;                                    // Number of the camera volume the player is in. Starts with 0.
    /// <summary>
    /// transitionVol and cameraVol are tracked separately, so the player can be inside a transition
    /// and a camera volume at once; a transition number of 0 makes SetCameraVolume clear
    /// isInTransition and lerp back to cameraVol's set.
    /// </summary>
    private int transitionVol;                                // Number of the transition volume the player is in.
    /// <summary>
    /// Used as the blend factor between a transition's first set (0) and second set (1), linearly
    /// for cameraDistance and through transitionSpeedCurve for offsets and axes.
    /// </summary>
    private float transitionVolPos;                           // The player's position inside a transition volume (usable for transition from a CameraSet to another)
    private float cameraDistance;                             // Distance from the target to the camera.
    private float cameraTargetDistance;                       // Distance from the player to the camera target.

    // Lerping
    private bool closerToFirstSet;
    private bool isInTransition;                              // True when the camera is lerping inside the transition volume. False when the camera is lerping out of it using the closest camera volume.
    /// <summary>
    /// While true, LateUpdate stops rebuilding cameraOffset and targetObjectOffset from the camera
    /// set and leaves them to the running LerpCameraOffset; the value is saved on disable so
    /// OnEnable can restart that lerp.
    /// </summary>
    private bool lerping;                                     // True when the camera is in interpolation inside a volume.
    private Vector3 cameraOffset;                             // The distance from the target to the camera set using the ScriptableObject variables. Different from cameraDistance.
    private Vector3 targetObjectOffset;                       // The distance from the player to the target reference set using the ScriptableObject variables.
    private Vector3 collisionOffset;
    private Vector3 oldCameraPosition;                        // The old position of the camera (gets updated in a few cases).

    // Coroutines
    private Coroutine coroutine;
    private Coroutine dynamicOffsetCoroutine;                 // Manages dynamic offsets for transitions.
    private Coroutine dynamicTransitionVolPosCoroutine;       // Manages entering a transition volume right after exiting one.
    private Coroutine rotationViewZeroCoroutine;
    private Coroutine moveTargetOnPlayerCoroutine;
    private Coroutine moveTargetFromPlayerCoroutine;
    private Coroutine instantVolumeResetCoroutine;

    // Transition Dynamic Movement
    private Vector3 startOffsetDynamic;                       // The position of the first camera set in the transition, or the offested position if the camera is entering from another set.
    private Vector3 startTargetOffsetDynamic;                 // Same as above.
    private Vector3 endOffsetDynamic;                         // The same, but with the second camera set.
    private Vector3 endTargetOffsetDynamic;                   // Same as above.
    /// <summary>
    /// The Dynamic fields are shared state: PrepareDynamicOffset writes them, easing one end in
    /// from the camera's entry pose while the other end is fixed, and a transition run of
    /// LerpCameraOffset reads all ten every frame as its start and end values.
    /// </summary>
    private Vector3 startUpAxisDynamic;
    private Vector3 endUpAxisDynamic;
    private Vector3 startForwardAxisDynamic;
    private Vector3 endForwardAxisDynamic;
    private float startZRotationDynamic;
    private float endZRotationDynamic;
    private bool dynamicLerping;

    /// <summary>
    /// Shapes the one-second blend PrepareDynamicOffset uses to move the near end of a transition
    /// from the camera's entry pose onto that set's pose; the default eases in and out between 0
    /// and 1.
    /// </summary>
    public AnimationCurve dynamicOffsetAdaptationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    /// <summary>
    /// While LerpTransitionVolumePosition runs, the transition lerp reads the smoothed
    /// dynamicTransitionVolPos instead of copying transitionVolPos, so a fresh transition starts
    /// from its entered end rather than jumping to the player's position inside it.
    /// </summary>
    private bool lerpingTransitionVolPos;
    private float dynamicTransitionVolPos;

    // Rotation Axes
    private Vector3 csClosestCardinalRightAxis;   // The closest right, up and forward axis with camera sets transform.
    private Vector3 csClosestCardinalUpAxis;
    private Vector3 csClosestCardinalForwardAxis;
    private Vector3 csRightAxis;                  // The _actual_ right, up and forward axis of camera sets transform.
    private Vector3 csUpAxis;
    private Vector3 csForwardAxis;

    /// <summary>
    /// targetUpAxis and targetForwardAxis are goals set by the lerps and initializers;
    /// CalculateRotationAxes turns upRotationAxis and forwardRotationAxis toward them each frame,
    /// and zRotatedUpAxis, the up axis rolled by zRotation about the forward axis, is what LookAt
    /// and the horizontal view rotation use.
    /// </summary>
    private Vector3 targetUpAxis;
    private Vector3 targetForwardAxis;
    private Vector3 upRotationAxis;
    private Vector3 forwardRotationAxis;
    private Vector3 zRotatedUpAxis;

    /// <summary>
    /// Gates all of LateUpdate; SetCameraVolume sets it, InstantVolumeReset clears it, and it is
    /// saved on disable and restored on enable through man.cameraManager.
    /// </summary>
    private bool cameraInitialPositionIsSet;
    private bool rotatingView;
    private bool startedOnInitialCutscene;
    private bool lerpingViewRotationToZero;
    /// <summary>
    /// Set when SetCameraVolume placed the camera for the first time, so the lerp that follows runs
    /// at speed 1 instead of the set's entrySpeed and a transition skips its adaptation blend.
    /// </summary>
    private bool doInstantDynamicLerp;

    /// <summary>
    /// zRotation is the current roll in degrees about the forward axis and eases toward
    /// targetZRotation in CalculateRotationAxes; the lerps move only the target value.
    /// </summary>
    private float zRotation;
    private float targetZRotation;

    // Rotation
    private float viewRotationHorizontalAngle;
    /// <summary>
    /// Current view rotation in degrees, applied on top of the LookAt rotation at the end of each
    /// LateUpdate; since LookAt rebuilds the rotation first, the angles act as offsets and do not
    /// pile up from frame to frame.
    /// </summary>
    private float viewRotationVerticalAngle;

    /// <summary>
    /// Both speeds are per-second Lerp rates scaled by userSpeedMultiplier: viewRotationSpeed while
    /// the stick is held, resetViewRotationSpeed while the angles return to zero.
    /// </summary>
    [Header("View Rotation:")]
    [RangeAttribute(0, 10)]
    public float viewRotationSpeed = 2;
    [RangeAttribute(0.1f, 10)]
    public float resetViewRotationSpeed = 2;
    private float userSpeedMultiplier = 1;

    [Header("Rotation:")]
    public bool allowViewRotation = true;
    [Header("Collisions:")]
    // Collisions
    public bool checkEnvironmentCollisionsSimpleRaycast;
    /// <summary>
    /// Both collision modes may be on at once; the consecutive pass runs after the simple one and
    /// its position overwrites the simple result.
    /// </summary>
    public bool checkEnvironmentCollisionsConsecutiveRaycasts;
    /// <summary>
    /// Master switch for the special-collision linecast, the player-plane restriction and both
    /// environment passes; all of them are also skipped while the player has just died.
    /// </summary>
    public bool checkCameraCollisions = false;
    public bool showCameraCollisionRaycasts;
    /// <summary>
    /// Set by CheckCameraSpecialCollisions to the 'Camera Limit' object between player and camera
    /// and cleared when that line is free; while set, its CameraLimit component clamps one
    /// coordinate of the next position.
    /// </summary>
    public GameObject restriction = null;
    private LayerMask cameraInteractionMask = 0x40000;          // Layer 18
    /// <summary>
    /// Size of each hits buffer and the recursion limit of CheckConsecutiveRaycasts; zero means no
    /// cast is made and the camera takes the restricted next position.
    /// </summary>
    [RangeAttribute(0, 10)]
    public int numberOfConsecutiveRaycasts = 2;

    // Global Limits
    public Transform globalXPositiveLimit;
    /// <summary>
    /// Each assigned global limit caps one world coordinate of the next position; for example a
    /// camera heading to x = 12 with globalXPositiveLimit at x = 10 is held at x = 10.
    /// </summary>
    public Transform globalXNegativeLimit;
    public Transform globalYPositiveLimit;
    public Transform globalYNegativeLimit;
    public Transform globalZPositiveLimit;
    public Transform globalZNegativeLimit;

    // Collision
    private EtherbornUtils.Direction globalRestrictionType;
    private Collider lastColliderCameraCollisionedWith;

    /// <summary>
    /// Written by InitializeValues, SetCameraVolume and CheckCameraOrdinaryCollision, which uses
    /// them to scale the target distance after a hit.
    /// </summary>
    private float maxDistance;
    private float maxTargetDistance;
    private float cameraCollisionTargetDistance;
    private float ratio;

    // Useful to know when the lerp time is over
    private int framesWithoutCollision;

    // The algorithm that controls the lerp can quickly penetrate level geometry,
    // so we go one step at a time and reserve the current position for collision checks
    private Vector3 nextPosition;
    /// <summary>
    /// Holds nextPosition after the player-plane push, the Camera Limit clamp and the global
    /// limits; the environment passes start from it, and it becomes the camera position when
    /// nothing is hit.
    /// </summary>
    private Vector3 tmpNextPosition;
    private bool updateMaxDistance = true;
    /// <summary>
    /// True when the direction from target to next position lies within 15 degrees of
    /// zRotatedUpAxis or of its opposite.
    /// </summary>
    private bool hittingVerticalLimit;
    /// <summary>
    /// Raised when any global limit clamps the next position, with globalRestrictionType naming the
    /// last axis clamped in the order X+, X-, Y+, Y-, Z+, Z-.
    /// </summary>
    private bool restrictingAngle;

    // Player Plane Restriction
    private bool restrictingPlayerPlaneAngle;
    /// <summary>
    /// Recomputed each frame from the side of playerPlane the current camera position is on; only
    /// the positive side can lead to a push.
    /// </summary>
    private bool cameraIsOnPositiveSideOfPlayer;
    private Plane playerPlane;

    // Consecutive Raycasts
    public int waitForFrames = 100;

    #endregion

    #region Debugging

    [Header("/// DEBUG ///")]
    public bool showCameraTargetObject;
    public bool showPositionRaycasts;
    public bool showDebugCameraAxes;
    public bool showCameraSetsTransforms;
    /// <summary>
    /// OnApplicationQuit runs before objects are disabled and destroyed at quit, so this flag keeps
    /// OnDisable and OnDestroy from touching saved camera state during shutdown.
    /// </summary>
    private bool isQuitting;

    #endregion

    #region EtherbornCamera

    /// <summary>
    /// Awake runs before the first OnEnable; it finds the zoom-out manager and leaves
    /// cameraInitialPositionIsSet false so LateUpdate stays idle until a volume or a restore sets
    /// it.
    /// </summary>
    private void Awake()
    {
        if (!camZoomOut)
        {
            camZoomOut = GetComponent<CameraZoomOutManager>();
        }

        input = new Vector3(0, 0, 0);

        cameraInitialPositionIsSet = false;

        // Clearing the saved parameters here means the first OnEnable of a fresh camera sees
        // default values instead of state left by an earlier instance.
        man.cameraManager.ResetCameraMovementSavedParameters();
    }

    /// <summary>
    /// Restores the camera after it was disabled: the saved placement flag, an optional copy of
    /// another camera's pose, an optional volume override, a restart of the volume lerp and the
    /// zoom-out state; the saved parameters are cleared at the end so they are used once.
    /// </summary>
    private void OnEnable()
    {
        if (!cameraTargetReference)
        {
            // Found by name when not assigned; the target must carry a MeshRenderer, which is
            // hidden so the marker does not show in play.
            cameraTargetReference = GameObject.Find("Camera Target");
        }

        if (cameraTargetReference != null)
        {
            cameraTargetReference.GetComponent<MeshRenderer>().enabled = false;
        }

        cameraInitialPositionIsSet = man.cameraManager.GetCameraInitialPositionIsSetValue();

        if (man.cameraManager.GetSetCameraToRenderCamera())
        {
            // Copies the pose of the first DirectorCamera found in the scene so this camera starts
            // from that view, then puts the target straight ahead of it.
            Transform playerPov = FindObjectOfType<Slate.DirectorCamera>().transform;

            transform.position = playerPov.position;
            transform.rotation = playerPov.rotation;
            // 50 units ahead unless a positive distance was saved; a saved 12 places the target 12
            // units along the camera's forward.
            float targetNewDistance = 50;
            float dist = man.cameraManager.GetNewTargetDistanceFromCamera();
            if (dist > 0)
            {
                targetNewDistance = dist;
            }

            cameraTargetReference.transform.position = transform.position + transform.forward * targetNewDistance;
        }

        int newVolume = man.cameraManager.GetNewVolumeOverride();

        // With an override volume and the target flag set, the target snaps to the override set's
        // target offset from the player center before the offsets are initialized, and the flag is
        // cleared so it applies once.
        if (newVolume >= 0 && man.cameraManager.GetSetCameraTargetObjectToVolume())
        {
            targetObjectOffset = SphericToCartesian(SOCameraSets.cameraSets[newVolume].targetDistance, SOCameraSets.cameraSets[newVolume].targetLongitude, SOCameraSets.cameraSets[newVolume].targetLatitude, true);
            cameraTargetReference.transform.position = man.playerManager.GetCenter() + targetObjectOffset;
            man.cameraManager.SetCameraTargetObjectToVolume(false);
        }

        if (newVolume >= 0)
        {
            // doCurrentOffset true takes the offsets from where camera and target already stand,
            // so the following lerp starts from the current view; the save calls make the block
            // below restart the lerp into newVolume.
            InitializeValues(newVolume, true);
            man.cameraManager.SaveCameraWasInALerpCoroutine(true);
            man.cameraManager.SaveLastCameraMovementVolume(newVolume);
        }

        if (man.cameraManager.GetCameraWasInALerpCoroutine())
        {
            int saveLerp = man.cameraManager.GetCurrentCameraMovementVolume();
            // -1 matches no volume, so SetCameraVolume sees a change and starts a fresh lerp even
            // when saveLerp equals the volume the camera was already in.
            cameraVol = -1;
            SetCameraVolume(saveLerp, false);
        }

        // After a restore the zoom-out is either fully reset here and in the manager, or the
        // manager is told to leave zoom-out, depending on the saved reset flag.
        if (adaptingZoom)
        {
            if (man.cameraManager.GetResetCameraZoomOut())
            {
                if (camZoomOut != null)
                {
                    camZoomOut.ResetZoomOut();
                    ResetZoomOut();
                }
            }
            else
            {
                if (adaptingZoom && camZoomOut != null)
                {
                    camZoomOut.ForceExitZoomOut();
                }
            }
        }

        // View rotation restarts from zero on every enable.
        ResetViewRotation();
        man.cameraManager.ResetCameraMovementSavedParameters();
    }

    private void OnApplicationQuit()
    {
        isQuitting = true;
    }

    /// <summary>
    /// Saves the placement flag, whether a volume lerp was running and the current volume so
    /// OnEnable can resume; nothing is saved on quit, when the cutscene manager is gone, or while a
    /// story cutscene is playing.
    /// </summary>
    private void OnDisable()
    {
        if (!isQuitting && man.cutsceneManager != null)
        {
            if (man.cutsceneManager.GetPlayingCutscene() == null || !man.cutsceneManager.GetAStoryCutsceneIsPlaying())
            {
                man.cameraManager.SaveCameraInitialPositionIsSetValue(cameraInitialPositionIsSet);
                man.cameraManager.SaveCameraWasInALerpCoroutine(lerping);
                man.cameraManager.SaveLastCameraMovementVolume(cameraVol);
            }
        }
    }

    /// <summary>
    /// Clears the saved parameters when the camera is destroyed outside of quitting, so a later
    /// camera does not pick them up.
    /// </summary>
    private void OnDestroy()
    {
        if (!isQuitting)
        {
            man.cameraManager.ResetCameraMovementSavedParameters();
        }
    }

    /// <summary>
    /// Runs once after the first OnEnable; it finds the camera set transform parent by name,
    /// building it from the ScriptableObject when absent, fills cameraSetsTransforms, which
    /// LateUpdate and the volume methods index by volume, and builds the player plane.
    /// </summary>
    private void Start()
    {
        if (cameraSetsTransformsParent == null)
        {
            cameraSetsTransformsParent = GameObject.Find("CAMERASETS TRANSFORMS PARENT");

            if (cameraSetsTransformsParent == null)
            {
                GenerateCameraSetsTransforms();
            }
        }

        AssignCameraSetsTransforms();

        tmpNextPosition = Vector3.zero;

        // Volume 0 is entered here only when startOnVolumeZero is on and the last safe spawner
        // value is 0 or less; while no placement is set, that makes SetCameraVolume place the
        // camera for the first time.
        if (startOnVolumeZero && man.gameDataManager.GetCurrentLevelLastSafeSpawner() <= 0)
        {
            cameraVol = 0;
            SetCameraVolume(cameraVol, false);
        }

        // The plane passes through the player's position with the player's normal; LateUpdate
        // moves it with the player every frame.
        playerPlane = new Plane(man.playerManager.GetNormal(), man.playerManager.transform.position);
    }

    #endregion

    #region LateUpdate

    /// <summary>
    /// Works in a fixed order each frame: refresh plane, input and rotation axes, handle authoring
    /// write-back, derive the offsets, compute and restrict the next position, move the target,
    /// look at it and finally add view rotation, which must come after LookAt because LookAt
    /// overwrites the rotation.
    /// </summary>
    private void LateUpdate()
    {
        if (cameraInitialPositionIsSet)
        {
            // Set the player plane's normal
            playerPlane.SetNormalAndPosition(man.playerManager.GetNormal(), man.playerManager.transform.position);

            // Camera input
            CaptureInput();

            // Update the rotation axes from the current camera set
            CalculateRotationAxes();

            // Update SO values
            if (setCameraTargetInScene == true)
            {
                recordTargetPosition = true;
            }

            if (recordTargetPosition == true && setCameraTargetInScene == false)
            {
                // Converts the target's world offset from the player center back into distance,
                // longitude and latitude in degrees, the inverse of SphericToCartesian, and stores
                // it in the current set; NaN results are replaced by 0 below.
                CartesianToSpherical(cameraTargetReference.transform.position - man.playerManager.GetCenter(), out SOCameraSets.cameraSets[cameraVol].targetDistance, out SOCameraSets.cameraSets[cameraVol].targetLongitude, out SOCameraSets.cameraSets[cameraVol].targetLatitude);

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].cameraDistance))
                {
                    SOCameraSets.cameraSets[cameraVol].targetDistance = 0;
                }

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].cameraLatitude))
                {
                    SOCameraSets.cameraSets[cameraVol].targetLatitude = 0;
                }

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].cameraLongitude))
                {
                    SOCameraSets.cameraSets[cameraVol].targetLongitude = 0;
                }

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].targetDistance))
                {
                    SOCameraSets.cameraSets[cameraVol].targetDistance = 0;
                }

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].targetLatitude))
                {
                    SOCameraSets.cameraSets[cameraVol].targetLatitude = 0;
                }

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].targetLongitude))
                {
                    SOCameraSets.cameraSets[cameraVol].targetLongitude = 0;
                }

                recordTargetPosition = false;
            }

            if (setCameraInScene == true)
            {
                recordCameraPosition = true;
            }

            if (recordCameraPosition == true && setCameraInScene == false)
            {
                // Same write-back for the camera, plus its roll taken from the euler z angle, so a
                // pose arranged by hand in the scene becomes the set's values.
                CartesianToSpherical(transform.position - man.playerManager.GetCenter(), out SOCameraSets.cameraSets[cameraVol].cameraDistance, out SOCameraSets.cameraSets[cameraVol].cameraLongitude, out SOCameraSets.cameraSets[cameraVol].cameraLatitude);
                SOCameraSets.cameraSets[cameraVol].zRotation = EtherbornUtils.ClampAngle180(transform.rotation.eulerAngles.z, -180, 180);

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].cameraDistance))
                {
                    SOCameraSets.cameraSets[cameraVol].cameraDistance = 0;
                }

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].cameraLongitude))
                {
                    SOCameraSets.cameraSets[cameraVol].cameraLongitude = 0;
                }

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].cameraLatitude))
                {
                    SOCameraSets.cameraSets[cameraVol].cameraLatitude = 0;
                }

                if (float.IsNaN(SOCameraSets.cameraSets[cameraVol].zRotation))
                {
                    SOCameraSets.cameraSets[cameraVol].zRotation = 0;
                }

                recordCameraPosition = false;
            }

            // Check the camera's distance from target
            if (isInTransition)
            {
                // Inside a transition the distance blends linearly by transitionVolPos; sets at 10
                // and 20 with the player a quarter of the way through give 12.5. Outside it is the
                // current set's distance.
                cameraDistance = Mathf.Lerp(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[transitionVol].firstCameraSet].cameraDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[transitionVol].secondCameraSet].cameraDistance, transitionVolPos);
            }
            else
            {
                cameraDistance = SOCameraSets.cameraSets[cameraVol].cameraDistance;
            }

            // Only with no lerp running are the offsets rebuilt from the set every frame, so edits
            // to the current set take effect live; during a lerp the coroutine owns both offsets.
            if (!lerping)
            {
                // While the target is being placed by hand its offset is left alone, except in
                // OrbitTarget mode.
                if (!setCameraTargetInScene || cameraType.Equals(MyCameraType.OrbitTarget))
                {
                    cameraTargetDistance = SOCameraSets.cameraSets[cameraVol].targetDistance;
                    targetObjectOffset = SphericToCartesian(cameraTargetDistance, SOCameraSets.cameraSets[cameraVol].targetLongitude, SOCameraSets.cameraSets[cameraVol].targetLatitude, true);
                }
            }

            // Check camera offset from target according to current camera set variables
            if (!lerping)
            {
                // Likewise the camera offset is rebuilt while it is placed by hand only in
                // ViewRotation mode, which CaptureInput selects every frame.
                if (!setCameraInScene || cameraType.Equals(MyCameraType.ViewRotation))
                {
                    cameraOffset = SphericToCartesian(cameraDistance, SOCameraSets.cameraSets[cameraVol].cameraLongitude, SOCameraSets.cameraSets[cameraVol].cameraLatitude, true);
                }
            }

            // Zoom Out Routine
            // Checking zoomOutOffset magnitude to avoid endless lerp (not sure why this was happening)
            if (!setCameraInScene)
            {
                // Zoom-out adds a scaled copy of cameraOffset that eases in and out and snaps to
                // its goal once within a squared distance of 0.000001, so the lerp settles. A
                // factor of 0.5 on an offset of (0, 0, -10) settles at (0, 0, -5), putting the
                // camera 15 units out.
                if (zoomingOut)
                {
                    // ZOOMING OUT
                    if (Mathf.Abs((zoomOutExtraOffset - (cameraOffset * camZoomOut.zoomOutOffsetFactor)).sqrMagnitude) > 0.000001f)
                    {
                        zoomOutExtraOffset = Vector3.Lerp(zoomOutExtraOffset, cameraOffset * (camZoomOut.zoomOutOffsetFactor), camZoomOut.zoomOutSpeed * Time.deltaTime);
                    }
                    else
                    {
                        zoomOutExtraOffset = cameraOffset * (camZoomOut.zoomOutOffsetFactor);
                    }
                }
                else
                {
                    // RETURNING FROM ZOOM OUT
                    if (Mathf.Abs((zoomOutExtraOffset - Vector3.zero).sqrMagnitude) > 0.000001f)
                    {
                        zoomOutExtraOffset = Vector3.Lerp(zoomOutExtraOffset, Vector3.zero, camZoomOut.zoomOutReturnSpeed * Time.deltaTime);
                    }
                    else
                    {
                        zoomOutExtraOffset = Vector3.zero;
                    }
                }

                // relativeOffset2 adds and removes targetObjectOffset, so it equals
                // relativeOffset; the next position is the player center plus that offset,
                // approached gradually at followLerpSpeed.
                Vector3 relativeOffset = cameraOffset + zoomOutExtraOffset;

                // Was targetOffset was unpredictably subtracting itself from cameraOffset.
                Vector3 relativeOffset2 = targetObjectOffset + (relativeOffset - targetObjectOffset);

                // Display movement predicted by the current input
                nextPosition = Vector3.Lerp(transform.position, man.playerManager.GetCenter() + relativeOffset2, followLerpSpeed * Time.deltaTime);

                // The special-collision linecast runs before the restrictions, so a newly found
                // Camera Limit already clamps this frame's position.
                if (checkCameraCollisions && !man.playerManager.hasJustDied)
                {
                    // Check special objects collisions
                    CheckCameraSpecialCollisions();
                }

                // Measured from the target to the next position against the rolled up axis;
                // between 15 and 165 degrees counts as clear of the vertical limit.
                float angle = Vector3.Angle((nextPosition - cameraTargetReference.transform.position).normalized, zRotatedUpAxis);

                if (angle >= 15 && angle <= 165)
                {
                    hittingVerticalLimit = false;
                }
                else
                {
                    hittingVerticalLimit = true;
                }

                // START Player Plane Restriction
                Ray r = new Ray();
                Ray r2 = new Ray();
                float tp = 0;
                float tp2 = 0;

                // Player-plane restriction: with the camera on the positive side, rays along
                // -normal from the current and next positions measure distance to the plane, and a
                // next position within 3 units of it is pushed back out to 3 units.
                if (checkCameraCollisions && !man.playerManager.hasJustDied)
                {
                    if (playerPlane.GetSide(transform.position))
                    {
                        cameraIsOnPositiveSideOfPlayer = true;
                    }
                    else
                    {
                        cameraIsOnPositiveSideOfPlayer = false;
                    }

                    if (cameraIsOnPositiveSideOfPlayer)
                    {
                        r = new Ray(transform.position, -playerPlane.normal);
                        r2 = new Ray(nextPosition, -playerPlane.normal);
                    }
                    else
                    {
                        r = new Ray(transform.position, playerPlane.normal);
                        r2 = new Ray(nextPosition, playerPlane.normal);
                    }

                    // tp2 is kept even when this cast returns false: a next position already past
                    // the plane yields a negative distance, which still counts as within 3 units.
                    playerPlane.Raycast(r2, out tp2);

                    // Only the current position decides whether the restriction applies; the next
                    // position's distance decides how far to push.
                    if (playerPlane.Raycast(r, out tp))
                    {
                        if (cameraIsOnPositiveSideOfPlayer)
                        {
                            if (tp2 <= 3)
                            {
                                restrictingPlayerPlaneAngle = true;
                            }
                            else
                            {
                                restrictingPlayerPlaneAngle = false;
                            }
                        }
                        else
                        {
                            restrictingPlayerPlaneAngle = false;
                        }
                    }
                    else
                    {
                        restrictingPlayerPlaneAngle = false;
                    }
                }
                else
                {
                    restrictingPlayerPlaneAngle = false;
                }

                if (restrictingPlayerPlaneAngle)
                {
                    // Pushes along the normal by 3 - tp2: a next position 1 unit from the plane
                    // moves 2 units out, one already 1 unit past it (tp2 = -1) moves 4.
                    tmpNextPosition = nextPosition + playerPlane.normal * (-tp2 + 3);
                }
                else
                {
                    tmpNextPosition = nextPosition;
                }
                // END Player Plane Restriction

                // CAMERA RESTRICTION
                if (restriction != null)
                {
                    // The Camera Limit's limitedAxis picks one coordinate; each test reads the
                    // unrestricted nextPosition while the clamp writes into tmpNextPosition, so
                    // the player-plane push survives on the other axes.
                    var limit = restriction.GetComponent<CameraLimit>();
                    var offset = restriction.GetComponent<CameraLimit>().positionOffset;

                    if (limit.limitedAxis.Equals(EtherbornUtils.Direction.X_Positive))
                    {
                        // A limit at x = 10 with positionOffset 2 holds the camera at x = 8 or
                        // less; the negative directions mirror this from the other side.
                        if (nextPosition.x >= restriction.transform.position.x - offset)
                        {
                            tmpNextPosition.Set(restriction.transform.position.x - offset, tmpNextPosition.y, tmpNextPosition.z);
                        }
                    }

                    if (limit.limitedAxis.Equals(EtherbornUtils.Direction.Y_Positive))
                    {
                        if (nextPosition.y >= restriction.transform.position.y - offset)
                        {
                            tmpNextPosition.Set(tmpNextPosition.x, restriction.transform.position.y - offset, tmpNextPosition.z);
                        }
                    }

                    if (limit.limitedAxis.Equals(EtherbornUtils.Direction.Z_Positive))
                    {
                        if (nextPosition.z >= restriction.transform.position.z - offset)
                        {
                            tmpNextPosition.Set(tmpNextPosition.x, tmpNextPosition.y, restriction.transform.position.z - offset);
                        }
                    }

                    if (limit.limitedAxis.Equals(EtherbornUtils.Direction.X_Negative))
                    {
                        if (nextPosition.x <= restriction.transform.position.x + offset)
                        {
                            tmpNextPosition.Set(restriction.transform.position.x + offset, tmpNextPosition.y, tmpNextPosition.z);
                        }
                    }

                    if (limit.limitedAxis.Equals(EtherbornUtils.Direction.Y_Negative))
                    {
                        if (nextPosition.y <= restriction.transform.position.y + offset)
                        {
                            tmpNextPosition.Set(tmpNextPosition.x, restriction.transform.position.y + offset, tmpNextPosition.z);
                        }
                    }

                    if (limit.limitedAxis.Equals(EtherbornUtils.Direction.Z_Negative))
                    {
                        if (nextPosition.z <= restriction.transform.position.z + offset)
                        {
                            tmpNextPosition.Set(tmpNextPosition.x, tmpNextPosition.y, restriction.transform.position.z + offset);
                        }
                    }
                }

                // Global limits run after the Camera Limit, so they have the last say over the
                // position before collisions; each assigned limit clamps only its own coordinate.
                if (globalXPositiveLimit != null)
                {
                    if (tmpNextPosition.x > globalXPositiveLimit.position.x)
                    {
                        restrictingAngle = true;
                        globalRestrictionType = EtherbornUtils.Direction.X_Positive;
                        tmpNextPosition.Set(globalXPositiveLimit.position.x, tmpNextPosition.y, tmpNextPosition.z);
                    }
                }
                if (globalXNegativeLimit != null)
                {
                    if (tmpNextPosition.x < globalXNegativeLimit.position.x)
                    {
                        restrictingAngle = true;
                        globalRestrictionType = EtherbornUtils.Direction.X_Negative;
                        tmpNextPosition.Set(globalXNegativeLimit.position.x, tmpNextPosition.y, tmpNextPosition.z);
                    }
                }

                if (globalYPositiveLimit != null)
                {
                    if (tmpNextPosition.y > globalYPositiveLimit.position.y)
                    {
                        restrictingAngle = true;
                        globalRestrictionType = EtherbornUtils.Direction.Y_Positive;
                        tmpNextPosition.Set(tmpNextPosition.x, globalYPositiveLimit.position.y, tmpNextPosition.z);
                    }
                }
                if (globalYNegativeLimit != null)
                {
                    if (tmpNextPosition.y < globalYNegativeLimit.position.y)
                    {
                        restrictingAngle = true;
                        globalRestrictionType = EtherbornUtils.Direction.Y_Negative;
                        tmpNextPosition.Set(tmpNextPosition.x, globalYNegativeLimit.position.y, tmpNextPosition.z);
                    }
                }

                if (globalZPositiveLimit != null)
                {
                    if (tmpNextPosition.z > globalZPositiveLimit.position.z)
                    {
                        restrictingAngle = true;
                        globalRestrictionType = EtherbornUtils.Direction.Z_Positive;
                        tmpNextPosition.Set(tmpNextPosition.x, tmpNextPosition.y, globalZPositiveLimit.transform.position.z);
                    }
                }
                if (globalZNegativeLimit != null)
                {
                    if (tmpNextPosition.z < globalZNegativeLimit.position.z)
                    {
                        restrictingAngle = true;
                        globalRestrictionType = EtherbornUtils.Direction.Z_Negative;
                        tmpNextPosition.Set(tmpNextPosition.x, tmpNextPosition.y, globalZNegativeLimit.transform.position.z);
                    }
                }

                // Stop restricting the angle once the camera is within every global limit
                if (!((globalXPositiveLimit != null && tmpNextPosition.x >= globalXPositiveLimit.position.x) ||
                    (globalXNegativeLimit != null && tmpNextPosition.x <= globalXNegativeLimit.position.x) ||
                    (globalYPositiveLimit != null && tmpNextPosition.y >= globalYPositiveLimit.position.y) ||
                    (globalYNegativeLimit != null && tmpNextPosition.y <= globalYNegativeLimit.position.y) ||
                    (globalZPositiveLimit != null && tmpNextPosition.z >= globalZPositiveLimit.position.z) ||
                    (globalZNegativeLimit != null && tmpNextPosition.z <= globalZNegativeLimit.position.z)))
                {
                    restrictingAngle = false;
                }

                // Environment collisions need a collision mode, camera collisions on and a player
                // that has not just died; every other path takes tmpNextPosition as it is.
                if (checkEnvironmentCollisionsSimpleRaycast || checkEnvironmentCollisionsConsecutiveRaycasts)
                {
                    if (checkCameraCollisions && !man.playerManager.hasJustDied)
                    {
                        // The cast mask is every layer except 9 and 13.
                        int mask = 1 << 9;
                        mask |= 1 << 13;
                        mask = ~mask;

                        Vector3 nextPlayerToCameraDirection = tmpNextPosition - man.playerManager.GetCenter(); // p2cd - relative natural direction from player to camera
                        Vector3 nextCameraToPlayerDirection = (man.playerManager.GetCenter() - tmpNextPosition);

                        float nextTargetDistance = nextPlayerToCameraDirection.magnitude;
                        float nextCameraDistance = nextCameraToPlayerDirection.magnitude;

                        // The casts sweep a sphere of radius 0.25 along the line between player
                        // center and next position, outward and, for the consecutive pass, back
                        // inward.
                        float radius = 0.25f;

                        Ray ray = new Ray(man.playerManager.GetCenter(), nextPlayerToCameraDirection.normalized);
                        Ray ray2 = new Ray(tmpNextPosition, nextCameraToPlayerDirection.normalized);

                        if (checkEnvironmentCollisionsSimpleRaycast)
                        {
                            RaycastHit hit;
                            // On a hit the camera is placed 2 units back from the hit point toward
                            // the player: on a 10-unit path hit at 6 units, the camera ends about
                            // 4 units from the player center.
                            if (Physics.SphereCast(ray, radius, out hit, nextTargetDistance, mask))
                            {
                                DebugUtil.DrawSphere(hit.point, radius / 2, 6, 6, Color.red);
                                transform.position = hit.point - (nextPlayerToCameraDirection.normalized * 2);
                            }
                            else
                            {
                                transform.position = tmpNextPosition;
                            }
                        }

                        // Consecutive raycasts from the player and from the camera to prevent collision problems
                        if (checkEnvironmentCollisionsConsecutiveRaycasts)
                        {
                            // Counts surfaces on the path from the player side, then, if any, from
                            // the camera side; when the player side reports more hits, the camera
                            // goes 2 units toward the player from the last player-side hit,
                            // otherwise it takes tmpNextPosition. Two hits outward and one inward
                            // use the second outward hit.
                            int hitCountFirst = 0;
                            int hitCountSecond = 0;

                            float nextRaycastOffsetDistance = 5; // Add this extra length to the next raycast. Making sure the next raycast leaves the previously hit object.

                            // Buffers sized to numberOfConsecutiveRaycasts; the recursion stops at
                            // the same count, so hitCount never runs past them.
                            RaycastHit[] hitsArray = new RaycastHit[numberOfConsecutiveRaycasts];

                            CheckConsecutiveRaycasts(0, numberOfConsecutiveRaycasts,
                                                     ray, radius,
                                                     ref hitsArray, ref hitCountFirst,
                                                     nextTargetDistance, nextRaycastOffsetDistance, mask);

                            for (int i = 0; i < hitCountFirst; i++)
                            {
                                DebugUtil.DrawSphere(hitsArray[i].point, radius / 2, 6, 6, Color.red);
                            }

                            if (hitCountFirst > 0)
                            {
                                RaycastHit[] hitsArray2 = new RaycastHit[numberOfConsecutiveRaycasts];

                                // The return cast uses the same length as the outward one.
                                CheckConsecutiveRaycasts(0, numberOfConsecutiveRaycasts,
                                                         ray2, radius,
                                                         ref hitsArray2, ref hitCountSecond,
                                                         nextTargetDistance, nextRaycastOffsetDistance, mask);

                                for (int i = 0; i < hitCountSecond; i++)
                                {
                                    DebugUtil.DrawSphere(hitsArray2[i].point, radius, 6, 6, Color.blue);
                                }

                                if (hitCountFirst > hitCountSecond) // we hit the objects at the front
                                {
                                    transform.position = hitsArray[hitCountFirst - 1].point - (nextPlayerToCameraDirection.normalized * 2);
                                }
                                else
                                {
                                    transform.position = tmpNextPosition;
                                }
                            }
                            else
                            {
                                transform.position = tmpNextPosition;
                            }
                        }
                    }
                    else
                    {
                        transform.position = tmpNextPosition;
                    }
                }
                else
                {
                    transform.position = tmpNextPosition;
                }
            }

            // Camera target object movement
            if (!setCameraTargetInScene)
            {
                // The target eases toward player center plus targetObjectOffset at the same rate
                // as the camera, so during a lerp it follows the coroutine's offset.
                cameraTargetReference.transform.position = Vector3.Lerp(cameraTargetReference.transform.position, man.playerManager.GetCenter() + targetObjectOffset, followLerpSpeed * Time.deltaTime);
            }

            // Make camera look at target object (if the camera position wasn't set in scene)
            if (!setCameraInScene)
            {
                // Looks at the target with the rolled up axis, giving the base rotation the view
                // rotation is added to.
                transform.LookAt(cameraTargetReference.transform, zRotatedUpAxis);
            }

            // View rotation needs ViewRotation mode, no target placement by hand, both ignore
            // flags off and non-zero input; clearing rotationViewZeroCoroutine only drops the
            // reference.
            if (cameraType.Equals(MyCameraType.ViewRotation) && !setCameraTargetInScene && !ignoreViewRotation && !ignoreViewRotationVolume && !input.Equals(Vector3.zero))
            {
                rotatingView = true;

                if (rotationViewZeroCoroutine != null)
                {
                    rotationViewZeroCoroutine = null;
                }

                // Each axis eases toward input times 45 degrees, flipped when inverted; with
                // viewRotationSpeed 2, a multiplier of 1 and 60 fps, about 3.3 percent of the gap
                // closes per frame.
                viewRotationHorizontalAngle = Mathf.Lerp(viewRotationHorizontalAngle, input.x * (invertedX ? -1 : 1) * HORIZONTAL_VIEW_ROTATION_ANGLE, viewRotationSpeed * userSpeedMultiplier * Time.deltaTime);
                viewRotationVerticalAngle = Mathf.Lerp(viewRotationVerticalAngle, input.y * (invertedY ? -1 : 1) * VERTICAL_VIEW_ROTATION_ANGLE, viewRotationSpeed * userSpeedMultiplier * Time.deltaTime);
            }
            else
            {
                // On release the angles ease back to zero at resetViewRotationSpeed and snap to
                // exactly 0 once both are under 0.01 degrees.
                if (rotatingView)
                {
                    rotatingView = false;
                    lerpingViewRotationToZero = true;
                }

                if (lerpingViewRotationToZero)
                {
                    viewRotationHorizontalAngle = Mathf.Lerp(viewRotationHorizontalAngle, 0, resetViewRotationSpeed * userSpeedMultiplier * Time.deltaTime);
                    viewRotationVerticalAngle = Mathf.Lerp(viewRotationVerticalAngle, 0, resetViewRotationSpeed * userSpeedMultiplier * Time.deltaTime);

                    if (Mathf.Abs(viewRotationHorizontalAngle) < 0.01f && Mathf.Abs(viewRotationVerticalAngle) < 0.01f)
                    {
                        lerpingViewRotationToZero = false;
                        viewRotationHorizontalAngle = 0;
                        viewRotationVerticalAngle = 0;
                    }
                }
            }

            // Horizontal rotation is pre-multiplied, turning about the world-space rolled up axis,
            // while vertical rotation is post-multiplied about the camera's own right axis; the
            // negated angle makes positive input.y pitch the view upward when not inverted.
            Quaternion rotation = transform.rotation;
            Quaternion tmpRotation = rotation;
            Quaternion verticalRotation = Quaternion.AngleAxis(-viewRotationVerticalAngle, Vector3.right);
            Quaternion horizontalRotation = Quaternion.AngleAxis(viewRotationHorizontalAngle, zRotatedUpAxis);

            tmpRotation = horizontalRotation * tmpRotation;
            tmpRotation *= verticalRotation;

            transform.rotation = tmpRotation;
        }
    }

    #endregion

    #region Methods

    // Define input
    void CaptureInput()
    {
        // Input is zeroed while the player is dead or has just died, which also makes
        // GetIgnoreUserInput report true; otherwise the camera stick comes from the input manager
        // as x and y.
        if (man.playerManager.States.isDead || man.playerManager.hasJustDied)
        {
            ignoreUserInput = true;
        }
        else
        {
            ignoreUserInput = false;
        }

        if (ignoreUserInput == false)
        {
            Vector2 camInputs = man.inputManager.GetCameraInputs();
            input.Set(camInputs.x, camInputs.y, 0);
        }
        else
        {
            input = Vector3.zero;
        }

        // Set camera type compatible with SO
        defaultCameraType = MyCameraType.ViewRotation;

        cameraType = defaultCameraType;

        // allowViewRotation only ever sets ignoreViewRotation here; the end of a volume lerp
        // clears it, and the next frame sets it again while rotation stays disallowed.
        if (!allowViewRotation)
        {
            ignoreViewRotation = true;
        }
    }

    // Initialize camera position in the current volume/CameraSet. 'doCurrentOffset' verifies if the camera already has an offset generated by a collision.
    private void InitializeValues(int v, bool doCurrentOffset = false)
    {
        // Without doCurrentOffset the offsets and axes come straight from set v and its transform;
        // with it, the offsets are measured from where camera and target stand relative to the
        // player center and the axes from the camera's own transform, so nothing jumps. Both paths
        // reset collision state and take the roll from the set.
        if (!doCurrentOffset)
        {
            cameraOffset = SphericToCartesian(SOCameraSets.cameraSets[v].cameraDistance, SOCameraSets.cameraSets[v].cameraLongitude, SOCameraSets.cameraSets[v].cameraLatitude, true);
            targetObjectOffset = SphericToCartesian(SOCameraSets.cameraSets[v].targetDistance, SOCameraSets.cameraSets[v].targetLongitude, SOCameraSets.cameraSets[v].targetLatitude, true);
            collisionOffset = Vector3.zero;
            maxDistance = SOCameraSets.cameraSets[v].cameraDistance;
            maxTargetDistance = SOCameraSets.cameraSets[v].targetDistance;
            oldCameraPosition = transform.position;
            cameraTargetDistance = SOCameraSets.cameraSets[v].targetDistance;
            // ClosestCardinalAxis snaps the set transform's up and forward onto world axes before
            // they become both goals and current axes.
            targetUpAxis = EtherbornUtils.ClosestCardinalAxis(cameraSetsTransforms[v].up);
            targetForwardAxis = EtherbornUtils.ClosestCardinalAxis(cameraSetsTransforms[v].forward);
            zRotation = SOCameraSets.cameraSets[v].zRotation;
            upRotationAxis = targetUpAxis;
            forwardRotationAxis = targetForwardAxis;
            // The up axis turned by zRotation degrees about the forward axis; zRotation 90 with up
            // along Y and forward along Z gives an up axis along -X.
            zRotatedUpAxis = Quaternion.AngleAxis(zRotation, forwardRotationAxis) * upRotationAxis;
        }
        else
        {
            cameraOffset = transform.position - man.playerManager.GetCenter();
            targetObjectOffset = cameraTargetReference.transform.position - man.playerManager.GetCenter();
            collisionOffset = Vector3.zero;
            maxDistance = SOCameraSets.cameraSets[v].cameraDistance;
            maxTargetDistance = SOCameraSets.cameraSets[v].targetDistance;
            oldCameraPosition = transform.position;
            cameraTargetDistance = SOCameraSets.cameraSets[v].targetDistance;
            targetUpAxis = EtherbornUtils.ClosestCardinalAxis(transform.up);
            targetForwardAxis = EtherbornUtils.ClosestCardinalAxis(transform.forward);
            zRotation = SOCameraSets.cameraSets[v].zRotation;
            upRotationAxis = targetUpAxis;
            forwardRotationAxis = targetForwardAxis;
            zRotatedUpAxis = Quaternion.AngleAxis(zRotation, forwardRotationAxis) * upRotationAxis;
        }
    }

    // Search for the closest right, up and forward axes from the current camera set transform.
    private void CalculateRotationAxes()
    {
        // Reads the transform of the current camera set every frame, so cameraVol must index a
        // valid entry; the current axes then turn toward their goals by up to followLerpSpeed *
        // deltaTime radians, about 0.1 radian (5.7 degrees) per frame at 60 fps with the default
        // 6.
        csClosestCardinalRightAxis = EtherbornUtils.ClosestCardinalAxis(cameraSetsTransforms[cameraVol].right);
        csClosestCardinalUpAxis = EtherbornUtils.ClosestCardinalAxis(cameraSetsTransforms[cameraVol].up);
        csClosestCardinalForwardAxis = EtherbornUtils.ClosestCardinalAxis(cameraSetsTransforms[cameraVol].forward);

        csRightAxis = cameraSetsTransforms[cameraVol].right;
        csUpAxis = cameraSetsTransforms[cameraVol].up;
        csForwardAxis = cameraSetsTransforms[cameraVol].forward;

        upRotationAxis = Vector3.RotateTowards(upRotationAxis, targetUpAxis, followLerpSpeed * Time.deltaTime, followLerpSpeed * Time.deltaTime);
        forwardRotationAxis = Vector3.RotateTowards(forwardRotationAxis, targetForwardAxis, followLerpSpeed * Time.deltaTime, followLerpSpeed * Time.deltaTime);
        zRotation = Mathf.Lerp(zRotation, targetZRotation, followLerpSpeed * Time.deltaTime);

        zRotatedUpAxis = Quaternion.AngleAxis(zRotation, forwardRotationAxis) * upRotationAxis;
    }

    // Set which camera volume the camera is in, up to 2 volumes at a time.
    public void SetCameraVolume(int volume, bool volumeIsTransition = false)
    {
        // The first part only decides the first placement. Starting from the initial cutscene, a
        // plain volume initializes straight from its set. Otherwise the first call for a volume
        // other than 0, or for 0 with startOnVolumeZero on, places camera and target from the set
        // with the camera 20 units further out and flags an instant lerp; every other call just
        // marks the position as set.
        if (startedOnInitialCutscene)
        {
            // Set the camera's initial position outside of the level
            if (!volumeIsTransition && !cameraInitialPositionIsSet)
            {
                // Because camera zero position doesn't even have a camera zero set volume.
                InitializeValues(volume);
            }

            cameraInitialPositionIsSet = true;
            doInstantDynamicLerp = false;
        }
        else
        {
            if (!cameraInitialPositionIsSet)
            {
                // Set the camera's initial position outside of the level
                if (volume != 0 || startOnVolumeZero)
                {
                    // A set distance of 10 places the camera at radius 30 along the set's angles,
                    // and the lerp that follows brings it in to 10.
                    float offset = 20;

                    if (volumeIsTransition)
                    {
                        int fv = SOCameraSets.transitionCameraSets[volume].firstCameraSet,
                        sv = SOCameraSets.transitionCameraSets[volume].secondCameraSet;

                        Vector3 tmpFirstCameraOffset = SphericToCartesian(SOCameraSets.cameraSets[fv].cameraDistance + offset, SOCameraSets.cameraSets[fv].cameraLongitude, SOCameraSets.cameraSets[fv].cameraLatitude, true);
                        Vector3 tmpSecondCameraOffset = SphericToCartesian(SOCameraSets.cameraSets[sv].cameraDistance + offset, SOCameraSets.cameraSets[sv].cameraLongitude, SOCameraSets.cameraSets[sv].cameraLatitude, true);

                        // For a transition the placement blends both sets through
                        // transitionSpeedCurve at the current transitionVolPos, including the
                        // camera's own up and forward vectors.
                        cameraOffset = Vector3.Lerp(tmpFirstCameraOffset, tmpSecondCameraOffset, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));
                        cameraDistance = Mathf.Lerp(SOCameraSets.cameraSets[fv].cameraDistance, SOCameraSets.cameraSets[sv].cameraDistance, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));

                        Vector3 tmpFirstCameraTargetOffset = SphericToCartesian(SOCameraSets.cameraSets[fv].targetDistance, SOCameraSets.cameraSets[fv].targetLongitude, SOCameraSets.cameraSets[fv].targetLatitude, true);
                        Vector3 tmpSecondCameraTargetOffset = SphericToCartesian(SOCameraSets.cameraSets[sv].targetDistance, SOCameraSets.cameraSets[sv].targetLongitude, SOCameraSets.cameraSets[sv].targetLatitude, true);

                        targetObjectOffset = Vector3.Lerp(tmpFirstCameraTargetOffset, tmpSecondCameraTargetOffset, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));
                        cameraTargetDistance = Mathf.Lerp(SOCameraSets.cameraSets[fv].targetDistance, SOCameraSets.cameraSets[sv].targetDistance, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));

                        Vector3 tmpFirstSetUpAxis = EtherbornUtils.CheckClosestAxis(SOCameraSets.cameraSets[fv].volumeUpAxis);
                        Vector3 tmpSecondSetUpAxis = EtherbornUtils.CheckClosestAxis(SOCameraSets.cameraSets[sv].volumeUpAxis);

                        targetUpAxis = Vector3.Lerp(tmpFirstSetUpAxis, tmpSecondSetUpAxis, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));

                        Vector3 tmpFirstSetForwardAxis = cameraSetsTransforms[fv].forward;
                        Vector3 tmpSecondSetForwardAxis = cameraSetsTransforms[sv].forward;

                        targetForwardAxis = Vector3.Lerp(tmpFirstSetForwardAxis, tmpSecondSetForwardAxis, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));

                        float tmpFirstZRotation = SOCameraSets.cameraSets[fv].zRotation;
                        float tmpSecondZRotation = SOCameraSets.cameraSets[sv].zRotation;

                        targetZRotation = Mathf.Lerp(tmpFirstZRotation, tmpSecondZRotation, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));

                        Vector3 tmpFirstSetUpVect = cameraSetsTransforms[fv].up;
                        Vector3 tmpSecondSetUpVect = cameraSetsTransforms[sv].up;

                        transform.up = Vector3.Lerp(tmpFirstSetUpVect, tmpSecondSetUpVect, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));

                        Vector3 tmpFirstSetForwardVect = cameraSetsTransforms[fv].forward;
                        Vector3 tmpSecondSetForwardVect = cameraSetsTransforms[sv].forward;

                        transform.forward = Vector3.Lerp(tmpFirstSetForwardVect, tmpSecondSetForwardVect, SOCameraSets.transitionCameraSets[volume].transitionSpeedCurve.Evaluate(transitionVolPos));
                    }
                    else
                    {
                        cameraDistance = SOCameraSets.cameraSets[volume].cameraDistance;
                        cameraOffset = SphericToCartesian(cameraDistance + offset, SOCameraSets.cameraSets[volume].cameraLongitude, SOCameraSets.cameraSets[volume].cameraLatitude, true);
                        cameraTargetDistance = SOCameraSets.cameraSets[volume].targetDistance;
                        targetObjectOffset = SphericToCartesian(cameraTargetDistance, SOCameraSets.cameraSets[volume].targetLongitude, SOCameraSets.cameraSets[volume].targetLatitude, true);
                        targetUpAxis = EtherbornUtils.CheckClosestAxis(SOCameraSets.cameraSets[volume].volumeUpAxis);
                        targetForwardAxis = cameraSetsTransforms[volume].forward;
                        targetZRotation = SOCameraSets.cameraSets[volume].zRotation;

                        transform.up = cameraSetsTransforms[volume].up;
                        transform.forward = cameraSetsTransforms[volume].forward;
                    }

                    // The current axes and roll jump to their goals so the first frame has no axis
                    // easing, and both objects are placed at the player collider's bounds center
                    // plus their offsets.
                    upRotationAxis = targetUpAxis;
                    forwardRotationAxis = targetForwardAxis;
                    zRotation = targetZRotation;
                    cameraTargetReference.transform.position = man.playerManager.GetComponent<Collider>().bounds.center + targetObjectOffset;
                    transform.position = man.playerManager.GetComponent<Collider>().bounds.center + cameraOffset;
                    // Here the roll axis is the camera-to-target direction rather than
                    // forwardRotationAxis as elsewhere.
                    zRotatedUpAxis = Quaternion.AngleAxis(zRotation, cameraTargetReference.transform.position - transform.position) * upRotationAxis;

                    transform.LookAt(cameraTargetReference.transform, zRotatedUpAxis);

                    // Flag that the initial position was already overwritten
                    cameraInitialPositionIsSet = true;
                    doInstantDynamicLerp = true;
                }
                else
                {
                    cameraInitialPositionIsSet = true;
                    doInstantDynamicLerp = false;
                }
            }
            else
            {
                cameraInitialPositionIsSet = true;
                doInstantDynamicLerp = false;
            }
        }


        // Once placed, a plain volume updates the volume permissions, and the lerp logic runs when
        // the plain or transition volume changed, or when plain volume 0 is reported while no lerp
        // runs, which re-enters 0 even if it is already current.
        if (cameraInitialPositionIsSet)
        {
            // Check if the camera can limit its distance from the player
            if (!volumeIsTransition)
            {
                ignoreViewRotationVolume = !SOCameraSets.cameraSets[volume].allowViewRotationOnThisVolume;
                ignoreZoomOutVolume = !SOCameraSets.cameraSets[volume].allowZoomOutOnThisVolume;
            }

            // Entering/Exiting a volume
            if ((!volumeIsTransition && cameraVol != volume) || (volumeIsTransition && transitionVol != volume) || (!volumeIsTransition && volume == 0 && !lerping))
            {
                // Reset variables for the initial lerp
                if (volumeIsTransition)
                {
                    transitionVol = volume;

                    // Transition 0 clears isInTransition and lerping so that the branch below
                    // lerps back to cameraVol's set.
                    if (volume == 0)
                    {
                        isInTransition = false;
                        lerping = false;
                    }
                }
                else
                {
                    // A plain volume records its number here; while a transition lerp is running
                    // no new lerp starts for it, so the transition keeps driving the offsets.
                    maxDistance = Vector3.Project(transform.position, cameraTargetReference.transform.position - man.playerManager.transform.position).magnitude;
                    maxTargetDistance = SOCameraSets.cameraSets[volume].targetDistance;
                    cameraVol = volume;
                }

                // A plain volume, or a non-zero transition when none is running, restarts the lerp
                // only if this component is active; a change of transition during a running one
                // restarts it without that check; transition 0 restarts a lerp to the current set
                // without the instant flag.
                if ((!volumeIsTransition || volume != 0) && !isInTransition)
                {
                    // STOP current lerping coroutine is exists
                    if (coroutine != null)
                    {
                        StopCoroutine(coroutine);
                    }

                    // Lerp to its orderly position
                    if (isActiveAndEnabled && gameObject.activeInHierarchy)
                    {
                        coroutine = StartCoroutine(LerpCameraOffset(volume, volumeIsTransition, doInstantDynamicLerp));
                    }
                }
                else if (volumeIsTransition && isInTransition)
                {
                    // STOP current lerping coroutine is exists
                    if (coroutine != null)
                    {
                        StopCoroutine(coroutine);
                    }

                    coroutine = StartCoroutine(LerpCameraOffset(volume, volumeIsTransition, doInstantDynamicLerp));
                }
                else if (volumeIsTransition && volume == 0)
                {
                    // STOP current lerping coroutine is exists
                    if (coroutine != null)
                    {
                        StopCoroutine(coroutine);
                    }

                    coroutine = StartCoroutine(LerpCameraOffset(volume, volumeIsTransition));
                }
            }
        }
    }

    // Basic lerping coroutine for camera offsets with transitions. Requires nothing but a volume index number.
    private IEnumerator LerpCameraOffset(int newVolume, bool volumeIsTransition = false, bool instantLerp = false)
    {
        // For a plain volume, or transition 0 which uses cameraVol's set, it eases every goal from
        // its current value to the set's over t in [0, 1] shaped by entrySpeedCurve. For any other
        // transition it does not end by itself: each frame it reads the Dynamic fields and blends
        // them by the transition position until SetCameraVolume stops it.
        lerping = true;
        ignoreViewRotation = ignoreViewRotationOnVolumeChange;
        float t = 0;
        Vector3 startOffset;
        Vector3 startTargetOffset;
        Vector3 endOffset;
        Vector3 endTargetOffset;
        float startZRotation;
        float endZRotation;
        Vector3 startUpAxis;
        Vector3 endUpAxis;
        Vector3 startForwardAxis;
        Vector3 endForwardAxis;

        PrepareOffsets(volumeIsTransition, newVolume,
                       out startOffset, out startTargetOffset, out endOffset, out endTargetOffset,
                       out startZRotation, out endZRotation, out startUpAxis, out endUpAxis,
                       out startForwardAxis, out endForwardAxis,
                       instantLerp);

        // Plain and transition-0 runs end at the break below once t reaches exactly 1;
        // volumeIsTransition keeps other transition runs looping until they are stopped from
        // outside.
        while (t <= 1 || volumeIsTransition == true)
        {
            if (!volumeIsTransition || (volumeIsTransition && newVolume == 0))
            {
                int vol;

                if (volumeIsTransition && newVolume == 0)
                {
                    vol = cameraVol;
                }
                else
                {
                    vol = newVolume;
                }

                cameraOffset = Vector3.Lerp(startOffset, endOffset, SOCameraSets.cameraSets[vol].entrySpeedCurve.Evaluate(t));
                targetObjectOffset = Vector3.Lerp(startTargetOffset, endTargetOffset, SOCameraSets.cameraSets[vol].entrySpeedCurve.Evaluate(t));
                targetZRotation = Mathf.Lerp(startZRotation, endZRotation, SOCameraSets.cameraSets[vol].entrySpeedCurve.Evaluate(t));
                targetUpAxis = Vector3.Lerp(startUpAxis, endUpAxis, SOCameraSets.cameraSets[vol].entrySpeedCurve.Evaluate(t));
                targetForwardAxis = Vector3.Lerp(startForwardAxis, endForwardAxis, SOCameraSets.cameraSets[vol].entrySpeedCurve.Evaluate(t));

                // t is clamped to exactly 1 below, so the last pass writes the end values before
                // breaking.
                if (t == 1)
                {
                    break;
                }

                float lerpingSpeed = SOCameraSets.cameraSets[vol].entrySpeed;

                if (instantLerp)
                {
                    lerpingSpeed = 1;
                }

                // t grows by entrySpeed * 0.5 per second: entrySpeed 1 takes two seconds,
                // entrySpeed 4 half a second; an instant lerp uses speed 1.
                t += lerpingSpeed * 0.5f * Time.deltaTime;

                if (t > 1)
                {
                    t = 1;
                }
            }
            else
            {
                // Each frame the local start and end values are replaced by the Dynamic fields, so
                // PrepareDynamicOffset's adaptation shows up while it is still running.
                startOffset = startOffsetDynamic;
                startTargetOffset = startTargetOffsetDynamic;
                endOffset = endOffsetDynamic;
                endTargetOffset = endTargetOffsetDynamic;
                startZRotation = startZRotationDynamic;
                endZRotation = endZRotationDynamic;
                startUpAxis = startUpAxisDynamic;
                endUpAxis = endUpAxisDynamic;
                startForwardAxis = startForwardAxisDynamic;
                endForwardAxis = endForwardAxisDynamic;

                // While LerpTransitionVolumePosition runs, the smoothed position is left to it;
                // otherwise it tracks transitionVolPos directly.
                if (!lerpingTransitionVolPos)
                {
                    dynamicTransitionVolPos = transitionVolPos;
                }            

                cameraOffset = Vector3.Lerp(startOffset, endOffset, SOCameraSets.transitionCameraSets[transitionVol].transitionSpeedCurve.Evaluate(dynamicTransitionVolPos));
                targetObjectOffset = Vector3.Lerp(startTargetOffset, endTargetOffset, SOCameraSets.transitionCameraSets[transitionVol].transitionSpeedCurve.Evaluate(dynamicTransitionVolPos));
                targetZRotation = Mathf.Lerp(startZRotation, endZRotation, SOCameraSets.transitionCameraSets[transitionVol].transitionSpeedCurve.Evaluate(dynamicTransitionVolPos));
                targetUpAxis = Vector3.Lerp(startUpAxis, endUpAxis, SOCameraSets.transitionCameraSets[transitionVol].transitionSpeedCurve.Evaluate(dynamicTransitionVolPos));
                targetForwardAxis = Vector3.Lerp(startForwardAxis, endForwardAxis, SOCameraSets.transitionCameraSets[transitionVol].transitionSpeedCurve.Evaluate(dynamicTransitionVolPos));
            }

            yield return null;
        }

        // Reached only after the break; a run stopped by SetCameraVolume skips these resets, and
        // the replacing run sets lerping again as soon as it starts.
        isInTransition = false;
        lerping = false;
        coroutine = null;
        ignoreViewRotation = false;
    }

    // Set the beginning and the end offsets to be used in the lerp coroutine
    private void PrepareOffsets(bool volumeIsTransition, int newVolume, out Vector3 startOffset, out Vector3 startTargetOffset, out Vector3 endOffset, out Vector3 endTargetOffset,
                                out float startZRotation, out float endZRotation, out Vector3 startUpAxis, out Vector3 endUpAxis,
                                out Vector3 startForwardAxis, out Vector3 endForwardAxis, bool instantLerp = false)
    {
        // Plain volumes and transition 0 start from the current offsets, roll and axes and end at
        // the set's values; the forward goal comes from the transform at cameraVol, which
        // SetCameraVolume has already set to the same volume.
        if (!volumeIsTransition || (volumeIsTransition && newVolume == 0))
        {
            int vol;

            if (volumeIsTransition && newVolume == 0)
            {
                vol = cameraVol;
            }
            else
            {
                vol = newVolume;
            }

            startOffset = cameraOffset;
            endOffset = SphericToCartesian(SOCameraSets.cameraSets[vol].cameraDistance, SOCameraSets.cameraSets[vol].cameraLongitude, SOCameraSets.cameraSets[vol].cameraLatitude, true);
            startTargetOffset = targetObjectOffset;
            endTargetOffset = SphericToCartesian(SOCameraSets.cameraSets[vol].targetDistance, SOCameraSets.cameraSets[vol].targetLongitude, SOCameraSets.cameraSets[vol].targetLatitude, true);
            startZRotation = zRotation;
            endZRotation = SOCameraSets.cameraSets[vol].zRotation;
            startUpAxis = upRotationAxis;
            endUpAxis = EtherbornUtils.CheckClosestAxis(SOCameraSets.cameraSets[vol].volumeUpAxis);
            startForwardAxis = forwardRotationAxis;
            endForwardAxis = cameraSetsTransforms[cameraVol].forward;
        }
        else
        {
            // Any other transition marks isInTransition and restarts PrepareDynamicOffset;
            // StartCoroutine runs it up to its first yield before returning, so the Dynamic fields
            // copied into the outs below already hold its first-frame values, and for an instant
            // lerp its final ones.
            isInTransition = true;

            // STOP current lerping coroutine is exists
            if (dynamicOffsetCoroutine != null)
            {
                StopCoroutine(dynamicOffsetCoroutine);
                dynamicOffsetCoroutine = null;
            }

            // LERP VERY FAST TO THE TRANSITION POSITION
            dynamicOffsetCoroutine = StartCoroutine(PrepareDynamicOffset(newVolume, instantLerp));

            startOffset = startOffsetDynamic;
            endOffset = endOffsetDynamic;
            startTargetOffset = startTargetOffsetDynamic;
            endTargetOffset = endTargetOffsetDynamic;
            startZRotation = startZRotationDynamic;
            endZRotation = endZRotationDynamic;
            startUpAxis = startUpAxisDynamic;
            endUpAxis = endUpAxisDynamic;
            startForwardAxis = startForwardAxisDynamic;
            endForwardAxis = endForwardAxisDynamic;
        }
    }

    // Quick lerp to entry transition location. This is to avoid useless visual interpolation from different transitions.
    private IEnumerator PrepareDynamicOffset(int v, bool instantLerp = false)
    {
        // Picks the end of transition v the camera is nearer to from closerToFirstSet, fixes the
        // far end to its set's values and eases the near end from the camera's entry pose onto the
        // near set over about one second, while LerpTransitionVolumePosition eases the blend
        // position from that near end (0 or 1) to the player's actual position.
        dynamicLerping = true;
        float t;

        if (instantLerp)
        {
            t = 1;
        }
        else
        {
            t = 0;
        }

        // Entry check
        Vector3 entryCameraOffset = cameraOffset;
        // Entry values are snapshots taken before the loop, so the adaptation blends from where
        // the camera was when the transition began.
        Vector3 entryTargetOffset = targetObjectOffset;
        float entryZRotation = zRotation;
        Vector3 entryUpAxis = upRotationAxis;
        Vector3 firstSetUpAxis = EtherbornUtils.CheckClosestAxis(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].volumeUpAxis);
        Vector3 secondSetUpAxis = EtherbornUtils.CheckClosestAxis(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].volumeUpAxis);
        Vector3 entryForwardAxis = forwardRotationAxis;
        Vector3 firstSetForwardAxis = cameraSetsTransforms[SOCameraSets.transitionCameraSets[v].firstCameraSet].forward;
        Vector3 secondSetForwardAxis = cameraSetsTransforms[SOCameraSets.transitionCameraSets[v].secondCameraSet].forward;
        bool firstSetIsCloser = closerToFirstSet;

        if (firstSetIsCloser)
        {
            // Prepare a quick lerp to the first set for the camera
            endOffsetDynamic = SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraLatitude, true);
            endTargetOffsetDynamic = SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetLatitude, true);
            endZRotationDynamic = SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].zRotation;
            endUpAxisDynamic = secondSetUpAxis;
            endForwardAxisDynamic = secondSetForwardAxis;

            // STOP current lerping coroutine is exists
            if (dynamicTransitionVolPosCoroutine != null)
            {
                StopCoroutine(dynamicTransitionVolPosCoroutine);
                dynamicTransitionVolPosCoroutine = null;
            }

            dynamicTransitionVolPosCoroutine = StartCoroutine(LerpTransitionVolumePosition(0));
        }
        else
        {
            // Prepare a quick lerp to the second set for the camera
            startOffsetDynamic = SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraLatitude, true);
            startTargetOffsetDynamic = SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetLatitude, true);
            startZRotationDynamic = SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].zRotation;
            startUpAxisDynamic = firstSetUpAxis;
            startForwardAxisDynamic = firstSetForwardAxis;

            // STOP current lerping coroutine is exists
            if (dynamicTransitionVolPosCoroutine != null)
            {
                StopCoroutine(dynamicTransitionVolPosCoroutine);
                dynamicTransitionVolPosCoroutine = null;
            }

            dynamicTransitionVolPosCoroutine = StartCoroutine(LerpTransitionVolumePosition(1));
        }

        // t gains deltaTime per frame, so the adaptation lasts one second; an instant lerp starts
        // at 1 and skips the loop.
        while (t < 1)
        {
            if (firstSetIsCloser)
            {
                startOffsetDynamic = Vector3.Lerp(entryCameraOffset, SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraLatitude, true), dynamicOffsetAdaptationCurve.Evaluate(t));
                startTargetOffsetDynamic = Vector3.Lerp(entryTargetOffset, SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetLatitude, true), dynamicOffsetAdaptationCurve.Evaluate(t));
                startZRotationDynamic = Mathf.Lerp(entryZRotation, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].zRotation, dynamicOffsetAdaptationCurve.Evaluate(t));
                startUpAxisDynamic = Vector3.Lerp(entryUpAxis, firstSetUpAxis, dynamicOffsetAdaptationCurve.Evaluate(t));
                startForwardAxisDynamic = Vector3.Lerp(entryForwardAxis, firstSetForwardAxis, dynamicOffsetAdaptationCurve.Evaluate(t));
            }
            else
            {
                endOffsetDynamic = Vector3.Lerp(entryCameraOffset, SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraLatitude, true), dynamicOffsetAdaptationCurve.Evaluate(t));
                endTargetOffsetDynamic = Vector3.Lerp(entryTargetOffset, SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetLatitude, true), dynamicOffsetAdaptationCurve.Evaluate(t));
                endZRotationDynamic = Mathf.Lerp(entryZRotation, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].zRotation, dynamicOffsetAdaptationCurve.Evaluate(t));
                endUpAxisDynamic = Vector3.Lerp(entryUpAxis, secondSetUpAxis, dynamicOffsetAdaptationCurve.Evaluate(t));
                endForwardAxisDynamic = Vector3.Lerp(entryForwardAxis, secondSetForwardAxis, dynamicOffsetAdaptationCurve.Evaluate(t));
            }

            t += 1 * Time.deltaTime;

            yield return null;
        }

        // After the blend the near end is set exactly to its set's values, so later frames
        // interpolate between the two pure sets.
        if (firstSetIsCloser)
        {
            // Stable segment
            startOffsetDynamic = SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].cameraLatitude, true);
            startTargetOffsetDynamic = SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].targetLatitude, true);
            startZRotationDynamic = SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].firstCameraSet].zRotation;
            startUpAxisDynamic = firstSetUpAxis;
            startForwardAxisDynamic = firstSetForwardAxis;
        }
        else
        {
            // Stable segment
            endOffsetDynamic = SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].cameraLatitude, true);
            endTargetOffsetDynamic = SphericToCartesian(SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetDistance, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetLongitude, SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].targetLatitude, true);
            endZRotationDynamic = SOCameraSets.cameraSets[SOCameraSets.transitionCameraSets[v].secondCameraSet].zRotation;
            endUpAxisDynamic = secondSetUpAxis;
            endForwardAxisDynamic = secondSetForwardAxis;
        }

        dynamicLerping = false;
        dynamicOffsetCoroutine = null;
    }

    /// <summary>
    /// Eases dynamicTransitionVolPos from initialValue toward the live transitionVolPos at rate 4
    /// per second and stops within 0.01; from 0 toward 0.5 at 60 fps the first frame gives about
    /// 0.033.
    /// </summary>
    private IEnumerator LerpTransitionVolumePosition(float initialValue)
    {
        lerpingTransitionVolPos = true;
        dynamicTransitionVolPos = initialValue;

        while (Mathf.Abs(dynamicTransitionVolPos - transitionVolPos) > 0.01f)
        {
            dynamicTransitionVolPos = Mathf.Lerp(dynamicTransitionVolPos, transitionVolPos, 4 * Time.deltaTime);

            yield return null;
        }

        lerpingTransitionVolPos = false;
        dynamicTransitionVolPosCoroutine = null;
    }

    // Self explanatory. This function is used to activate the camera's special collisions, which are used in secret rooms.
    private void CheckCameraSpecialCollisions()
    {
        // Linecasts from player center to the camera's current position on cameraInteractionMask,
        // ignoring triggers. A 'Camera Limit' hit becomes the restriction; a free line removes it;
        // other tags are only logged and leave restriction as it was.
        RaycastHit hit;

        if (Physics.Linecast(man.playerManager.GetCenter(), transform.position, out hit, cameraInteractionMask, QueryTriggerInteraction.Ignore))
        {
            if (hit.collider.CompareTag("Camera Limit"))
            {
                restriction = hit.collider.gameObject;
                print("Found a 'Camera Limit' collision.");
            }
            else if (hit.collider.CompareTag("Camera Transparent"))
            {
                print("Found a 'Camera Transparency' collision.");
            }
            else
            {
                print("Found an unknown camera collision.");
            }
        }
        else
        {
            restriction = null;
        }

        oldCameraPosition = transform.position;

        if (showCameraCollisionRaycasts)
        {
            Debug.DrawLine(man.playerManager.GetCenter(), transform.position, Color.cyan);
        }
    }

    // Normal raycast to check camera collision (outside of special objects such as a Camera Limit).
    private void CheckCameraOrdinaryCollision()
    {
        // Tests the line from player center to nextPosition; a hit on a collider tagged neither as
        // limit nor as transparent pulls nextPosition to the hit point, turns the camera to the
        // target and freezes maxDistance until more than waitForFrames frames pass with no hit.
        RaycastHit hit;

        float maxDistBeforeRatio = maxDistance;

        // Used for rotations when lost
        if (updateMaxDistance)
        {
            maxDistance = Vector3.Distance(transform.position, man.playerManager.GetCenter());
        }

        if (Physics.Linecast(man.playerManager.GetCenter(), nextPosition, out hit, cameraInteractionMask, QueryTriggerInteraction.Ignore))
        {
            if (!hit.collider.CompareTag("Camera Limit") && !hit.collider.CompareTag("Camera Transparent"))
            {
                // A fifth of the current distance over the distance before this call, capped at 1
                // and rounded to two decimals; 10 over 10 gives 0.2, so the collision target
                // distance becomes 0.2 times maxTargetDistance.
                ratio = (Vector3.Distance(transform.position, man.playerManager.GetCenter()) * 0.2f) / maxDistBeforeRatio;

                if (ratio > 1)
                {
                    ratio = 1;
                }

                ratio = Mathf.Round(ratio * 100) / 100;

                cameraCollisionTargetDistance = maxTargetDistance * ratio;
                nextPosition = hit.point;

                transform.LookAt(cameraTargetReference.transform);

                updateMaxDistance = false;
                framesWithoutCollision = 0;
            }
        }
        else
        {
            // Lerp time is over, update last collisioned distance
            if (framesWithoutCollision > waitForFrames)
            {
                // After the quiet period maxDistance follows the camera again and the collision
                // target distance resets to 0; oldCameraPosition updates only while no Camera
                // Limit is active.
                updateMaxDistance = true;
                cameraCollisionTargetDistance = 0;

                if (restriction == null)
                {
                    oldCameraPosition = transform.position;
                }
            }
            else     // We still don't know when is time to end
            {
                framesWithoutCollision++;
            }
        }

        if (showCameraCollisionRaycasts)
        {
            Debug.DrawLine(man.playerManager.GetCenter(), nextPosition, Color.yellow);
        }
    }

    /// <summary>
    /// Recursive sphere-cast chain: each hit is stored at hits[hitCount], then the ray restarts
    /// nextRaycastOffsetDistance past the hit point and the remaining length shrinks by the hit
    /// distance plus that offset; it stops at the first miss or after maxIteration hits. Results
    /// are in hits and hitCount; the returned value is false on every path.
    /// </summary>
    private bool CheckConsecutiveRaycasts(int currentIteration, int maxIteration, Ray ray, float radius, ref RaycastHit[] hits, ref int hitCount, float distance, float nextRaycastOffsetDistance, int mask)
    {
        if (maxIteration > currentIteration) // input iteration is supported
        {
            if (Physics.SphereCast(ray, radius, out hits[hitCount], distance, mask))
            {
                // A 20-unit cast that hits at 4 restarts 5 units beyond the hit point with 20 - 4
                // - 5 = 11 units left.
                ray = new Ray(hits[hitCount].point + (ray.direction * nextRaycastOffsetDistance), ray.direction);
                distance = distance - hits[hitCount].distance - nextRaycastOffsetDistance;
                hitCount++;

                return CheckConsecutiveRaycasts(currentIteration + 1, maxIteration, ray, radius, ref hits, ref hitCount, distance, nextRaycastOffsetDistance, mask);
            }
            else
            {
                return false;
            }
        }
        else  // we are in max iteration
        {
            return false;
        }
    }

    // Spheric To Cartesian Conversion
    public static Vector3 SphericToCartesian(float r, float longitude, float latitude, bool transformToRadians = true)
    {
        // Longitude turns in the XZ plane from +X toward +Z and latitude lifts toward +Y, both in
        // degrees unless transformToRadians is false. For r = 10: longitude 0, latitude 0 gives
        // (10, 0, 0); longitude 90 gives (0, 0, 10); latitude 90 gives (0, 10, 0).
        if (transformToRadians)
        {
            latitude = latitude / 180 * Mathf.PI;
            longitude = longitude / 180 * Mathf.PI;
        }

        float valueX = r * Mathf.Cos(latitude) * Mathf.Cos(longitude);
        float valueY = r * Mathf.Sin(latitude);
        float valueZ = r * Mathf.Cos(latitude) * Mathf.Sin(longitude);

        return new Vector3(valueX, valueY, valueZ);
    }

    // Cartesian to Spheric Conversion
    public static void CartesianToSpherical(Vector3 cartCoords, out float outRadius, out float outLongitude, out float outLatitude)
    {
        // Inverse of SphericToCartesian, returning degrees. A zero x is nudged to Mathf.Epsilon so
        // the division has a value, and a negative x adds 180 degrees to the arctangent: (-10, 0,
        // 0) gives radius 10, longitude 180, latitude 0, while (0, 0, 10) gives a longitude close
        // to 90. A zero vector yields a NaN latitude.
        if (cartCoords.x == 0)
            cartCoords.x = Mathf.Epsilon;
        outRadius = Mathf.Sqrt((cartCoords.x * cartCoords.x) + (cartCoords.y * cartCoords.y) + (cartCoords.z * cartCoords.z));
        outLongitude = Mathf.Atan(cartCoords.z / cartCoords.x);
        if (cartCoords.x < 0)
            outLongitude += Mathf.PI;
        outLatitude = Mathf.Asin(cartCoords.y / outRadius);

        outLatitude = outLatitude * 180 / Mathf.PI;
        outLongitude = outLongitude * 180 / Mathf.PI;
    }

    // Instant Volume Reset
    public void InstantVolumeReset()
    {
        // Restarts the delayed reset, so repeated calls within the delay collapse into one reset
        // after the last call.
        if (instantVolumeResetCoroutine != null)
        {
            StopCoroutine(instantVolumeResetCoroutine);
        }

        instantVolumeResetCoroutine = StartCoroutine(InstantVolumeReset(TIME_TO_INSTANT_VOLUME_RESET));
    }

    private IEnumerator InstantVolumeReset(float timer)
    {
        // After the delay it fades the respawn screen, clears the placement flags and, for a valid
        // current volume, snaps the target onto that set, keeps the camera's current offset and
        // saves a lerp request so the block below re-enters the volume the same way OnEnable does.
        yield return new WaitForSeconds(timer);

        man.levelsManager.FadeToClearRespawn(false);

        // Clearing both flags sends the SetCameraVolume call below down the first-placement path,
        // which puts the camera 20 units out from a non-zero set and lerps it in at the instant
        // speed.
        cameraInitialPositionIsSet = false;
        startedOnInitialCutscene = false;

        int vv = cameraVol;

        if (vv >= 0)
        {
            targetObjectOffset = SphericToCartesian(SOCameraSets.cameraSets[vv].targetDistance, SOCameraSets.cameraSets[vv].targetLongitude, SOCameraSets.cameraSets[vv].targetLatitude, true);
            cameraTargetReference.transform.position = man.playerManager.GetCenter() + targetObjectOffset;
            man.cameraManager.SetCameraTargetObjectToVolume(false);
            InitializeValues(vv, true);
            man.cameraManager.SaveCameraWasInALerpCoroutine(true);
            man.cameraManager.SaveLastCameraMovementVolume(vv);
        }

        // cameraVol = -1 makes SetCameraVolume treat the saved volume as a change.
        if (man.cameraManager.GetCameraWasInALerpCoroutine())
        {
            int saveLerp = man.cameraManager.GetCurrentCameraMovementVolume();
            cameraVol = -1;
            SetCameraVolume(saveLerp, false);
        }
    }

    // Get camera ignore input bool
    public bool GetIgnoreUserInput()
    {
        return ignoreUserInput;
    }

    // Create and assign the transform of each camera set
    public void GenerateCameraSetsTransforms()
    {
        // Rebuilds one child transform per camera set under a fresh parent, in set order, so child
        // i stands for cameraSets[i]: each child sits at its set's camera offset from the world
        // origin and looks at the target offset with the set's up axis rolled by zRotation about
        // the look direction.
        if (cameraSetsTransformsParent == null)
        {
            cameraSetsTransformsParent = GameObject.Find("CAMERASETS TRANSFORMS PARENT");
        }

        if (cameraSetsTransformsParent != null)
        {
            // Destroy removes the old parent at the end of the frame, so until then two objects
            // carry this name.
            Destroy(cameraSetsTransformsParent);
        }

        cameraSetsTransformsParent = new GameObject("CAMERASETS TRANSFORMS PARENT");

        for (int i = 0; i < SOCameraSets.cameraSets.Length; i++)
        {
            GameObject regCamObject = new GameObject("CameraSet Transform " + i);
            regCamObject.transform.SetParent(cameraSetsTransformsParent.transform);
            Vector3 camera2Position = SphericToCartesian(SOCameraSets.cameraSets[i].cameraDistance, SOCameraSets.cameraSets[i].cameraLongitude, SOCameraSets.cameraSets[i].cameraLatitude, true);
            regCamObject.transform.position = camera2Position;

            Vector3 target2Position = SphericToCartesian(SOCameraSets.cameraSets[i].targetDistance, SOCameraSets.cameraSets[i].targetLongitude, SOCameraSets.cameraSets[i].targetLatitude, true);
            Vector3 upVector = EtherbornUtils.CheckClosestAxis(SOCameraSets.cameraSets[i].volumeUpAxis);
            Vector3 upAxis = Quaternion.AngleAxis(SOCameraSets.cameraSets[i].zRotation, (target2Position - camera2Position).normalized) * upVector;

            regCamObject.transform.LookAt(target2Position, upAxis);
        }
    }

    /// \brief Assign the transform of each camera set in the camera sets object parent.
    public void AssignCameraSetsTransforms()
    {
        // Fills cameraSetsTransforms from the parent's children in child order, which must match
        // the order of cameraSets; each child index also reads cameraSets, so the parent must not
        // hold more children than there are sets.
        if (cameraSetsTransformsParent != null)
        {
            cameraSetsTransforms = new Transform[cameraSetsTransformsParent.transform.childCount];

            for (int i = 0; i < cameraSetsTransforms.Length; i++)
            {
                cameraSetsTransforms[i] = cameraSetsTransformsParent.transform.GetChild(i);
                Vector3 upVector = EtherbornUtils.CheckClosestAxis(SOCameraSets.cameraSets[i].volumeUpAxis);
                Vector3 upAxis = Quaternion.AngleAxis(SOCameraSets.cameraSets[i].zRotation, cameraSetsTransforms[i].forward) * upVector;
            }
        }
    }

    // Set the camera mode to be used (only 3, and no zoom or rotation functionalities yet).
    public void ChangeCameraType(int newMode)
    {
        // Casts the int straight to MyCameraType (0 None, 1 OrbitTarget, 2 ViewRotation);
        // CaptureInput replaces the value with ViewRotation on the next frame.
        defaultCameraType = (MyCameraType)newMode;
    }

    // Get the current transition volume the player is in.
    public int GetCameraTransition()
    {
        return transitionVol;
    }

    // Get the current camera volume the player is in
    public int GetCameraVolume()
    {
        return cameraVol;
    }

    // Change the player's position inside of a transition volume.
    public void SetTransitionVolumePosition(float positionInTransition)
    {
        // Only stores the value; LateUpdate and the transition lerp read it each frame, and
        // LerpTransitionVolumePosition eases toward it.
        transitionVolPos = positionInTransition;
    }

    // If the player is in the output zoom, the camera will lerp quickly to the closest of the two camera sets.
    public void SetClosestSetInTransition(bool closer)
    {
        // Read once when a transition's PrepareDynamicOffset starts, to choose which end adapts;
        // later changes matter only for the next transition.
        closerToFirstSet = closer;
    }

    #region Zoom Out

    /// <summary>
    /// Returns true if the camera can zoom out. False if in a forbidden volume or lerping FOV.
    /// </summary>
    public bool GetCanZoomOut()
    {
        // Zoom-out is allowed when the last plain volume permits it and no FOV lerp is running.
        return (!ignoreZoomOutVolume && !lerpingFOV);
    }

    // Set camera zooming out state.
    public void SetZoomOutState(bool zooming)
    {
        // LateUpdate eases the extra zoom offset toward its goal while true and back to zero while
        // false.
        zoomingOut = zooming;
    }

    public void SetAdaptingZoom(bool b)
    {
        adaptingZoom = b;
    }

    // Exit zoom out state.
    public void ResetZoomOut()
    {
        // Drops the extra zoom offset at once instead of easing it back.
        zoomingOut = false;
        zoomOutExtraOffset = Vector3.zero;
    }

    // Stops the camera's lerping routine.
    public void StopZoomOutCoroutine()
    {
        if (camZoomOut != null)
        {
            // Forwards to the zoom-out manager when one is assigned and does nothing otherwise.
            camZoomOut.StopZoomOutCoroutine();
        }
    }

    // Change the state of the script's lerping fov state (is it lerping or not?)
    public void SetLerpingFOV(bool b)
    {
        lerpingFOV = b;
    }

    #endregion

    private void ResetViewRotation()
    {
        viewRotationVerticalAngle = 0;
        viewRotationHorizontalAngle = 0;
    }

    // Get and set the camera target reference of the camera
    public void SetCameraTargetReference(GameObject ct)
    {
        cameraTargetReference = ct;
    }

    public void SetStartedInInitialCutscene(bool newState)
    {
        // Makes the next SetCameraVolume take the cutscene path: a plain volume initializes
        // directly from its set with no 20-unit placement and no instant lerp.
        startedOnInitialCutscene = newState;
    }

    public void SetCameraInitialPositionIsSet(bool newState)
    {
        // Setting false pauses LateUpdate and makes the next SetCameraVolume place the camera
        // afresh.
        cameraInitialPositionIsSet = newState;
    }

    public void SetUserSpeedMultiplier(float m)
    {
        // Scales both view-rotation rates; 2 with viewRotationSpeed 2 gives a rate of 4 per
        // second.
        userSpeedMultiplier = m;
    }

    public void SetInvertedXAxis(bool inv)
    {
        // Flips the sign of the horizontal view-rotation goal; SetInvertedYAxis does the same for
        // the vertical one.
        invertedX = inv;
    }

    public void SetInvertedYAxis(bool inv)
    {
        invertedY = inv;
    }

    #endregion

    ///
    /// \brief The camera set class. This is what all camera sets in SO get, including transition sets.
    ///
    [System.Serializable]
    public class CameraSet
    {
        /// <summary>
        /// The position of the camera in relation to target's position (longitude).
        /// </summary>
        public float cameraLongitude;
        /// <summary>
        /// The position of the camera in relation to target's position (latitude).
        /// </summary>
        public float cameraLatitude;
        /// <summary>
        /// The position of the target in relation to player's position (longitude).
        /// </summary>
        public float targetLongitude;
        /// <summary>
        /// The position of the target in relation to the player's position (latitude).
        /// </summary>
        public float targetLatitude;
        /// <summary>
        /// Camera Z Rotation (in degrees).
        /// </summary>
        public float zRotation;
        /// <summary>
        /// Set volume's up axis.
        /// </summary>
        public EtherbornUtils.Direction volumeUpAxis = EtherbornUtils.Direction.Y_Positive;
        /// <summary>
        /// Distance from camera to target object.
        /// </summary>
        public float cameraDistance = 10;
        /// <summary>
        /// Distance from target to player.
        /// </summary>
        public float targetDistance = 1;
        /// <summary>
        /// How fast should the camera arrive to its destination after entering a volume.
        /// </summary>
        public float entrySpeed = 1;
        /// <summary>
        /// The animation curve of the camera when entering volumes.
        /// </summary>
        public AnimationCurve entrySpeedCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        /// <summary>
        /// Determines whether the player can change camera view (rotate) with player input.
        /// </summary>
        public bool allowViewRotationOnThisVolume = true;
        /// <summary>
        /// Determines whether the player can zoom out of the current camera set.
        /// </summary>
        public bool allowZoomOutOnThisVolume = true;
    }

    ///
    /// \brief A transition camera set. Only used for setting transitions, and it's composed simply by two volumes (as CameraSet).
    ///        Because instead of storing two volumes directly, it stores an index of the array instead.
    ///
    [System.Serializable]
    public class TransitionCameraSet
    {
        /// <summary>
        /// The first camera set inside this transition camera set.
        /// </summary>
        public int firstCameraSet;
        /// <summary>
        /// The second camera set inside this transition camera set.
        /// </summary>
        public int secondCameraSet;
        /// <summary>
        /// The animation that is played when the player moves around in this transition volume.
        /// </summary>
        public AnimationCurve transitionSpeedCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    }
}
