using UnityEngine;

// Class that updates the appearance of a panel for a given target
public class PopUpPanel : MonoBehaviour {

	public GameObject target; //The target GameObject.	
	private ItemFloatSpin targetScript; //The ItemFloatSpin script of the target.	
	public float speed; //A multiplier for the speed of the animation.
	Vector3 scaleUp; //The maximum size of the target.
	Vector3 scaleDown; //The minimum size of the target.
	Vector3 positionUp; //The maximum position of the target.
	Vector3 positionDown; //The minimum position of the target.
	float t; //Time variable used to lerp animation	
	int state; //State variable 1 for up 0 for down.	
	bool animationIsPlaying; //Flag to see if the script should go to the update function or not.	
	bool triggerAnimation; //Flag to transform the animation.

	void Awake()
	{
		// These are local to the target's parent. The panel moves from y 2 to y 5 while it grows
		// tenfold.
		positionUp = new Vector3(0, 5f, 0); //Change y to your desired final height
		positionDown = new Vector3(0, 2f, 0); //Change y to your desired final height
		scaleUp = new Vector3(0.02f, 0.02f, 0.02f); //Z value needs same scale as X and Y
		scaleDown = new Vector3(0.002f, 0.002f, 0.002f);
		state = 0;
		triggerAnimation = false;

		animationIsPlaying = false;
		target.transform.localPosition = positionDown;
		target.transform.localScale = scaleDown;
		//We get the reference to the itemFloatSpin component and turn it off.
		targetScript = target.GetComponent<ItemFloatSpin>();
		// ItemFloatSpin stays off until the panel is fully up. The target must have the component,
		// or this throws.
		targetScript.enabled = false;
	}

	//Check is the player is on the trigger zone.
	void OnTriggerEnter(Collider other)
	{
		//If there was a collider and it was the player.
		if (other.name == "Player")
		{
			//Trigger the animation.
			TriggerAnimation();
		}
	}

	//Check is the player has left the trigger zone.
	void OnTriggerExit(Collider other)
	{
		//If there was a collider and it was the player.
		if (other.name == "Player")
		{
			//Trigger the animation.
			TriggerAnimation();
		}
	}

	/// <summary>
	/// Both enter and exit call this. The direction is taken from state, so each call plays
	/// whichever way is opposite to the last finished one.
	/// </summary>
	public void TriggerAnimation()
	{
		if (animationIsPlaying)
		{
			triggerAnimation = !triggerAnimation;
			return;
		}
		animationIsPlaying = true;
		
		//If the panel is up.
		if (state == 1)
		{
			targetScript.enabled = false;
		}
	}

	//Obtenemos el estado de la animación.
	public int GetState()
	{
		return state;
	}

	//Check the animation end.
	void checkAnimationEnd()
	{
		// state flips only when the animation completes. A trigger during playback does not
		// reverse mid-way.
		if (t > 1)
		{
			t = 0;

			if (state == 0)
			{
				state = 1;
				//The panel is up, so the target script is turned on.
				targetScript.enabled = true;
			}
			else if (state == 1)
			{
				state = 0;
			}
			animationIsPlaying = false;
		}
	}

	// Update is called once per frame
	void Update()
	{		
		if (triggerAnimation && !animationIsPlaying)
		{
			TriggerAnimation();
			triggerAnimation = false;
		}

		if (animationIsPlaying)
		{
			if (state == 0)
			{
				//We update the position and the scale using lerp to apply the easing function.
				target.transform.localPosition = Vector3.Lerp(positionDown, positionUp, t * t * t *
					(t * (6f * t - 15f) + 10f));
				//We update the scale.
				target.transform.localScale = Vector3.Lerp(scaleDown, scaleUp, t * t * t *
					(t * (6f * t - 15f) + 10f));
			}
			else if (state == 1)
			{
				//We update the position and the scale using lerp to apply the easing function.
				target.transform.localPosition = Vector3.Lerp(positionUp, positionDown, t * t * t *
					(t * (6f * t - 15f) + 10f));
				//We update the scale.
				target.transform.localScale = Vector3.Lerp(scaleUp, scaleDown, t * t * t *
					(t * (6f * t - 15f) + 10f));
			}

			checkAnimationEnd();
			// t advances after the end check, so an animation takes about 1/speed seconds.
			t += speed * Time.deltaTime;
		}


    }
}
