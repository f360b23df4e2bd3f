using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Like CameraTransition, but the target set depends on whether the player's gravity matches
/// firstGravity or secondGravity.
/// </summary>
public class CameraTransitionAlt : MonoBehaviour
{
	private CameraMovement cam;
	public EtherbornUtils.Direction firstGravity;
	public int firstTargetCameraTransition; //target cameraSet to make transition
	public EtherbornUtils.Direction secondGravity;
	public int secondTargetCameraTransition; //target cameraSet to make transition
	/// <summary>
	/// Holds its last value when gravity matches neither, and starts at 0 before any match.
	/// </summary>
	private int currentTargetCameraTransition; //target cameraSet to make transition
	[Header("Transition direction:")]
	public bool transitionX;
	public bool transitionY;
	public bool transitionZ;

	private bool sameGravity;

	[Header("Gizmo options:")]
	public bool solidColor;
	[HideInInspector] public float pos; //position from trigger's beggin to end
	[HideInInspector]public bool closerTo1;

	//transition only on certain gravities
	[Header("Transition only on checked gravities:")]
	public bool xPositive = true;
	public bool yPositive = true;
	public bool zPositive = true;
	public bool xNegative = true;
	public bool yNegative = true;
	public bool zNegative = true;
	List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();

	#region DEBUG Only!!!
	void OnDrawGizmos() //Outputs CameraSets in the editor
	{
		Gizmos.matrix = transform.localToWorldMatrix;

		//draw cube gizmo with set color
		if (solidColor)
		{
			Gizmos.color = new Color(1, 0.92f, 0.016f, 0.3f);
			Gizmos.DrawCube(GetComponent<BoxCollider>().center, GetComponent<BoxCollider>().size);
		}

		//draw cube gizmo as lines with set color
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(GetComponent<BoxCollider>().center, GetComponent<BoxCollider>().size);
	}

	void OnDrawGizmosSelected() //Outputs CameraSets in the editor
	{
		Gizmos.matrix = transform.localToWorldMatrix;

		//select trigger with white color
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube(GetComponent<BoxCollider>().center, GetComponent<BoxCollider>().size);
	}
	#endregion

	/// <summary>
	/// Resolved in Start, once the scene's camera is linked, before the first trigger step.
	/// </summary>
	void Start()
	{
		if (man.cameraManager.cameraMovementComponent == null)
		{
			man.cameraManager.AssignCam();
		}

		if (man.cameraManager.cameraMovementComponent != null)
		{
			cam = man.cameraManager.cameraMovementComponent;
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

	void OnTriggerStay(Collider other) //Defines the CameraSet to Transit from when player is inside the trigger areas
	{
		// Matches the player by object name rather than by tag, unlike the other trigger scripts.
		if (other.gameObject.name == "Player" && EtherbornUtils.IsPlayerInGravities(checkedGravities))
		{
			if (other.GetComponent<PlayerManager>().GetGravity(false) == firstGravity) //primeira gravidade
			{
				currentTargetCameraTransition = firstTargetCameraTransition;
			}
			else if (other.GetComponent<PlayerManager>().GetGravity(false) == secondGravity) //segunda gravidade
			{
				currentTargetCameraTransition = secondTargetCameraTransition;
			}

			// Transita a camera para a posicao do que o player quer
			if (transitionX)
			{
				transitionY = transitionZ = false;
				// Same 90% span mapping as CameraTransition: with size.x 10, a player 4.5 units
				// past centre gives pos 1.
				pos = (man.player.transform.position.x - (transform.position.x - GetComponent<BoxCollider>().size.x * 0.9f / 2)) / (GetComponent<BoxCollider>().size.x * 0.9f);
			}
			else if (transitionY)
			{
				transitionX = transitionZ = false;
				pos = (man.player.transform.position.y - (transform.position.y - GetComponent<BoxCollider>().size.y * 0.9f / 2)) / (GetComponent<BoxCollider>().size.y * 0.9f);
			}
			else if (transitionZ)
			{
				transitionX = transitionY = false;
				pos = (man.player.transform.position.z - (transform.position.z - GetComponent<BoxCollider>().size.z * 0.9f / 2)) / (GetComponent<BoxCollider>().size.z * 0.9f);
			}

			else
			{
				pos = 0;
			}

			// Doesn't let the position go below 0 or over 1
			if (pos > 1)
			{
				pos = 1;
			}
			else if (pos < 0)
			{
				pos = 0;
			}

			// Exactly halfway sets closerTo1 to true.
			if (1 - pos >= pos)
			{
				closerTo1 = true;
			}
			else
			{
				closerTo1 = false;
			}

			cam.SetClosestSetInTransition(closerTo1);

			cam.SetTransitionVolumePosition(pos); //actualiza a posicao do jogador na transicao
			cam.SetCameraVolume(currentTargetCameraTransition, true);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.name == "Player")
		{
			// Compares against the target picked at the last stay, so a gravity change since then
			// affects whether the reset happens.
			if (cam.GetCameraTransition().Equals(currentTargetCameraTransition))
			{
				cam.SetCameraVolume(0, true);
			}
		}
	}
}
