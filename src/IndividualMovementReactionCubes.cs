/*
 * Moves each child of cubes between matching start and end markers when the player comes near.
 * Start pairs the three hierarchies by child index and places every cube at its start marker.
 * Update checks a third of the cubes each frame. It flips a cube between state 0 (heading to
 * start) and state 1 (heading to end) based on the trigger volume, the player's gravity and
 * IsNear, then picks that cube's markers and speed. CalculatePosition runs for every cube every
 * frame and eases it along movementCurve while t runs from 0 to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class IndividualMovementReactionCubes : MonoBehaviour
{

	/// <summary>
	/// Real is the 3D distance from a point on the player to a marker; Projected drops the world
	/// axis closest to this object's up and measures in the other two.
	/// </summary>
	public enum DistanceType
	{
		Real = 0,
		Projected = 1
	}

	//////////////////////////////////////////////////////////////////////////////////////
	/// CUBES STUFF
	//////////////////////////////////////////////////////////////////////////////////////
	public Transform cubes;								// Transform containing all the cubes
	public Transform startPositions;                    // Start positions
	public Transform endPositions;						// End positions
	private Transform[] cubesArray;						// Array of the cubes
	private Transform[] startPositionsArray;			// Array of the start positions
	private Transform[] endPositionsArray;              // Array of the end positions
	private Transform[] starts;							// Start position
	private Transform[] ends;							// End position
	private int numberOfCubes;

	/// DETECTION
	private Vector3 playerCenter;
	public float nearDistance = 10f;
	public DistanceType distanceType;
	private Vector3 targetPosition;             // Position between start and end
	private float positionLerpSpeed;
	public float positionLerpSpeedNear = 5f;
	public float positionLerpSpeedFar = 5f;
	private bool playerIsInsideVolume;

	public bool addRandomizationToSpeed;

	[Range(0, 1)]
	public float randomizationFactor = 0.5f;

	/// SOUND
	public bool playAudio = true;
	private bool[] audioHasPlayed;

	[Header("React only on these Player gravities:")]

	public bool xPositive = true;
	public bool yPositive = true;
	public bool zPositive = true;
	public bool xNegative = true;
	public bool yNegative = true;
	public bool zNegative = true;
	/// <summary>
	/// Filled once in Start from the six flags, and handed to IsPlayerInGravities in Update.
	/// </summary>
	private List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();

	/// STATE SYSTEM
	private int[] state;
	public bool nearStartPosition = true;
	public bool nearEndPosition;
	public bool keepCubesAtEndState;
	private bool[] animationIsPlaying;
	/// <summary>
	/// Set when a cube changes state mid-move; CalculatePosition then lerps from
	/// interrumpedNewStarts instead of the start marker, so the cube turns back from where it
	/// stands instead of jumping.
	/// </summary>
	private bool[] animationInterrumped;
	private Vector3[] interrumpedNewStarts;
	/// MOVEMENT CONTROLLERS
	public AnimationCurve movementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1); // Use a curve for the speeds of movement
	/// <summary>
	/// Per-cube progress through movementCurve, advanced by speed times deltaTime and reset when a
	/// move ends or is interrupted.
	/// </summary>
	private float[] t;
	private bool[] near;

	/// <summary>
	/// Becomes true only when a cube reaches its end marker with keepCubesAtEndState on; from then
	/// Update never switches that cube's state again.
	/// </summary>
	private bool[] activatedCubesArray;
	private float[] cubeNearSpeeds;
	private float[] cubeFarSpeeds;

	/// <summary>
	/// Cube i is examined only on frames where frameCount % 3 equals i % 3; e.g. on frame 7 cubes
	/// 1, 4, 7 and so on are checked.
	/// </summary>
	private const byte BLOCK_FRAME_COUNT_DISTRIBUTION = 3;
	private static int frameActive = 1;

	[Header("DEBUG:")]
	public bool showPositionGizmos = true;
	public bool onlyShowGizmosOnSelected = true;

	/// <summary>
	/// Draws green wire boxes at start markers and blue ones at end markers, sized by each cube's
	/// local scale, when gizmos are not limited to selection.
	/// </summary>
	private void OnDrawGizmos()
    {
		if (showPositionGizmos && !onlyShowGizmosOnSelected)
        {
			if (startPositions != null)
			{
				Gizmos.matrix = Matrix4x4.TRS(startPositions.position, startPositions.rotation, startPositions.lossyScale);
				for (int i = 0; i < cubes.childCount; i++)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawWireCube(startPositions.GetChild(i).localPosition, cubes.GetChild(i).localScale);
				}
			}
			if (endPositions != null)
			{
				Gizmos.matrix = Matrix4x4.TRS(endPositions.position, endPositions.rotation, endPositions.lossyScale);
				for (int i = 0; i < cubes.childCount; i++)
				{
					Gizmos.color = Color.blue;
					Gizmos.DrawWireCube(endPositions.GetChild(i).localPosition, cubes.GetChild(i).localScale);
				}
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		if (showPositionGizmos && onlyShowGizmosOnSelected)
		{
			if (startPositions != null)
			{
				Gizmos.matrix = Matrix4x4.TRS(startPositions.position, startPositions.rotation, startPositions.lossyScale);
				for (int i = 0; i < cubes.childCount; i++)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawWireCube(startPositions.GetChild(i).localPosition, cubes.GetChild(i).localScale);
				}
			}
			if (endPositions != null)
			{
				Gizmos.matrix = Matrix4x4.TRS(endPositions.position, endPositions.rotation, endPositions.lossyScale);
				for (int i = 0; i < cubes.childCount; i++)
				{
					Gizmos.color = Color.blue;
					Gizmos.DrawWireCube(endPositions.GetChild(i).localPosition, cubes.GetChild(i).localScale);
				}
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Only a collider whose object is named exactly Player toggles the volume flag.
		if (other.name == "Player")
		{
			playerIsInsideVolume = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.name == "Player")
		{
			playerIsInsideVolume = false;
		}
	}

	void Start()
	{
		numberOfCubes = cubes.childCount;
		cubesArray = new Transform[numberOfCubes];
		startPositionsArray = new Transform[numberOfCubes];
		endPositionsArray = new Transform[numberOfCubes];
		audioHasPlayed = new bool[numberOfCubes];
		state = new int[numberOfCubes];
		animationIsPlaying = new bool[numberOfCubes];
		animationInterrumped = new bool[numberOfCubes];
		interrumpedNewStarts = new Vector3[numberOfCubes];
		t = new float[numberOfCubes];
		starts = new Transform[numberOfCubes];
		ends = new Transform[numberOfCubes];
		near = new bool[numberOfCubes];
		activatedCubesArray = new bool[numberOfCubes];
		cubeNearSpeeds = new float[numberOfCubes];
		cubeFarSpeeds = new float[numberOfCubes];

		for (int i = 0; i < numberOfCubes; i++)
		{
			cubesArray[i] = cubes.GetChild(i);
			startPositionsArray[i] = startPositions.GetChild(i);
			endPositionsArray[i] = endPositions.GetChild(i);
			cubesArray[i].position = startPositionsArray[i].position;
			audioHasPlayed[i] = false;
			activatedCubesArray[i] = false;
			positionLerpSpeed = cubeFarSpeeds[i];

			// States
			state[i] = 0;
			near[i] = false;
			t[i] = 0;
			// SetIndividualCubeState also rolls this cube's speeds and marks its animation as
			// playing, which the next line clears so cubes stay put at load.
			SetIndividualCubeState(i, state[i]);
			animationIsPlaying[i] = false;
			animationInterrumped[i] = false;
		}

		playerIsInsideVolume = false;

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

	void Update()
	{
		// We first need to check the state of the individual cubes
		// Also we do this over 3 frames, so we don't have all the cubes checking states each frame
		frameActive = Time.frameCount % BLOCK_FRAME_COUNT_DISTRIBUTION;
		for (int i = 0; i < numberOfCubes; i++)
        {
            if (i % BLOCK_FRAME_COUNT_DISTRIBUTION == frameActive)
            {
				// FAR STATE
				if (state[i] == 0)
				{
					// A far cube can turn near only while the player is inside the trigger and in
					// one of the allowed gravities.
					if (playerIsInsideVolume && EtherbornUtils.IsPlayerInGravities(checkedGravities))
					{
						CheckPlayerIsNearCube(i);

						// Turn on as long as cubes didn't already turned on
						if (!activatedCubesArray[i] && near[i])
						{
							SetIndividualCubeState(i, 1);
						}
					}
				}
				// NEAR STATE
				else if (state[i] == 1)
				{
					CheckPlayerIsNearCube(i);

					// A near cube returns to far as soon as any of the three conditions fails,
					// unless it has been locked at its end.
					if (!activatedCubesArray[i] && (!playerIsInsideVolume || !EtherbornUtils.IsPlayerInGravities(checkedGravities) || !near[i]))
					{
						SetIndividualCubeState(i, 0);
					}
				}

				// Check cubes actual state and set position accordingly
				if (state[i] == 1)
				{
					starts[i] = startPositionsArray[i];
					ends[i] = endPositionsArray[i];
					positionLerpSpeed = cubeNearSpeeds[i];
					// The moving sound plays once at the end marker when a cube goes near; the far
					// branch resets the flag so the next approach plays it again.
					if (playAudio && !string.IsNullOrEmpty(man.fmodEventsManager.general.movingCube) && !audioHasPlayed[i])
					{
						man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.general.movingCube, ends[i].position);
						audioHasPlayed[i] = true;
					}
				}
				else if (state[i] == 0)
				{
					starts[i] = endPositionsArray[i];
					ends[i] = startPositionsArray[i];
					positionLerpSpeed = cubeFarSpeeds[i];
					audioHasPlayed[i] = false;
				}
			}

			// Calculate cubes position
			CalculatePosition(i);
		}
    }

	private void CalculatePosition(int i)
	{
		// Only moving cubes are repositioned; an idle cube keeps its last position.
		if (animationIsPlaying[i])
		{
			if (!animationInterrumped[i])
			{
				cubesArray[i].position = Vector3.Lerp(starts[i].position, ends[i].position, movementCurve.Evaluate(t[i]));
			}
			else
			{
				cubesArray[i].position = Vector3.Lerp(interrumpedNewStarts[i], ends[i].position, movementCurve.Evaluate(t[i]));
			}

			// End animation
			if ((cubesArray[i].position - ends[i].position).sqrMagnitude < 0.0001f)
			{
				cubesArray[i].position = ends[i].position;
				if (ends[i] == endPositionsArray[i] && keepCubesAtEndState)
				{
					activatedCubesArray[i] = true;
				}

			}


			CheckAnimationEnd(i);
			// With speed 5 at 60 frames per second, t grows about 0.083 per frame, so a move lasts
			// about 0.2 s.
			t[i] += positionLerpSpeed * Time.deltaTime;
		}
	}

	private void CheckPlayerIsNearCube(int i)
	{
		// Check only for near volumes created at position A
		if (nearStartPosition)
		{
			near[i] = IsNear(startPositionsArray[i], nearDistance);
		}
		// Check only for near volumes created at position B
		else if (nearEndPosition)
		{
			near[i] = IsNear(endPositionsArray[i], nearDistance);
		}
		// Default - check for near volume at position A
		else 
		{
			near[i] = IsNear(startPositionsArray[i], nearDistance);
		}
	}

	private void SetIndividualCubeState(int i, int s)
    {
		state[i] = s;
		// Add some randomization of movement
		float randomization = Random.Range(0, positionLerpSpeedNear * randomizationFactor);
		cubeNearSpeeds[i] = positionLerpSpeedNear + (addRandomizationToSpeed ? randomization : 0f);
		cubeFarSpeeds[i] = positionLerpSpeedFar + (addRandomizationToSpeed ? randomization : 0f);

		// Changing state mid-move restarts t from the cube's current position instead of starting
		// a new animation.
		if (animationIsPlaying[i])
		{
			animationInterrumped[i] = true;
			t[i] = 0;
			interrumpedNewStarts[i] = cubesArray[i].position;
		}
		else
		{
			TriggerIndividualAnimation(i);
		}
	}

    /// <summary>
    /// Same state switch for every cube at once, but the speeds rolled earlier are kept.
    /// </summary>
    private void SetCubesState(int s)
	{
		for (int i = 0; i < numberOfCubes; i++)
		{
			state[i] = s;
			if (animationIsPlaying[i])
			{
				animationInterrumped[i] = true;
				t[i] = 0;
				interrumpedNewStarts[i] = cubesArray[i].position;
			}
			else
			{
				TriggerIndividualAnimation(i);
			}
		}
	}

    private void TriggerIndividualAnimation(int i)
	{
		animationIsPlaying[i] = true;
	}

	void CheckAnimationEnd(int i)
    {
		// End animation
		if (t[i] > 1)
		{
			t[i] = 0;
			animationIsPlaying[i] = false;
			animationInterrumped[i] = false;
		}
	}

	// Check cubes and object that the cubes need to reference

	bool IsNear(Transform obj, float distance)
	{
		// Compares the player to a marker by squared distance under the chosen DistanceType.
		bool isNear;
		Vector3 diferenceVector = Vector3.zero;

		switch(distanceType)
        {
			case DistanceType.Real:
				// Measures from a point raised along the player's normal by playerCenter.y times
				// the player's Y scale, not from the player's pivot.
				Vector3 playerCenterWorldSpace = man.player.transform.position + man.playerManager.GetNormal() * playerCenter.y * man.player.transform.localScale.y;
				diferenceVector = playerCenterWorldSpace - obj.position;
				break;
			case DistanceType.Projected:
				diferenceVector = Vector2.zero;
				// E.g. when this object's up is closest to the Y axis, only X and Z differences
				// count; if no branch matches, the difference stays zero and the cube counts as
				// near.
				Vector3 objClosestCardinalAxisNormal = EtherbornUtils.ClosestCardinalAxis(transform.up);
				if (objClosestCardinalAxisNormal == Vector3.right || objClosestCardinalAxisNormal == -Vector3.right)
				{
					diferenceVector = new Vector2(man.player.transform.position.y - obj.position.y, man.player.transform.position.z - obj.position.z);
				}
				else if (objClosestCardinalAxisNormal == Vector3.up || objClosestCardinalAxisNormal == -Vector3.up)
				{
					diferenceVector = new Vector2(man.player.transform.position.x - obj.position.x, man.player.transform.position.z - obj.position.z);
				}
				else if (objClosestCardinalAxisNormal == Vector3.forward || objClosestCardinalAxisNormal == -Vector3.forward)
				{
					diferenceVector = new Vector2(man.player.transform.position.x - obj.position.x, man.player.transform.position.y - obj.position.y);
				}

				break;
			default:
				playerCenterWorldSpace = man.player.transform.position + man.playerManager.GetNormal() * playerCenter.y * man.player.transform.localScale.y;
				diferenceVector = playerCenterWorldSpace - obj.position;
				break;
		}

		// Squared comparison avoids a square root; nearDistance 10 means within 100 squared units.
		if (diferenceVector.sqrMagnitude <= (distance * distance))
		{
			isNear = true;
		}
		else
		{
			isNear = false;
		}

		return isNear;

	}

}
