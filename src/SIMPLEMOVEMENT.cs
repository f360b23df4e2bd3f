/*
 * Moves this object across the ground plane from Rewired axis input, relative to the camera named
 * Main Camera, after first placing it at a fixed height.
 */
using UnityEngine;
using UnityEngine.Events;
using Rewired;

public class SIMPLEMOVEMENT : MonoBehaviour
{
       float horizontal;
       float vertical;
       Transform cam;
       public float movementSpeed = 0.1f;
       public float height = 0.5f;
       int playerId = 0; // The Rewired player id of this character

       private Player rewiredInput; // The Rewired Player

       void Awake()
       {
            rewiredInput = ReInput.players.GetPlayer(playerId);
              cam = GameObject.Find("Main Camera").transform;
              horizontal = transform.position.x;
              vertical = transform.position.z;
              transform.position = new Vector3(horizontal, height, vertical);
       }

       void Update()
       {
              // The step is per frame and not scaled by deltaTime, so full input moves 0.1 units
              // each frame at the default speed.
              horizontal = movementSpeed * rewiredInput.GetAxisRaw("Move Horizontal");
              vertical = movementSpeed * rewiredInput.GetAxisRaw("Move Vertical");

              Vector3 rightVec = cam.transform.right;
              // Forward is flattened onto the horizontal plane, so a tilted camera does not push
              // the object up or down; camera right is used unchanged.
              Vector3 forwardVec =
                     Vector3.ProjectOnPlane(cam.transform.forward, Vector3.up);
              Vector3 translation =
                     horizontal * rightVec + vertical * forwardVec;

              transform.position += translation;
       }
}
