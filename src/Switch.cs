/*
 * Runs a trigger-operated switch through three integer states: 0 off, 1 charging while the player
 * stands in its trigger, and 2 on. OnTriggerEnter and OnTriggerExit move it between 0 and 1.
 * CounterUp, called from Update, moves 1 to 2 through Activate, and SwitchOff returns it to 0,
 * either when called directly or when scheduled by the timer. Every frame, Update reapplies the
 * current state's material, shadow and light settings and eases Translate targets toward their
 * offsets. Activate and SwitchOff report to the parent's SwitchManager and apply opposite effects
 * to each target.
 */
using System.Collections.Generic;
using UnityEngine;

public class Switch : MonoBehaviour
{
    [Tooltip("When inactive, Player cannot turn the switch ON.")]
    public bool inactiveSwitch;

    [Header("Switch Properties:")]
    public float chargeTime;
    public float chargeSpeed;

    [Header("Timer options:")]
    public bool timer;
    public float timeOut;
  
    [Header("Animation Properties:")]
    public Color colorOFF;
    public Color colorON;
    public Color glowColor;
    public float glowTextureStrength;
    public float glowPower;

    Renderer rend;
    Animator anim;
    Light lum;

    [Header("Sound:")]
    [Tooltip("Sound for activated switch.")]
    public AudioSource audioSwithOn;
    
    [Header("Individual Switch Targets:")]
    public List<SwitchManager.Target> targets;
    /// <summary>
    /// Start positions captured in Start at the same indices as targets; Translate moves toward
    /// these plus the offset and resets back to them.
    /// </summary>
    List<Vector3> targetsOriginalPositions;
    /// <summary>
    /// Set by Activate when any target is a Translate; cleared once every Translate target has
    /// arrived, or by SwitchOff.
    /// </summary>
    bool translateTargets;

	[Header("Individual Switch Cutscene:")]
	public bool hasCutscene;
	public Slate.Cutscene cutscene;

    [Header("DEBUG:")]
    public bool activateSwitch;

	SwitchManager switchMan;
	/// <summary>
	/// 0 off, 1 charging, 2 on; SetState mirrors it into the Animator's State integer.
	/// </summary>
	int state;
	/// <summary>
	/// Charge progress measured against chargeTime; every SetState call resets it to 0.
	/// </summary>
	float counter;
	
	//------------------------
	// INIT
	//-----------------------
	void Start () 
    {
        if (!timer)
        {
            timeOut = 0;
        }

        // The parent must carry a SwitchManager, since Activate and SwitchOff call it.
        switchMan = transform.parent.gameObject.GetComponent<SwitchManager>();
		rend = GetComponent<Renderer>();
        anim = GetComponent<Animator>();

        if(transform.childCount != 0)
        {
            // Only the first child is checked for a Light; otherwise lum stays null and every
            // light update is skipped.
            lum = transform.GetChild(0).GetComponent<Light>();
        }

        translateTargets = false;

        targetsOriginalPositions = new List<Vector3>();

        if (targets.Count > 0)
        {
            for(int i = 0; i < targets.Count; i++)
            {
                targetsOriginalPositions.Add(targets[i].GO.transform.position);
            }
        }

		state = 0;
        anim.SetInteger("State", 0);
        counter = 0;
	}

	void Update()
    {
        // Inspector debug toggle that fires Activate once and then clears itself.
        if(activateSwitch)
        {
            Activate();
            activateSwitch = false;
            Debug.Log("activated");
        }

		if (state == 0)
		{
            // The off state forces glow to 0, which also drives the light intensity to 0 below.
            glowPower = 0;
			SetStateProperties(colorOFF, glowPower, glowTextureStrength, true);

            if(lum)
            {
			    lum.enabled = false;
            }

		}
		else if(state == 1)
        {
            CounterUp();
            SetStateProperties(colorOFF, glowPower, glowTextureStrength, true);

            if(lum)
            {
                lum.enabled = true;

            }
        }
		else if(state == 2)
		{
			SetStateProperties(colorON, glowPower, glowTextureStrength, false);

            if(lum)
            {
                lum.enabled = true;
            }
		}
		else
		{
		}

		if (translateTargets)
		{
			// A squared distance under 0.0001 means the target is within 0.01 units of its goal;
			// any Translate target farther away keeps easing running next frame.
			bool allArrived = true;

			for (int i = 0; i < targets.Count; i++)
			{
                if (targets[i].action == SwitchManager.SwitchActionType.Translate)
                {
                    TranslateTargets(i);

                    //Stop translation when every target is close to its offset
                    if ((targets[i].GO.transform.position - (targetsOriginalPositions[i] + targets[i].offset)).sqrMagnitude >= 0.0001)
                    {
                        allArrived = false;
                    }
                }
			}

			if (allArrived)
			{
				translateTargets = false;
			}
		}


        if(lum)
        {
            // Light intensity follows glow; for example, glowPower 0.5 gives intensity 4.
            lum.intensity = glowPower * 8;
        }
    }

    /// <summary>
    /// Example: chargeTime 2 and chargeSpeed 1 need about 2 seconds in the trigger; with
    /// chargeSpeed 0 the counter never grows and charging never activates the switch.
    /// </summary>
    void CounterUp()
    {
        if (counter >= chargeTime)
        {
            Activate();
        }
        else
        {
            counter += chargeSpeed * Time.deltaTime;
        }
    }

	void OnTriggerEnter(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			// Only an off switch that is not marked inactive starts charging; entering while
			// charging or on changes nothing.
			if (state == 0 && inactiveSwitch == false)
			{
				SetState(1);
			}
			else
			{
			}
		}
		else
		{
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			// Leaving mid-charge resets the switch to off; a switch already in state 2 stays on.
			if (state == 1)
			{
				SetState(0);
			}
			else
			{
			}
		}
		else
		{
		}
	}
    public void SetState(int s)
    {
        state = s;
        anim.SetInteger("State", state);
        counter = 0;
        Debug.Log("Anim state " + state);
    }

	void SetStateProperties(Color c, float glowPow, float glowTextStr, bool shadows)
	{
		rend.material.SetColor("_Color", c);
		rend.material.SetFloat("_MKGlowPower", glowPow);
		rend.material.SetFloat("_MKGlowTexStrength", glowTextStr);
        rend.receiveShadows = shadows;
	}

    void Activate()
    {
        SetState(2);
        Debug.Log("Changed state");

		if(audioSwithOn)
		{
			audioSwithOn.Play();
		}

		// Registered before the cutscene check below, so the manager's counts already include this
		// switch.
		switchMan.AddToActivatedSwitches(gameObject, false);

        for (int i = 0; i < targets.Count; i++)
        {
            switch (targets[i].action)
            {
                case SwitchManager.SwitchActionType.Activate:
                    targets[i].GO.SetActive(true);
                    break;
                case SwitchManager.SwitchActionType.Deactivate:
                    targets[i].GO.SetActive(false);
                    break;
                case SwitchManager.SwitchActionType.Translate:
                    translateTargets = true;
                    break;
				default:
					break;
            }
        }

		// Play This Switch Cutscene if available
		if(hasCutscene && switchMan.GetNumberOfActivatedSwitches() < switchMan.GetNumberOfSwitches())
		{
			cutscene.Play();
		}

		if(timer)
		{
			// Schedules SwitchOff by name after timeOut seconds; CancelSwitchOff can drop it
			// before it fires.
			Invoke ("SwitchOff", timeOut);
		}
    }

    /// <summary>
    /// Reverses Activate: targets that Activate enabled are disabled and vice versa, and Translate
    /// targets snap straight back to their start positions.
    /// </summary>
    public void SwitchOff()
    {
        SetState(0);

		switchMan.DeleteFromActivatedSwitches(gameObject);

        for (int i = 0; i < targets.Count; i++)
        {
            switch (targets[i].action)
            {
                case SwitchManager.SwitchActionType.Activate:
                    targets[i].GO.SetActive(false);
                    break;
                case SwitchManager.SwitchActionType.Deactivate:
                    targets[i].GO.SetActive(true);
                    break;
                case SwitchManager.SwitchActionType.Translate:
					translateTargets = false;
                    targets[i].GO.transform.position = targetsOriginalPositions[i];
                    break;
				default:
					break;
            }
        }
    }

	public void CancelSwitchOff()
	{
        if (timer)
        {
            CancelInvoke("SwitchOff");
        }
		
	}

    void TranslateTargets(int i)
    {
        // Lerp with t = speed * deltaTime closes that fraction of the remaining gap each frame;
        // for example, speed 5 at 0.02 s moves 10% closer, and t is clamped at 1.
        targets[i].GO.transform.position = Vector3.Lerp(targets[i].GO.transform.position, targetsOriginalPositions[i] + targets[i].offset, targets[i].speed * Time.deltaTime);
    }
}
