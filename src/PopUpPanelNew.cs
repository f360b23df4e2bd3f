using UnityEngine;

// Class that updates the appearance of a panel for a given target
public class PopUpPanelNew : MonoBehaviour {

	public Transform target; //The target in which we will apply the effect.	
	public bool enableTargetScript; //Check if the object you are affecting has an ItemFloatSpin script declared.
	private ItemFloatSpin targetScript; //The ItemFloatSpin script.	
	Vector3 scaleUp; //The scale at the highest point.
	Vector3 scaleDown; //The scale at the lowest point.
	Vector3 positionUp; //The height at the highest point.
	Vector3 positionDown; //The height at the lowest point.
	Vector3 interrumpedPosition; //The position of the target if the animation was interrupted.
	Vector3 interrumpedScale; //The scale of the target if the animation was interrupted.
	Vector3 startPosition; //The starting position of the target.
	Vector3 endPosition; //The target position.
	Vector3 startScale; //The starting scale of the target.
	Vector3 endScale; //The target scale.
	int state; //State variable 1 for up 0 for down.	
	bool animationIsPlaying; //Flag to check if the method update has the permission to animate the PopupPanel object.	
	bool animationInterrumped; //Flag to check if the animation has stopped.
	float t; //Time variable used to lerp animation.	
	public AnimationCurve curve; //The AnimationCurve of the object.	
	public float speed = 1.5f; //The speed of the animation.

	//We start the animation.
	void TriggerAnimation()
	{
		animationIsPlaying = true;

		// Spinning is turned off at the start of the trip down, and on again only once the trip up
		// ends.
		if (enableTargetScript)
		{
			if (state == 0)
			{
				targetScript.enabled = false;
			}
		}

	}

	//We check if the animation has reached the end.
	void checkAnimationEnd()
	{
		if (t > 1)
		{
			t = 0;

			if (enableTargetScript)
			{
				if (state == 1)
				{
					targetScript.enabled = true;
				}
			}

			animationIsPlaying = false;
			animationInterrumped = false;
		}
	}

	//If there was a collision with the player.
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
        {
			// state holds the direction the panel is heading, set at once on enter. Update picks
			// start and end points from it.
			state = 1;

			//If the animation is playing.
			if (animationIsPlaying)
			{
				//We interrupt the animation.
				animationInterrumped = true;
				//We restart the animation counter.
				t = 0;
				//We store the position and scale of the object.
				interrumpedPosition = target.localPosition;
				interrumpedScale = target.localScale;
			}
			else
			{
				//We start the animation.
				TriggerAnimation();
			}
		}
	}

	//If the player exits the trigger.
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Player"))
        {
			state = 0;

			//If the animation is playing.
			if (animationIsPlaying)
			{
				//We interrupt the animation.
				animationInterrumped = true;
				//We restart the animation counter.
				t = 0;
				//We store the position and scale of the object.
				interrumpedPosition = target.localPosition;
				interrumpedScale = target.localScale;
			}
			else
			{
				//We start the animation.
				TriggerAnimation();
			}
		}
	}

	//We return the current state.
	public int GetState()
	{
		return state;
	}
	// Use this for initialization
	void Start()
	{
		//We establish the values for the highest and lowest position.
		positionUp = new Vector3(0, 5f, 0); 
		positionDown = new Vector3(0, 2f, 0);
		//We establish the values for the highest and lowest scale.
		scaleUp = new Vector3(0.02f, 0.02f, 0.02f);
		// The lowest scale is near zero rather than zero, which keeps the transform scale
		// non-degenerate.
		scaleDown = new Vector3(0.0001f, 0.0001f, 0.0001f);
		state = 0;
		t = 0;

		animationIsPlaying = false;
		animationInterrumped = false;
		//We start the object at the lowest possible point.
		target.localPosition = positionDown;
		//We start the object at the lowest possible scale.
		target.localScale = scaleDown;
		//We check if we have declared the ItemFloatSpin script.
		targetScript = target.gameObject.GetComponent<ItemFloatSpin>();
		//And turn it off by default.
		if (targetScript != null)
			targetScript.enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
		//If we are going up.
		if (state == 1)
		{
			startPosition = positionDown;
			startScale = scaleDown;
			endPosition = positionUp;
			endScale = scaleUp;
		}
		else if (state == 0)
		{
			startPosition = positionUp;
			startScale = scaleUp;
			endPosition = positionDown;
			endScale = scaleDown;
		}

		//Actualizamos la posición.
		if (animationIsPlaying)
		{
			//We check if we interrumped the animation and update the position and the scale and using the animation curve.
			if (animationInterrumped)
            {
				target.localPosition = Vector3.Lerp(interrumpedPosition, endPosition, curve.Evaluate(t));
				target.localScale = Vector3.Lerp(interrumpedScale, endScale, curve.Evaluate(t));
			}
			else
            {
				//We update the position and the scale and using the animation curve.
				target.localPosition = Vector3.Lerp(startPosition, endPosition, curve.Evaluate(t));
				target.localScale = Vector3.Lerp(startScale, endScale, curve.Evaluate(t));
			}

			checkAnimationEnd();
			t += speed * Time.deltaTime;
		}

    }
}
