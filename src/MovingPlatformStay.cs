using UnityEngine;

// Class that makes the player move with a maze platform while standing on it
public class MovingPlatformStay : MonoBehaviour {

	bool hasMadeContact;

	public Transform playerPlatformParent;

	void Start()
	{
		hasMadeContact = false;
	}

	void OnCollisionEnter(Collision col)
	{
		// Any collision counts, not only the player's. The flag is only cleared by the player
		// leaving.
		hasMadeContact = true;
	}
		
	/// <summary>
	/// The player is parented only after physical contact, so entering the trigger from the side
	/// does not carry them.
	/// </summary>
	void OnTriggerStay(Collider obj)
	{
		//Checks if the player has made contact with the maze platform and if the platform is correct.
		if (obj.name == "Player" && hasMadeContact && obj.transform.parent != playerPlatformParent)
		{
			//Adds the player condition to move with the platform.
			obj.transform.SetParent(playerPlatformParent);
		}
	}

	void OnTriggerExit(Collider obj)
	{
		if (obj.name == "Player")
		{
			//Handles player to not be a child of the maze.
			obj.transform.SetParent(null);
			// The flag is cleared so the next ride needs a fresh contact.
			hasMadeContact = false;
		}
	}


}
