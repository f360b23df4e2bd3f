using UnityEngine;

// Class that updates the behavior of a regular horizontal platform
public class MovingPlatform : MonoBehaviour
{
	public enum MovementType { constantSpeed, constantDuration }; // Types for slow constant motion.	
	public Transform platform; // The platform's own transform.	
	public float velocity = 1f; // The speed of motion, in units per-second.		
	public AnimationCurve movementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f); // The path of motion to follow.		
	public Transform[] positions; //Array of platform positions.
	public MovementType movementType;
	private int origin, dest;
	float t = 0;

	private void OnDrawGizmos()
	{
		for(int i = 0; i < positions.Length; i++)
		{
			if (i == 0)	{
				Gizmos.color = Color.green;
			} else 
			{
				Gizmos.color = Color.blue;
			}
			Gizmos.DrawWireCube(positions[i].position, platform.localScale);
		}
	}

	/// <summary>
	/// When t passes 1, the leg is finished and the next leg starts from the next position. The
	/// overshoot beyond 1 is dropped.
	/// </summary>
	void CheckAnimationEnd()
	{
		if(t > 1)
		{
			t = 0;
			origin++;
		}
	}

	// Use this for initialization
	void Start ()
	{
		t = 0;
        origin = 0;
        dest = origin + 1;
		// At least two positions are needed. With one, origin and dest are both 0 and the platform
		// stays still.
		platform.transform.position = positions[0].position;
	}
	
	// Update is called once per frame
	void Update ()
	{

		//Check end of platform array
		if(origin == positions.Length)
			origin = 0;

		dest = origin + 1;

		if(dest == positions.Length)
			dest = 0;

		platform.transform.position = Vector3.Lerp(positions[origin].position, positions[dest].position, movementCurve.Evaluate(t));

		float speed;

		if (movementType == MovementType.constantSpeed) 
		{
			// For constantSpeed, t is a fraction of the leg, so velocity divided by the leg length
			// gives units per second. For example, velocity 2 on a 10-unit leg gives t += 0.2 per
			// second, so the leg takes 5 seconds. Two coincident points divide by zero.
			float distance = (positions[dest].position - positions[origin].position).magnitude;
			speed = velocity / distance;
		} 
		else if (movementType == MovementType.constantDuration)
		{
			speed = velocity;
		}
		else 
		{
			speed = 0;
		}

		// Checked before the increment, so t may show slightly past 1 for one frame. The curve is
		// evaluated before the reset.
		CheckAnimationEnd();

		t += speed * Time.deltaTime;
	}
}
