/*
 * A Unity component that watches a set of switch objects and turns a "system" on once every one of
 * them is reported activated, either in the listed order or in any order. When on, it runs a
 * configured action on each target object. Switch scripts call AddToActivatedSwitches and
 * DeleteFromActivatedSwitches, and both go through CheckSystemSwitches, which picks the state
 * change and starts SystemOnAction, SystemOffAction or DeactivateAllSwitches as the single
 * transition coroutine. Each transition starts one coroutine per target and keeps it in
 * targetsCoroutines, then polls until every slot is null before writing game data and saving.
 * Translate actions measure from the positions captured in targetsInfo, which Awake fills before
 * anything moves.
 */
using System;
using Slate;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Serialization;

public class SwitchManager : MonoBehaviour
{

	[Header("Switches in this system:")]
	public List<GameObject> switches;


	[Header("Switches options:")]
	public float activationDelay;
	/// <summary>
	/// Delay used both by SystemOffAction and by DeactivateAllSwitches, the reset that runs after a
	/// wrong combination.
	/// </summary>
	public float deactivationDelay;
	public bool reparentItemsInSwitches;
	/// <summary>
	/// When true, CompareSwitches requires activatedSwitches[i] to be switches[i]. With switches
	/// A,B,C, activating B,A,C fails. When false, any arrival order of members passes.
	/// </summary>
	public bool activateSwitchesInOrder;


	[Header("Target objects that will be triggered by this switch system:")]
	public List<Target> targets;


	/// <summary>
	/// Private and not serialized, and nothing shown assigns it, so the read-only property below
	/// reports this initial value.
	/// </summary>
	bool stopPlayerWhenPlacingLastItemOnSystem = true;


	/// <summary>
	/// FormerlySerializedAs loads data stored under the name translationCurve into this field. The
	/// curve maps move progress t in 0..1 to the Lerp factor for moves made while the system is on.
	/// </summary>
	[FormerlySerializedAs("translationCurve")]
	public AnimationCurve translationCurveOn = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public AnimationCurve translationCurveOff = AnimationCurve.EaseInOut(0, 0, 1, 1);


	[Header("Cutscene triggered by this system:")]
	public bool hasCutsceneOn = true;
	public Cutscene cutsceneOn;
	public bool hasCutsceneOff = true;
	public Cutscene cutsceneOff;

	/// <summary>
	/// Index-aligned with targets: entry i holds the reference position for targets[i].
	/// </summary>
	List<TargetInfo> targetsInfo;
	/// <summary>
	/// Arrival order is kept, because the in-order comparison reads it by index.
	/// </summary>
	List<GameObject> activatedSwitches;
	int state; // 0 = off; 1 = on
	public enum SwitchActionType
	{
		None,
		Activate,
		Deactivate,
		Translate,
		TranslateAccumulative,
		TranslateToWorldCoordinate,
		PlaySound,
		PlayRumble
	}
	/// <summary>
	/// Cached in Start. CheckSystemSwitches compares against switches.Count while off and against
	/// this value while on.
	/// </summary>
	int numberOfSwitches;
	bool cutsceneIsPlaying;
	/// <summary>
	/// The one running transition. It is stopped before a new one starts so on and off sequences
	/// never run together.
	/// </summary>
	Coroutine initialActionCoroutine;
	/// <summary>
	/// One slot per target. Null means no action is pending for that target, and
	/// GetTargetCoroutineIsRunning reads the slots this way.
	/// </summary>
	Coroutine[] targetsCoroutines;
	/// <summary>
	/// True from the start of a transition until the target coroutines are launched and the
	/// cutscene is requested. It does not wait for the targets to finish.
	/// </summary>
	bool initialActionCoroutineIsRunning;
	/// <summary>
	/// Item and switch indices passed to gameDataManager when an on or off sequence completes.
	/// </summary>
	public int systemActivatorItem;
	public int systemActivatorSwitch;


	[Header("/// DEBUG ///")]
	[Tooltip("This activates all switches in this system.")]
	public bool activateSwitches;
	[Tooltip("This deactivates all switches in this system.")]
	public bool deactivateSwitches;
	public bool showDebugLines;





	public bool StopPlayerWhenPlacingLastItemOnSystem
	{
		get
		{
			return stopPlayerWhenPlacingLastItemOnSystem;
		}
	}





	/// <summary>
	/// Follows the OnCutsceneStarted and OnCutsceneStopped messages. Start subscribes only to
	/// cutsceneOn, so cutsceneOff does not change this value.
	/// </summary>
	public bool CutsceneIsPlaying
	{
		get
		{
			return cutsceneIsPlaying;
		}
	}


	/// <summary>
	/// Runs before Start and before any target moves, so the captured positions are the scene's
	/// starting layout.
	/// </summary>
	void Awake()
	{
		LookForTargetsInfo();
	}


	void OnGlobalMessage (string name, object value)
	{
		if (name.Equals("OnCutsceneStarted"))
		{
			cutsceneIsPlaying = true;
		}
		else if (name.Equals("OnCutsceneStopped"))
		{
			cutsceneIsPlaying = false;
		}
	}


	void OnDrawGizmos()
	{
		// Debug lines: blue to each switch and green to each target, with a unit wire cube at each
		// end.
		Gizmos.DrawIcon(transform.position, "SwitchManager Gizmo.png", true);

		if (showDebugLines)
		{
			Gizmos.color = new Color(0, 0.2f, 1, 1);
			if (switches != null && switches.Count != 0)
			{
				for (int i = 0; i < switches.Count; i++)
				{
					Gizmos.DrawLine(transform.position, switches[i].transform.position);
					Gizmos.DrawWireCube(switches[i].transform.position, Vector3.one);
				}
			}

			Gizmos.color = new Color(0, 1, 0.5f, 1);
			if (targets != null && targets.Count != 0)
			{
				for (int i = 0; i < targets.Count; i++)
				{
					Gizmos.DrawLine(transform.position, targets[i].GO.transform.position);
					Gizmos.DrawWireCube(targets[i].GO.transform.position, Vector3.one);
				}
			}
		}
	}


	void Start()
	{
		// Only cutsceneOn is subscribed. The handler is what keeps cutsceneIsPlaying up to date.
		if (cutsceneOn)
			cutsceneOn.OnGlobalMessageSend += OnGlobalMessage;

		numberOfSwitches = switches.Count;

		// AddToActivatedSwitches can run before Start and create the list first, so the list is
		// only created here if it is missing.
		if (activatedSwitches == null)
			activatedSwitches = new List<GameObject>();

		// Sized once. Targets added after this point would have no slot, and indexing that slot
		// would throw.
		targetsCoroutines = new Coroutine[targets.Count];

		initialActionCoroutineIsRunning = false;

		// Clears toggles left on in the inspector so they do not fire on the first OnValidate in
		// play mode.
		activateSwitches = false;
		deactivateSwitches = false;
	}





	/// <summary>
	/// Unity calls this when inspector values change. Outside play mode it returns at once. Both
	/// toggles are cleared before acting, so each click runs at most one debug action.
	/// </summary>
	void OnValidate()
	{
		if (!Application.isPlaying)
			return;

		if (activateSwitches)
		{
			activateSwitches = false;
			deactivateSwitches = false;
			DebugActivateAllSwitches();
		}
		if (deactivateSwitches)
		{
			activateSwitches = false;
			deactivateSwitches = false;
			DebugDeactivateAllSwitches();
		}
	}


	/// <summary>
	/// Builds one TargetInfo per target, even when GO is null, leaving a default zero position.
	/// This keeps index i valid for every target. With an empty targets list, targetsInfo is left
	/// as it was.
	/// </summary>
	void LookForTargetsInfo()
	{
		if (targets.Count > 0)
		{
			targetsInfo = new List<TargetInfo>();
			for (int i = 0; i < targets.Count; i++)
			{
				TargetInfo newTargetInfo;
				newTargetInfo = new TargetInfo();
				if (targets[i].GO != null)
				{
					newTargetInfo.originalPosition = targets[i].GO.transform.position;
					if (targets[i].GO.transform.childCount > 0)
					{
						newTargetInfo.childrenOriginalPositions = new List<Vector3>();
						for (int j = 0; j < targets[i].GO.transform.childCount; j++)
						{
							newTargetInfo.childrenOriginalPositions.Add(targets[i].GO.transform.GetChild(j).position);
						}
					}
				}
				targetsInfo.Add(newTargetInfo);
			}
		}
	}


	public int GetState()
	{
		return state;
	}


	public int GetNumberOfSwitches()
	{
		return numberOfSwitches;
	}


	public int GetNumberOfActivatedSwitches()
	{
		return activatedSwitches.Count;
	}


	/// <summary>
	/// There is no duplicate check, so adding the same switch twice counts it twice. When
	/// preparingScene is true and the set completes, the final on state is applied at once, with no
	/// delays, sounds, cutscene or saving.
	/// </summary>
	public void AddToActivatedSwitches(GameObject obj, bool preparingScene = false)
	{
		if (activatedSwitches == null)
		{
			activatedSwitches = new List<GameObject>();
		}

		activatedSwitches.Add(obj);

		CheckSystemSwitches(preparingScene);
	}


	/// <summary>
	/// List.Remove drops only the first matching entry and does nothing if the object is absent.
	/// The check still runs either way.
	/// </summary>
	public void DeleteFromActivatedSwitches(GameObject obj)
	{
		activatedSwitches.Remove(obj);

		CheckSystemSwitches();
	}


	/// <summary>
	/// The state machine. While off, it acts only when the counts match: with 3 switches and 2
	/// activated, nothing happens. While on, any change in count turns the system off.
	/// </summary>
	void CheckSystemSwitches(bool preparingScene = false)
	{
		if (state == 0)
		{
			if (activatedSwitches.Count == switches.Count) // All switches activated
			{
				// A full set in the right combination switches on. A full wrong set leaves the
				// state at 0 and resets every switch.
				if (CompareSwitches()) // Correct switches activated
				{
					state = 1; // on

					if (initialActionCoroutine != null)
					{
						StopCoroutine(initialActionCoroutine);
					}
					if (!preparingScene)
					{
						// Reached only when preparingScene is false, so SystemOnAction runs the
						// delayed path with sound, cutscene and save.
						initialActionCoroutine = StartCoroutine(SystemOnAction(preparingScene));
					}
					else
					{
						ApplySystemOnActionFinalState();
					}
				}
				else // Wrong switches activated
				{
					state = 0;

					if (initialActionCoroutine != null)
					{
						StopCoroutine(initialActionCoroutine);
					}
					// After deactivationDelay, DeactivateAllSwitches empties activatedSwitches, so
					// the player must rebuild the set from zero.
					initialActionCoroutine = StartCoroutine(DeactivateAllSwitches());
				}
			}
		}
		else if (state == 1)
		{
			// Activations cannot rise while on without first passing through this branch, so in
			// practice it fires when a switch is removed.
			if (activatedSwitches.Count != numberOfSwitches)
			{
				state = 0;

				if (initialActionCoroutine != null)
				{
					StopCoroutine(initialActionCoroutine);
				}
				initialActionCoroutine = StartCoroutine(SystemOffAction());
			}
		}
	}


	/// <summary>
	/// Assumes activatedSwitches holds numberOfSwitches entries, which the caller checks against
	/// switches.Count. In the unordered mode only membership in switches is tested, not uniqueness.
	/// </summary>
	bool CompareSwitches()
	{
		for (int i = 0; i < numberOfSwitches; i++)
		{
			if (activateSwitchesInOrder)
			{
				if (activatedSwitches[i] != switches[i])
				{
					return false;
				}
			}
			else
			{
				if (!switches.Contains(activatedSwitches[i]))
				{
					return false;
				}
			}
		}

		return true;
	}


	/// <summary>
	/// The instant version of SystemOnAction. It refreshes targetsInfo first, so Translate measures
	/// its offset from each target's current position. PlaySound and PlayRumble fall to the default
	/// case and do nothing here, and no target coroutine starts.
	/// </summary>
	void ApplySystemOnActionFinalState()
	{
		// Refresh state of target objects just in case
		LookForTargetsInfo();

		// Deactivate all switches
		for (int i = 0; i < activatedSwitches.Count; i++)
		{
			// SwitchElement switches get CancelSwitchOff and ResetGlow, while Switch switches only
			// get CancelSwitchOff.
			if (activatedSwitches[i].GetComponent<SwitchElement>())
			{
				activatedSwitches[i].GetComponent<SwitchElement>().CancelSwitchOff();
				activatedSwitches[i].GetComponent<SwitchElement>().ResetGlow();
			}
			else if (activatedSwitches[i].GetComponent<Switch>())
			{
				activatedSwitches[i].GetComponent<Switch>().CancelSwitchOff();
			}
		}

		// Iterate all targets and apply action
		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i].GO != null)
			{
				switch (targets[i].action)
				{
					case SwitchActionType.Activate:
						targets[i].GO.SetActive(true);
						break;
					case SwitchActionType.Deactivate:
						targets[i].GO.SetActive(false);
						break;
					case SwitchActionType.Translate:
						// Translate
						Vector3 newPos = targetsInfo[i].originalPosition + targets[i].offset;
						targets[i].GO.transform.position = newPos;
						break;
					case SwitchActionType.TranslateAccumulative:
						// Translate (accumulative)
						targets[i].GO.transform.position = targets[i].GO.transform.position + targets[i].offset;
						break;
					case SwitchActionType.TranslateToWorldCoordinate:
						// Translate to world coordinate
						Vector3 newPos2 = targetsInfo[i].originalPosition;
						switch (targets[i].axis)
						{
							case EtherbornUtils.Axis.xAxis:
								newPos2.x = targets[i].worldCoordinate;
								break;
							case EtherbornUtils.Axis.yAxis:
								newPos2.y = targets[i].worldCoordinate;
								break;
							case EtherbornUtils.Axis.zAxis:
								newPos2.z = targets[i].worldCoordinate;
								break;
							default:
								break;
						}
						targets[i].GO.transform.position = newPos2;
						break;
					default:
						break;
				}
			}
		}
	}



	/// <summary>
	/// Sequence: wait activationDelay, play the sound, release the switches, launch every target
	/// action, request the cutscene, wait for all target slots to clear, then record the item as
	/// placed and save.
	/// </summary>
	IEnumerator SystemOnAction(bool preparingScene = false)
	{
		initialActionCoroutineIsRunning = true;
		yield return new WaitForSeconds(activationDelay);

		// Play switch system activation sound

		man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.itemsAndSwitches.switchSystemOk, transform.position);


		// Deactivate all switches
		for (int i = 0; i < activatedSwitches.Count; i++)
		{
			if (activatedSwitches[i].GetComponent<SwitchElement>())
			{
				activatedSwitches[i].GetComponent<SwitchElement>().CancelSwitchOff();
				activatedSwitches[i].GetComponent<SwitchElement>().ResetGlow();
			}
			else if (activatedSwitches[i].GetComponent<Switch>())
			{
				activatedSwitches[i].GetComponent<Switch>().CancelSwitchOff();
			}
		}

		// Iterate all targets and apply action
		for (int i = 0; i < targets.Count; i++)
		{
			// Each case stops any action still running in the slot, such as a half-done off move,
			// before starting the new one, so two moves never drive the same target.
			switch (targets[i].action)
			{
				case SwitchActionType.Activate:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchActivate(i));
					break;
				case SwitchActionType.Deactivate:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchDeactivate(i));
					break;
				case SwitchActionType.Translate:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchTranslate(i));
					break;
				case SwitchActionType.TranslateAccumulative:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchTranslateAccumulative(i));
					break;
				case SwitchActionType.TranslateToWorldCoordinate:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchTranslateToCoordinate(i));
					break;
				case SwitchActionType.PlaySound:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchPlaySound(i));
					break;
				case SwitchActionType.PlayRumble:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchPlayRumble(i));
					break;
				default:
					break;
			}
		}

		// Play cutscene
		if (!preparingScene && hasCutsceneOn && cutsceneOn)
		{
			man.cutsceneManager.PlayCutscene(cutsceneOn);
		}
		// Cleared before the targets finish. Callers that must wait for motion need
		// GetTargetCoroutineIsRunning instead.
		initialActionCoroutineIsRunning = false;

		// Polls once per frame. This relies on each target coroutine setting its own slot back to
		// null.
		while (GetTargetCoroutineIsRunning())
		{
			yield return null;
		}

		// This changes state = caught in GameData
		man.gameDataManager.SetItemCaught(systemActivatorItem, false, false, man.gameDataManager.doNotSave ? false : true);

		// Save data about this switch system (item placed on specific switch)
		int keyIndex = Array.FindIndex(man.currentSceneSetup.levelSwitchManagers, w => w.name.Equals(transform.name));
		// The key is this manager's index in levelSwitchManagers, matched by object name.
		// Array.FindIndex returns -1 when no name matches.
		man.gameDataManager.SavePlacedItemOnSwitch(keyIndex, systemActivatorSwitch, systemActivatorItem);

		if (!preparingScene)
		{
			man.gameDataManager.Save(true);
		}
	}







	/// <summary>
	/// Mirrors SystemOnAction with inverse set, so each target uses delayOff. Activate targets are
	/// deactivated and Deactivate targets are activated, and the moves head back as decided by
	/// state, which is already 0 here.
	/// </summary>
	IEnumerator SystemOffAction()
	{
		initialActionCoroutineIsRunning = true;
		yield return new WaitForSeconds(deactivationDelay);

		// Play switch system deactivation sound
		man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.itemsAndSwitches.switchSystemOff, transform.position);


		// Iterate all targets and apply action
		for (int i = 0; i < targets.Count; i++)
		{
			switch (targets[i].action)
			{
				case SwitchActionType.Activate:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					// The inverse of Activate is LaunchDeactivate, with the off delay.
					targetsCoroutines[i] = StartCoroutine(LaunchDeactivate(i, true));
					break;
				case SwitchActionType.Deactivate:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchActivate(i, true));
					break;
				case SwitchActionType.Translate:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchTranslate(i, true));
					break;
				case SwitchActionType.TranslateAccumulative:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchTranslateAccumulative(i, true));
					break;
				case SwitchActionType.TranslateToWorldCoordinate:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchTranslateToCoordinate(i, true));
					break;
				case SwitchActionType.PlaySound:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchPlaySound(i, true));
					break;
				case SwitchActionType.PlayRumble:
					if (targetsCoroutines[i] != null)
					{
						StopCoroutine(targetsCoroutines[i]);
					}
					targetsCoroutines[i] = StartCoroutine(LaunchPlayRumble(i, true));
					break;
				default:
					break;
			}
		}

		// Play cutscene
		if (hasCutsceneOff && cutsceneOff)
		{
			// The off cutscene is requested immediately, without waiting for target moves.
			man.cutsceneManager.PlayCutscene(cutsceneOff);
		}
		initialActionCoroutineIsRunning = false;

		while (GetTargetCoroutineIsRunning())
		{
			yield return null;
		}

		// This changes state = not caught in GameData
		man.gameDataManager.SetItemCaught(systemActivatorItem, false, true, man.gameDataManager.doNotSave ? false : true);

		// Save data about this switch system (item removed from specific switch)
		int keyIndex = Array.FindIndex(man.currentSceneSetup.levelSwitchManagers, w => w.name.Equals(transform.name));
		man.gameDataManager.SaveTookItemFromSwitch(keyIndex, systemActivatorSwitch);

		// Unlike the on sequence, this save has no preparingScene guard.
		man.gameDataManager.Save(true);
	}








	/// <summary>
	/// A negative delay skips this target in that direction completely. The slot in
	/// targetsCoroutines is cleared when the coroutine finishes or skips, and
	/// GetTargetCoroutineIsRunning depends on that.
	/// </summary>
	IEnumerator LaunchActivate(int i, bool inverse = false)
	{
		// delayOn applies going on and delayOff going off. For example, delayOn 0.5 and delayOff
		// -1 activates the target half a second after switching on and skips it entirely when
		// switching off.
		float delay = targets[i].delayOn;
		if (inverse)
			delay = targets[i].delayOff;

		if (delay < 0)
		{
			// Wait one frame so the slot is assigned before it is cleared.
			yield return null;
			targetsCoroutines[i] = null;
			yield break;
		}

		yield return new WaitForSeconds(delay);
		if (targets[i].GO != null)
		{
			targets[i].GO.SetActive(true);
		}

		// Play audio
		if (targets[i].playSound)
			man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, targets[i].GO.transform.position);

		// Rumble
		if (targets[i].overrideRumbleDuration)
		{
			// newRumbleDuration replaces the rumble type's own duration only when the override
			// flag is set.
			man.rumbleManager.DoThisRumble(targets[i].rumbleType, false, targets[i].newRumbleDuration);
		}
		else
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType);
		}

		// Marks this target as finished for GetTargetCoroutineIsRunning.
		targetsCoroutines[i] = null;
	}







	/// <summary>
	/// Same flow as LaunchActivate but hides the object. Through the inverse mapping it also serves
	/// as the off action for Activate targets.
	/// </summary>
	IEnumerator LaunchDeactivate(int i, bool inverse = false)
	{
		float delay = targets[i].delayOn;
		if (inverse)
			delay = targets[i].delayOff;

		if (delay < 0)
		{
			yield return null;
			targetsCoroutines[i] = null;
			yield break;
		}

		yield return new WaitForSeconds(delay);
		if (targets[i].GO != null)
		{
			targets[i].GO.SetActive(false);
		}

		// Play audio
		if (targets[i].playSound)
			man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, targets[i].GO.transform.position);

		// Rumble
		if (targets[i].overrideRumbleDuration)
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType, false, targets[i].newRumbleDuration);
		}
		else
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType);
		}

		targetsCoroutines[i] = null;
	}







	/// <summary>
	/// Moves the target between its captured original position and original plus offset, easing
	/// along the curve for the current state.
	/// </summary>
	IEnumerator LaunchTranslate(int i, bool inverse = false)
	{
		float delay = targets[i].delayOn;
		if (inverse)
			delay = targets[i].delayOff;

		if (delay < 0)
		{
			yield return null;
			targetsCoroutines[i] = null;
			yield break;
		}

		yield return new WaitForSeconds(delay);

		// Play audio
		FMOD.Studio.EventInstance audioInst = new FMOD.Studio.EventInstance();
		// The instance is kept so a looping sound can be stopped when the move ends.
		if (targets[i].playSound)
			man.fmodEventsManager.PlayOneShotEventAndReturnInstance(targets[i].audioEvent, targets[i].GO.transform.position, ref audioInst, true);

		// Rumble
		if (targets[i].overrideRumbleDuration)
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType, false, targets[i].newRumbleDuration);
		}
		else
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType);
		}

		// Lerp
		float t = 0;
		// Gives the loop one extra pass at t = 1, so the final position is exactly
		// curve.Evaluate(1) and not the last fractional step.
		bool lastLoop = false;
		// Starting from the current position lets a move that interrupts another continue smoothly
		// from where the target stopped.
		Vector3 startingPosition = targets[i].GO.transform.position;
		Vector3 finalPosition;
		AnimationCurve curve;
		// The direction comes from the current state, not from the inverse flag. Turning on moves
		// to original + offset. Turning off moves back to the original position from wherever the
		// target is now. For example, original (0,0,0) with offset (0,2,0) goes to (0,2,0), then back to
		// (0,0,0).
		if (state == 1)
		{
			finalPosition = targetsInfo[i].originalPosition + targets[i].offset;
			curve = translationCurveOn;
		}
		else
		{
			finalPosition = targetsInfo[i].originalPosition;
			curve = translationCurveOff;
		}

		// t grows by deltaTime × speed, so speed 2 takes about 0.5 s. Trace: t 0.9 plus a step of
		// 0.2 gives 1.1, which is clamped to 1 with lastLoop set. The next frame applies
		// Evaluate(1) and breaks.
		while (t < 1 || lastLoop)
		{
			targets[i].GO.transform.position = Vector3.Lerp(startingPosition, finalPosition, curve.Evaluate(t));
			t += Time.deltaTime * targets[i].speed;

			if (lastLoop)
			{
				lastLoop = false;
				break;
			}

			if (t > 1)
			{
				t = 1;
				lastLoop = true;
			}

			yield return null;
		}

		// Stop audio
		if (targets[i].loopingSound)
			man.fmodEventsManager.StopAndRemoveSFXInstance(audioInst);

		targetsCoroutines[i] = null;
	}






	/// <summary>
	/// Moves relative to wherever the target is now: plus offset when on, minus offset when off.
	/// The end point therefore depends on the start. If an off move begins at (0.5,0,0) with offset
	/// (1,0,0), it ends at (-0.5,0,0).
	/// </summary>
	IEnumerator LaunchTranslateAccumulative(int i, bool inverse = false)
	{
		float delay = targets[i].delayOn;
		if (inverse)
			delay = targets[i].delayOff;

		if (delay < 0)
		{
			yield return null;
			targetsCoroutines[i] = null;
			yield break;
		}

		yield return new WaitForSeconds(delay);

		// Play audio
		FMOD.Studio.EventInstance audioInst = new FMOD.Studio.EventInstance();
		if (targets[i].playSound)
			man.fmodEventsManager.PlayOneShotEventAndReturnInstance(targets[i].audioEvent, targets[i].GO.transform.position, ref audioInst, true);

		// Rumble
		if (targets[i].overrideRumbleDuration)
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType, false, targets[i].newRumbleDuration);
		}
		else
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType);
		}

		// Lerp
		float t = 0;
		bool lastLoop = false;
		Vector3 startingPosition = targets[i].GO.transform.position;
		Vector3 finalPosition;
		AnimationCurve curve;
		if (state == 1)
		{
			finalPosition = startingPosition + targets[i].offset;
			curve = translationCurveOn;
		}
		else
		{
			finalPosition = startingPosition - targets[i].offset;
			curve = translationCurveOff;
		}

		while (t < 1 || lastLoop)
		{
			targets[i].GO.transform.position = Vector3.Lerp(startingPosition, finalPosition, curve.Evaluate(t));
			t += Time.deltaTime * targets[i].speed;

			if (lastLoop)
			{
				lastLoop = false;
				break;
			}

			if (t > 1)
			{
				t = 1;
				lastLoop = true;
			}

			yield return null;
		}

		// Stop audio
		if (targets[i].loopingSound)
			man.fmodEventsManager.StopAndRemoveSFXInstance(audioInst);

		targetsCoroutines[i] = null;
	}







	/// <summary>
	/// When on, only the chosen axis of the current position is replaced by worldCoordinate. When
	/// off, the target returns to its captured original position. With no axis set, the target
	/// moves toward Vector3.zero.
	/// </summary>
	IEnumerator LaunchTranslateToCoordinate(int i, bool inverse = false)
	{
		float delay = targets[i].delayOn;
		if (inverse)
			delay = targets[i].delayOff;

		if (delay < 0)
		{
			yield return null;
			targetsCoroutines[i] = null;
			yield break;
		}

		yield return new WaitForSeconds(delay);

		// Play audio
		FMOD.Studio.EventInstance audioInst = new FMOD.Studio.EventInstance();
		if (targets[i].playSound)
			man.fmodEventsManager.PlayOneShotEventAndReturnInstance(targets[i].audioEvent, targets[i].GO.transform.position, ref audioInst, true);

		// Rumble
		if (targets[i].overrideRumbleDuration)
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType, false, targets[i].newRumbleDuration);
		}
		else
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType);
		}

		// Lerp
		float t = 0;
		bool lastLoop = false;
		Vector3 startingPosition = targets[i].GO.transform.position;
		Vector3 finalPosition;
		AnimationCurve curve;
		if (state == 1)
		{
			switch (targets[i].axis)
			{
				case EtherbornUtils.Axis.xAxis:
					finalPosition = new Vector3(targets[i].worldCoordinate, targets[i].GO.transform.position.y, targets[i].GO.transform.position.z);
					break;
				case EtherbornUtils.Axis.yAxis:
					finalPosition = new Vector3(targets[i].GO.transform.position.x, targets[i].worldCoordinate, targets[i].GO.transform.position.z);
					break;
				case EtherbornUtils.Axis.zAxis:
					finalPosition = new Vector3(targets[i].GO.transform.position.x, targets[i].GO.transform.position.y, targets[i].worldCoordinate);
					break;
				default:
					finalPosition = Vector3.zero;
					Debug.Log("No coordinate axis assigned.");
					break;
			}
			curve = translationCurveOn;
		}
		else
		{
			// The return goes to the captured original on all axes, not just the one that moved.
			finalPosition = targetsInfo[i].originalPosition;
			curve = translationCurveOff;
		}

		while (t < 1 || lastLoop)
		{
			targets[i].GO.transform.position = Vector3.Lerp(startingPosition, finalPosition, curve.Evaluate(t));
			t += Time.deltaTime * targets[i].speed;

			if (lastLoop)
			{
				lastLoop = false;
				break;
			}

			if (t > 1)
			{
				t = 1;
				lastLoop = true;
			}

			yield return null;
		}

		// Stop audio
		if (targets[i].loopingSound)
			man.fmodEventsManager.StopAndRemoveSFXInstance(audioInst);

		targetsCoroutines[i] = null;
	}







	/// <summary>
	/// The sound plays at this manager's position, not the target's, so this action does not read
	/// GO.
	/// </summary>
	IEnumerator LaunchPlaySound(int i, bool inverse = false)
	{
		float delay = targets[i].delayOn;
		if (inverse)
			delay = targets[i].delayOff;

		if (delay < 0)
		{
			yield return null;
			targetsCoroutines[i] = null;
			yield break;
		}

		yield return new WaitForSeconds(delay);

		// Play audio
		man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, transform.position, true);

		// Rumble
		if (targets[i].overrideRumbleDuration)
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType, false, targets[i].newRumbleDuration);
		}
		else
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType);
		}

		targetsCoroutines[i] = null;
	}







	/// <summary>
	/// The only effect is the rumble, with the same delay and skip rules as the other target
	/// actions.
	/// </summary>
	IEnumerator LaunchPlayRumble(int i, bool inverse = false)
	{
		float delay = targets[i].delayOn;
		if (inverse)
			delay = targets[i].delayOff;

		if (delay < 0)
		{
			yield return null;
			targetsCoroutines[i] = null;
			yield break;
		}

		yield return new WaitForSeconds(delay);

		// Rumble
		if (targets[i].overrideRumbleDuration)
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType, false, targets[i].newRumbleDuration);
		}
		else
		{
			man.rumbleManager.DoThisRumble(targets[i].rumbleType);
		}

		targetsCoroutines[i] = null;
	}







	IEnumerator DeactivateAllSwitches()
	{
		yield return new WaitForSeconds(deactivationDelay);

		// This stops every coroutine on this component, including target moves still in progress,
		// before the switches are cleared. The stopped target moves cannot clear their slots.
		StopAllCoroutines();
		// The stopped target coroutines never reach their own null assignment. Without this loop,
		// GetTargetCoroutineIsRunning would keep reporting true.
		for (int i = 0; i < targetsCoroutines.Length; i++)
			targetsCoroutines[i] = null;

		// Deactivate all switches
		for (int i = 0; i < activatedSwitches.Count; i++)
		{
			if (activatedSwitches[i].GetComponent<SwitchElement>())
			{
				activatedSwitches[i].GetComponent<SwitchElement>().CancelSwitchOff();
				activatedSwitches[i].GetComponent<SwitchElement>().SetSwitchActivated(false);
				// SwitchOff is started on this component, so a later StopAllCoroutines here would
				// stop it too. Switches without a SwitchElement are only dropped from the list.
				StartCoroutine(activatedSwitches[i].GetComponent<SwitchElement>().SwitchOff(false, 0));
			}
		}

		// Emptying the list means the next activation starts counting from zero.
		activatedSwitches.Clear();

		// Play switch system deactivation sound
		man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.itemsAndSwitches.switchSystemOff, transform.position);
	}







	/// <summary>
	/// Reports only the launch phase of a transition. See the initialActionCoroutineIsRunning
	/// field.
	/// </summary>
	public bool GetInitialActionCoroutineIsRunning()
	{
		return initialActionCoroutineIsRunning;
	}


	/// <summary>
	/// A slot counts as running until its coroutine sets it back to null. Coroutines stopped from
	/// outside do not clear their slot.
	/// </summary>
	public bool GetTargetCoroutineIsRunning()
	{
		// True if any slot is non-null. With no targets the array is empty and the result is
		// false.
		bool running = false;

		for (int i = 0; i < targetsCoroutines.Length; i++)
		{
			if (targetsCoroutines[i] != null)
			{
				running = true;
			}
		}

		return running;
	}




	/// <summary>
	/// Rebuilds the list by adding each switch that has a SwitchElement, in list order. That order
	/// satisfies the in-order rule, and the last add completes the set. Switches without
	/// SwitchElement are not counted, so the system cannot turn on through this path unless every
	/// switch has one. cutsceneOn is also played here directly, separate from the one
	/// SystemOnAction requests.
	/// </summary>
	void DebugActivateAllSwitches()
	{
		activatedSwitches = new List<GameObject>();

		for (int i = 0; i < switches.Count; i++)
		{
			if (switches[i].GetComponent<SwitchElement>())
			{
				switches[i].GetComponent<SwitchElement>().CancelSwitchOff();
				switches[i].GetComponent<SwitchElement>().SetSwitchActivated(true);
				if (!activatedSwitches.Contains(switches[i]))
				{
					AddToActivatedSwitches(switches[i]);
				}
			}
		}

		// Play cutscene
		if (hasCutsceneOn && cutsceneOn)
		{
			man.cutsceneManager.PlayCutscene(cutsceneOn);
		}
	}





	/// <summary>
	/// Removes each configured switch that is still in activatedSwitches. When the system is on,
	/// the first removal makes CheckSystemSwitches start SystemOffAction. Later removals leave the
	/// count short while off, so they trigger nothing.
	/// </summary>
	void DebugDeactivateAllSwitches()
	{
		for (int i = 0; i < switches.Count; i++)
		{
			if (activatedSwitches[0].GetComponent<SwitchElement>())
			{
				activatedSwitches[0].GetComponent<SwitchElement>().CancelSwitchOff();
				activatedSwitches[0].GetComponent<SwitchElement>().SetSwitchActivated(false);
				if (activatedSwitches.Contains(switches[i]))
				{
					DeleteFromActivatedSwitches(switches[i]);
				}
			}
		}

		// Play cutscene
		if (hasCutsceneOff && cutsceneOff)
		{
			man.cutsceneManager.PlayCutscene(cutsceneOff);
		}
	}


	/// <summary>
	/// Inspector settings for one target. Which fields matter depends on action: offset for the two
	/// translate kinds, axis and worldCoordinate for the world-coordinate move.
	/// </summary>
	[Serializable]
	public struct Target
	{
		/// <summary>
		/// A negative value makes that direction skip this target entirely.
		/// </summary>
		public float delayOn;
		public float delayOff;
		public GameObject GO;
		public SwitchActionType action;
		/// <summary>
		/// Progress per second in the 0..1 move parameter, so a move lasts about 1/speed seconds.
		/// </summary>
		public float speed;
		public Vector3 offset;
		public EtherbornUtils.Axis axis;
		public float worldCoordinate;
		public bool playSound;
		/// <summary>
		/// Checked only by the three translate actions, which stop the kept audio instance once the
		/// move ends.
		/// </summary>
		public bool loopingSound;
		public FMODEventsManager.SFXEvent audioEvent;
		public RumbleManager.RumbleTypes rumbleType;
		public bool overrideRumbleDuration;
		public float newRumbleDuration;
	}


	/// <summary>
	/// Snapshot taken by LookForTargetsInfo and used as the fixed reference for Translate and for
	/// returning from world-coordinate moves.
	/// </summary>
	[Serializable]
	public struct TargetInfo
	{
		public Vector3 originalPosition;
		/// <summary>
		/// Filled only when the target has children, and left null otherwise.
		/// </summary>
		public List<Vector3> childrenOriginalPositions;
	}
}
