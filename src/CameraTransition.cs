/*
 * A box trigger that, while the player stays inside under one of the enabled gravity directions,
 * measures how far the player has moved across the box along one chosen axis as a 0–1 value. It
 * passes that value, the closerTo1 flag and targetCameraTransition to the CameraMovement obtained
 * from the camera manager. When the player leaves, the camera goes back to volume 0, but only if
 * this trigger's transition is still the active one. The list of allowed gravities is built once
 * in Start from the six flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraTransition : MonoBehaviour
{
	private CameraMovement cam;
	public int targetCameraTransition; //target cameraSet to make transition
	[Header("Transition direction:")]
	public bool transitionX;
	public bool transitionY;
	public bool transitionZ;
	[HideInInspector] public float pos; //position from trigger's beggin to end
	[HideInInspector] public bool closerTo1;

	//transition only on certain gravities
	[Header("Transition only on checked gravities:")]
	public bool xPositive = true;
	public bool yPositive = true;
	public bool zPositive = true;
	public bool xNegative = true;
	public bool yNegative = true;
	public bool zNegative = true;
	List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();

	//visual aid to know where the camera set will be triggered, sed also as a debug tool:
	[Header("Gizmo options:")]
	public bool solidColor = true;
	Color bodyColor = new Color(1, 0.92f, 0.016f, 0.3f), outlineColor = Color.yellow;

	#region DEBUG Only!!!
	void OnDrawGizmos()
	{
		BoxCollider boxCollider;
		// When the object has no BoxCollider the test fails and no gizmo is drawn.
		if (boxCollider = GetComponent<BoxCollider>())
		{
			Gizmos.matrix = transform.localToWorldMatrix;

			//draw cube gizmo with set color
			if (solidColor)
			{
				Gizmos.color = bodyColor;
				Gizmos.DrawCube(boxCollider.center, boxCollider.size);
			}

			//draw cube gizmo as lines with set color
			Gizmos.color = outlineColor;
			Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
		}
	}

	void OnDrawGizmosSelected()
	{
		BoxCollider boxCollider;
		if (boxCollider = GetComponent<BoxCollider>())
		{
			Gizmos.matrix = transform.localToWorldMatrix;

			//select trigger with white color
			Gizmos.color = Color.white;
			Gizmos.DrawWireCube(boxCollider.center, boxCollider.size);
		}
	}
	#endregion

	void Start()
	{
		// The camera manager is asked to assign its camera first if it has none; cam stays null if
		// that still yields nothing.
		if (cam == null)
		{
			if (man.cameraManager.cameraMovementComponent == null)
			{
				man.cameraManager.AssignCam();
			}

			if (man.cameraManager.cameraMovementComponent != null)
			{
				cam = man.cameraManager.cameraMovementComponent;
			}
		}

		if (xPositive)
		{
			checkedGravities.Add(EtherbornUtils.Direction.X_Positive);
		}

		if (yPositive)
		{
			checkedGravities.Add(EtherbornUtils.Direction.Y_Positive);
		}

		if (zPositive)
		{
			checkedGravities.Add(EtherbornUtils.Direction.Z_Positive);
		}

		if (xNegative)
		{
			checkedGravities.Add(EtherbornUtils.Direction.X_Negative);
		}

		if (yNegative)
		{
			checkedGravities.Add(EtherbornUtils.Direction.Y_Negative);
		}

		if (zNegative)
		{
			checkedGravities.Add(EtherbornUtils.Direction.Z_Negative);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Player") &&
			EtherbornUtils.IsPlayerInGravities(checkedGravities))
		{
			// Makes the transition desired
			if (transitionX)
			{
				// If several axis flags are ticked, X wins and the other flags are cleared, so the
				// choice sticks for later steps.
				transitionY = transitionZ = false;
				// The span is 90% of the collider size, centred on the transform position.
				// Example: transform x 10 and size.x 20 give a span of 18 starting at 1, so a
				// player at x 10 gives (10-1)/18 = 0.5.
				pos = (man.player.transform.position.x - (transform.position.x - GetComponent<BoxCollider>().size.x * 0.9f / 2))/(GetComponent<BoxCollider>().size.x * 0.9f);
			}
			else if(transitionY)
			{
				transitionX = transitionZ = false;
				pos = (man.player.transform.position.y - (transform.position.y - GetComponent<BoxCollider>().size.y * 0.9f / 2))/(GetComponent<BoxCollider>().size.y * 0.9f);
			}
			else if(transitionZ)
			{
				transitionX = transitionY = false;
				pos = (man.player.transform.position.z - (transform.position.z - GetComponent<BoxCollider>().size.z * 0.9f / 2))/(GetComponent<BoxCollider>().size.z * 0.9f);
			}
			else
			{
				pos = 0;
			}

			// Doesn't let the position go below 0 or over 1
			if(pos > 1)
			{
				pos = 1;
			}
			else if(pos < 0)
			{
				pos = 0;
			}

			// Example: pos 0.3 gives 0.7 >= 0.3, so closerTo1 is true. Exactly 0.5 also gives
			// true.
			if(1 - pos >= pos)
			{
				closerTo1 = true;
			}
			else
			{
				closerTo1 = false;
			}

			// Position and flag are passed before the volume is set, and all three calls repeat on
			// every physics step while the player is inside.
			cam.SetClosestSetInTransition(closerTo1);

			cam.SetTransitionVolumePosition(pos); //actualiza a posicao do jogador na transicao
			cam.SetCameraVolume(targetCameraTransition, true);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			// Resetting only when this trigger's target is still active keeps a transition set by
			// another trigger since then.
			if (cam.GetCameraTransition().Equals(targetCameraTransition))
			{
				cam.SetCameraVolume(0, true);
			}
		}
	}
}
