using UnityEngine;

// Class that updates the positions of all pieces of a boss maze
public class MazeMatrixTransforms : MonoBehaviour
{

	public Transform cubes; //A GameObject containing all the moving platforms as children.	
	public Transform startPositions; //A GameObject containing all the starting positions for each moving platform as children in the same order as the cubes GameObject.	
	public Transform endPositions; //A GameObject containing all target positions for each moving platform as children in the same order as the cubes GameObject.	
	Transform[] cubesArray; //An array from the cubes GameObject for faster access when running.	
	Transform[] startPositionsArray; //An array from the startPositions GameObject for faster access when running.	
	Transform[] endPositionsArray; //An array from the endPositions GameObject for faster access when running.	
	Transform[] starts; //An array for all the starting positions that will be updated at runtime based off the distance from the player to a cube.	
	Transform[] ends; //An array for all the target positions that will be updated at runtime based off the distance from the player to a cube.	
	int numberOfCubes; //Temporary variable that gets the number of children in the gameObject cubes.	
	public float nearDistance; //The distance that, when the player is separated from a cube, that cube will start to move to its target position.	
	Vector3 targetPosition; //The position that a cube wants to be in.	
	public float positionLerpSpeedNear; //How quickly a cube will reach its target position if the player is near.
	public float positionLerpSpeedFar; //How quickly a cube will reach its target position if the player is far.
	float positionLerpSpeed; //The quickness of a cube reaching its target positions.
	AudioSource au; //Cube platforms moving through paths audio;
	bool[] audioHasPlayed; //Boolean for knowing if there's already an audio played for that cube at the moment.
	bool isNearGroup; //Boolean that responsible for triggering behavior for near platforms

	void OnDrawGizmos()
	{
		for (int i = 0; i < cubes.childCount; i++)
		{
			//Start.
			Gizmos.color = Color.green;
			Gizmos.DrawWireCube(startPositions.GetChild(i).position, startPositions.localScale);

			//End.
			Gizmos.color = Color.blue;
			Gizmos.DrawWireCube(endPositions.GetChild(i).position, endPositions.localScale);
		}
	}

	void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            isNearGroup = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            isNearGroup = false;
        }
    }

	//Gets if the player is near the platform.
	bool isNear(Transform obj, float distance)
	{
		bool res;

		// The plane is picked from which world axis this object's up vector lies within 45 degrees
		// of, either way. The player offset is then taken in the two axes across that plane.
		Vector2 v = Vector2.zero;
		//YZ plane.
		if (Mathf.Abs(Vector3.Angle(transform.up, Vector3.right)) < 45 || Mathf.Abs(Vector3.Angle(transform.up, Vector3.right)) > 135)
		{
			// Uses "man", which is not declared in this class. The player's position comes from
			// it.
			v = new Vector2(man.player.transform.position.y - obj.position.y, man.player.transform.position.z - obj.position.z);
		}
		//XZ plane.
		else if (Mathf.Abs(Vector3.Angle(transform.up, Vector3.up)) < 45 || Mathf.Abs(Vector3.Angle(transform.up, Vector3.up)) > 135)
		{
			v = new Vector2(man.player.transform.position.x - obj.position.x, man.player.transform.position.z - obj.position.z);
		}
		//XY plane.
		else if (Mathf.Abs(Vector3.Angle(transform.up, Vector3.forward)) < 45 || Mathf.Abs(Vector3.Angle(transform.up, Vector3.forward)) > 135)
		{
			v = new Vector2(man.player.transform.position.x - obj.position.x, man.player.transform.position.y - obj.position.y);
		}

		//Checks with distance suared squares for the closest 2 points.
		if(v.sqrMagnitude <= distance * distance)
		{
			res = true;
		}
		else
		{
			res = false;
		}

		return res;
	}

	// Use this for initialization
	void Start ()
	{
		//Gets the number of platforms in the maze.
		numberOfCubes = cubes.childCount;

		//We initialize different arrays that will be used first:
		cubesArray = new Transform[numberOfCubes];
        startPositionsArray = new Transform[numberOfCubes];
        endPositionsArray = new Transform[numberOfCubes];
		audioHasPlayed = new bool[numberOfCubes];

		//For every platform, we get the childs in the array.
		for (int i = 0; i < numberOfCubes; i++)
        {
			cubesArray[i] = cubes.GetChild(i);
			startPositionsArray[i] = startPositions.GetChild(i);
			endPositionsArray[i] = endPositions.GetChild(i);
			// Every cube snaps to its start point at load, so its scene placement is ignored. The
			// three parents must have matching child counts in the same order, or GetChild throws.
			cubesArray[i].position = startPositionsArray[i].position;
			audioHasPlayed[i] = false;
        }

		isNearGroup = false;

		//Get the audio source in the maze.
		au = GetComponent<AudioSource>();

		//Boolean structure initialization.
		audioHasPlayed = new bool[numberOfCubes];
	}

	// Update is called once per frame
	void Update ()
	{
		//Only works near the maze, reduces too many calculations at once.
		if (isNearGroup)
        {

			//For every platform, let's update the positions:
			for (int i = 0; i < numberOfCubes; i++)
			{
				// Near cubes head to their end point at the near speed. Far cubes head back to
				// their start point at the far speed.
				if (isNear(cubesArray[i], nearDistance))
				{
					//The target is the end position of the platform.
					targetPosition = endPositionsArray[i].position;
					//The speed if near the player will be at the near level.
					positionLerpSpeed = positionLerpSpeedNear;

					//If the audio source is not reproducing and has NOT been set as played the sound, play a sound in that moment.
					if (!au.isPlaying && !audioHasPlayed[i])
					{
						//We play the sound.
						au.PlayOneShot(au.clip, 1);
						//Indicate that the sound has already been played for this cube platform.
						audioHasPlayed[i] = true;
					}
				}
				else
				{
					//The target is the starting position of the platform.
					targetPosition = startPositionsArray[i].position;
					//We reestablish the value when the player is far.
					positionLerpSpeed = positionLerpSpeedFar;
					//The cube's audio has not been played and is not being played.
					audioHasPlayed[i] = false;
				}
				//We update the position.
				cubesArray[i].position = Vector3.Lerp(cubesArray[i].position, targetPosition, positionLerpSpeed * Time.deltaTime);

				//If the position is equal to the desired end position of the platform, set the platform in that position directly.
				if ((cubesArray[i].position - targetPosition).sqrMagnitude < 0.000001f)
					cubesArray[i].position = targetPosition;
			}
		}
		else
        {
			//Dont do anything since the maze is far, and we are calling this method each frame so avoid large number of calculations every frame.
        }
	}
}
