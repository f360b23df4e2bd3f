using UnityEngine;
using CjLib;

/// <summary>
/// Third-person orbit camera. The horizontal stick orbits around the target and the vertical stick
/// raises or lowers the height. A sphere cast against camOcclusion pulls the camera in front of
/// walls.
/// </summary>
public class TESTCAMERA2 : MonoBehaviour
{
    [Header("Player to follow")]
    public Transform target; //what the camera is looking at


    [Header("Camera Properties")]
    public float distanceAway = 25;                      //gap between camera and target
    public float minUpDistance = -100;                   //rotate up and down around target								 
    public float maxUpDistance = 100;					//rotates around target

    public float camRotateSpeed = 180;      //speed that the camera rotates at horizontaly (left and right)
    public float smooth = 4;				//the smoothing for the camera, the higher the smoother @default 4
    private float distanceUp;				//the height the camera is above the target
    private float cameraHeight;                  //controller for height when rotating around horizontally
    private float cameraPan;                     //controller for panning left and right when rotating around horizantally
    private float rotateAround;                 //controller for rotating around

    private Vector3 camPosition;						//position of the camera
    private Vector3 camMask;                             //Camera mask to see camera positioning (Debug Tool)
    private Vector3 followMask;                         //position of the mask

    [Header("Layer(s) to include")]
    public LayerMask camOcclusion;                      //What the camera will collide with

    [Header("Collision Sphere Radius")]
    public float sphereRadius = 1f;                     //Camera collision radius

    private RaycastHit hit;
    private float cameraHorizontal;
    private float cameraVertical;
    private float lerpSpeed;

    private int playerId = 0;
    private Rewired.Player rewiredInput;               //rewired player

    void OnDrawGizmos()
    {
        #region Mask Positiong
        Color camMaskColor = Color.blue;                //Color of the mask

        GizmosUtil.DrawLine(target.position, camMask, camMaskColor);             //draws a line to show camera positing
        camMaskColor.a = 0.3f;
        
        GizmosUtil.DrawSphere(transform.position, sphereRadius, 16, 16, camMaskColor, GizmosUtil.Style.SmoothShaded);     //Camera shell for collision
        #endregion
    }
    void Awake()
    {
        
        rewiredInput = Rewired.ReInput.players.GetPlayer(playerId); //Grab the rewired player (from which controller you want to use)
    }


    // Use this for initialization
    void Start()
    {
        // The camera's starting world Y becomes its height above the target. A camera placed at Y
        // 10 starts 10 units above the target, whatever the target's own height.
        distanceUp = transform.position.y;      //grab the hight of the camera
        cameraHeight = 0;                       //controller for the height of the camera when rotate up and down
        rotateAround = 0;                       //controller for angle camera will be around target
        cameraPan = 0;                          //controller for changing where camera is to target when rotating around
    }

    //Late update is called once per frame (after all update functions have been called)
    void LateUpdate()
    {
        cameraHorizontal = rewiredInput.GetAxis("Camera Horizontal");       //Sets the camera rotation via analog
        cameraVertical = rewiredInput.GetAxis("Camera Vertical");


        Vector3 follow = new Vector3(target.position.x, target.position.y, target.position.z);

        // cameraHeight and cameraPan stay 0, so only yaw applies and the rotated vector stays
        // horizontal.
        Quaternion camRot = Quaternion.Euler(cameraHeight, rotateAround, cameraPan);

        Vector3 cameraVector = Vector3.back;
        Vector3 rotatedVector = camRot * cameraVector;
        // Example: with rotateAround 90, Euler(0, 90, 0) * back is (-1, 0, 0). The camera sits 25
        // units toward -X from the target and distanceUp above it.
        camPosition = follow  + Vector3.up * distanceUp + rotatedVector * distanceAway;            //Offsets the camera position so that it has struct and adjusting the camera so it is behind the target
        camMask = follow + Vector3.up * distanceUp + rotatedVector * distanceAway;                  //Position of the camera indicator mask


        // Occlusion must run before smoothing. It may replace camPosition, and it sets the
        // lerpSpeed that SmoothCamMethod uses this frame.
        OccludeRay(ref follow);                                                 // Sets wheter or not it did hit anything

                                                                         //Check prior assigning cam rotation
        SmoothCamMethod();                                                       //Smooth cam is called after we do the logic
        transform.LookAt(target);
        
        
        //Makes cam rotation tocus around target still
        if (rotateAround > 360)                                                 //World rotation is limited to 360 then reset
        {
            rotateAround = 0;
        }
        else if (rotateAround < 0)
        {
            rotateAround = rotateAround + 360;
        }

        // camRotateSpeed is degrees per second for yaw and also units per second for height.
        rotateAround = rotateAround - cameraHorizontal * camRotateSpeed * Time.deltaTime;
        distanceUp = distanceUp + cameraVertical * camRotateSpeed * Time.deltaTime;
        distanceUp = Mathf.Clamp(distanceUp, minUpDistance, maxUpDistance);


    }

    void SmoothCamMethod()
    {
        // lerpSpeed is set only in OccludeRay and is 0 until it first runs.
        transform.position = Vector3.Lerp(transform.position, camPosition, Time.deltaTime * lerpSpeed);
    }

    void OccludeRay(ref Vector3 targetFollow)
    {
        RaycastHit raycastHit;                                      //What the raycast will hit
        raycastHit = new RaycastHit();

        //Camera occlusion via spherecast
        Vector3 start = targetFollow;
        // The cast starts at the target's pivot and runs toward the unoccluded camera spot, height
        // included.
        Vector3 direction = camMask - targetFollow;




        float targetDistance = direction.magnitude;                 // Get the magnitude of the direction vector
        if (Physics.SphereCast(start, sphereRadius, direction.normalized, out raycastHit, targetDistance, camOcclusion))
        {
            // Doubling the speed gets the camera in front of a wall faster.
            lerpSpeed = smooth * 2;
            // Only X and Z move, to the hit point pushed out by the radius along the horizontal
            // part of the normal. The unoccluded height is kept.
            camPosition = new Vector3(raycastHit.point.x + raycastHit.normal.x * sphereRadius, camPosition.y, raycastHit.point.z + raycastHit.normal.z * sphereRadius);
        }
        else
        {
            lerpSpeed = smooth;
        }
    }
}
