/*
 * Drives the player's Animator from PlayerManager state. Each UpdatePlayerAnimator call copies
 * state flags and movement values into animator parameters, blends five mask layers in and out
 * over time, picks jump legs and death variants, and turns footstep curves into sound calls. Start
 * must run first, because it resolves playerMan and playerSoundsMan and zeroes the mask layers.
 * Blend flags, weights and timers persist in fields between frames. During cutscenes, the
 * parameter accessors at the bottom can mark locomotion as set from outside, and then it is no
 * longer overwritten.
 */
using UnityEngine;

public class PlayerAnimatorManager : MonoBehaviour
{
    [SerializeField]
    private Animator animatorComp = null;
    public Animator AnimatorComp { get { return animatorComp; } private set { animatorComp = value; } }

    private PlayerManager playerMan = null;
    private PlayerSoundsManager playerSoundsMan = null;

    private int idleCounter = 0;
    /// <summary>
    /// Read by UpdateIdleCounter: the call numbered idleRepeat - 1 may pick the alternate idle, and
    /// the call numbered idleRepeat always does.
    /// </summary>
    private int idleRepeat = 4; // CHANGE HERE ---> IDLE TIME BETWEEN IDLE ANIMATIONS: idleRepeat * 5 SECONDS

    /// <summary>
    /// Written to IdleParameterInt every frame; UpdateIdleCounter sets it to 0 or 1, and
    /// SetAnimatorParameters zeroes it outside the two idle states.
    /// </summary>
    private int idl = 0; // Idle Variables

    /// <summary>
    /// Previous-frame copies of the footstep curves let UpdateFootsteps detect when a curve crosses
    /// zero between frames.
    /// </summary>
    private float currentFrameFootstepLeft = 0f;
    private float lastFrameFootstepLeft = 0f;
    private float currentFrameFootstepRight = 0f;
    private float lastFrameFootstepRight = 0f;

    /// <summary>
    /// Rates are weight units per second, scaled by Time.deltaTime: at 10 a layer reaches full
    /// weight in 0.1 s, at 1 it fades from 1 to 0 in 1 s, and the wall fade at 5 takes 0.2 s.
    /// </summary>
    private const float receptionMaskIncreaseSpeed = 10f;
    private const float receptionMaskDecreaseSpeed = 1f;
    private const float damageMaskIncreaseSpeed = 10f;
    private const float damageMaskDecreaseSpeed = 1f;
    private const float wallMaskIncreaseSpeed = 10f;
    private const float wallMaskDecreaseSpeed = 5f;

    /// <summary>
    /// Start sets these to the fixed layer numbers 1 to 5, so the controller's layer order must
    /// match; layer 0 is the base layer used for the idle state checks.
    /// </summary>
    private int receptionMaskLayerIndex = 0;
    private int damageMaskLayerIndex = 0;
    private int inclinationInternalMaskLayerIndex = 0;
    private int inclinationExternalMaskLayerIndex = 0;
    private int wallMaskLayerIndex = 0;

    private float receptionMaskLayerWeight = 0f;
    private float damageMaskLayerWeight = 0f;
    private float inclinationInternalMaskLayerWeight = 0f;
    private float inclinationExternalMaskLayerWeight = 0f;
    private float wallMaskLayerWeight = 0f;

    /// <summary>
    /// For each blended layer, the set flag keeps the layer under control and the increase and
    /// decrease flags pick the direction; control is released only after the weight fades back to
    /// 0.
    /// </summary>
    private bool increaseReceptionMaskLayerWeight = false;
    private bool decreaseReceptionMaskLayerWeight = false;
    private bool increaseDamageMaskLayerWeight = false;
    private bool decreaseDamageMaskLayerWeight = false;
    private bool increaseWallMaskLayerWeight = false;
    private bool decreaseWallMaskLayerWeight = false;

    private bool setReceptionWeight = false;
    private bool setDamageWeight = false;
    private bool setWallWeight = false;

    /// <summary>
    /// When true, a landing scales the reception layer's peak weight by fall height instead of
    /// always using 1.
    /// </summary>
    private bool useVariableReceptionWeight = true;
    private float maximumReceptionWeight = 1f;

    /// <summary>
    /// Either 1 or -1 during play; its sign chooses which leg leads the jump animation.
    /// </summary>
    private int jumpingLegParameter = 1;
    private int lastJumpingLegParameter = 1; // For continuous jump animation control

    /// <summary>
    /// Set on landing and cleared once 0.5 s have passed and the player is moving; while it is set,
    /// the leg is not re-read from the animation and the next jump uses the opposite leg.
    /// </summary>
    private bool isDoingContinousJumps = false;
    private float doingContinousJumpsCounter = 0f;

    /// <summary>
    /// Makes sure DeadRandomParameter is chosen only once per grounded death.
    /// </summary>
    private bool setDeadAnimationRandomParameter = false;

    /// <summary>
    /// Smoothed value sent as ArmsParameter, moving toward -1, 0 or 1 depending on the wall side.
    /// </summary>
    private float armsParameter = 0f;

    [SerializeField]
    private bool _startInCutscene = false;
    public bool StartInCutscene { get { return _startInCutscene; } set { _startInCutscene = value; } }

    /// <summary>
    /// While this is true in a cutscene, SetAnimatorParameters skips writing the locomotion
    /// parameters, so values set from outside stay in place; any frame outside a cutscene clears
    /// it, and so does each accessor call.
    /// </summary>
    private bool useValuesFromSLATECutscene = false; // This must be activated from slate

    [Range(0,1)]
    private float walkingFastAnimationAdjustment = 1f;

    private void Start()
    {
        // Player Manager check ---------------
        if (man.playerManager == null)
        {
            // Asks GlobalManagers to resolve the player references when man.playerManager is not
            // yet set; playerMan is read from it right after in either case.
            GlobalManagers.CheckPlayerVariables();
        }
        playerMan = man.playerManager;
        playerSoundsMan = playerMan.SoundsManager;
        // ------------------------------------
        if (AnimatorComp == null)
        {
            // Falls back to an Animator on the same GameObject when none is assigned in the
            // inspector.
            AnimatorComp = GetComponent<Animator>();
        }

        if (_startInCutscene)
        {
            AnimatorComp.SetBool("IsInCutscene", true);
        }

        // Starts at 1 to match the initial jumpingLegParameter.
        AnimatorComp.SetFloat("JumpingLegParameter", 1);

        receptionMaskLayerIndex = 1;
        damageMaskLayerIndex = 2;
        inclinationInternalMaskLayerIndex = 3;
        inclinationExternalMaskLayerIndex = 4;
        wallMaskLayerIndex = 5;

        // Every mask layer starts at zero weight, so only the base layer plays until a blend
        // begins.
        AnimatorComp.SetLayerWeight(receptionMaskLayerIndex, 0f);
        AnimatorComp.SetLayerWeight(damageMaskLayerIndex, 0f);
        AnimatorComp.SetLayerWeight(inclinationInternalMaskLayerIndex, 0f);
        AnimatorComp.SetLayerWeight(inclinationExternalMaskLayerIndex, 0f);
        AnimatorComp.SetLayerWeight(wallMaskLayerIndex, 0f);
    }

    /// <summary>
    /// Must be called every frame after Start; the timers and blends advance by Time.deltaTime, so
    /// skipped calls pause them.
    /// </summary>
    public void UpdatePlayerAnimator()
    {
            SetAnimatorParameters(playerMan.States, playerMan.MovParameters);
            UpdateFootsteps();
    }

    /// <summary>
    /// Maps the flags in s and the values in p onto animator parameters, then advances the
    /// jump-leg, landing, wall, damage, death and idle logic, all of which keep state in this
    /// component's fields between calls.
    /// </summary>
    private void SetAnimatorParameters(PlayerManager.PlayerStates s, PlayerManager.PlayerMovementParameters p)
    {
        // -------------------------------------------------- DIRECTOR ANIMATION CLIPS EXCLUSIVE SECTION
        AnimatorComp.SetBool("IsInCutscene", s.isInCutscene);
        if(!s.isInCutscene)
        {
            // Leaving the cutscene hands locomotion control back to this method.
            useValuesFromSLATECutscene = false;
        }
        // --------------------------------------------------

        // IsMoving: true while walking or running outside cutscenes
        bool isMov = ((s.isWalking || s.isRunning) && !s.isInCutscene);

        // Equivalent to !isInCutscene || !useValuesFromSLATECutscene: locomotion is written unless
        // a cutscene has taken it over.
        if ((!s.isInCutscene) || (s.isInCutscene && !useValuesFromSLATECutscene))
        {
            AnimatorComp.SetBool("IsWalking", s.isWalking);
            AnimatorComp.SetBool("IsRunning", s.isRunning);
            AnimatorComp.SetBool("IsSprinting", s.isSprinting);
            AnimatorComp.SetFloat("RunSprintParameter", p.runSprintParameter);
            // WalkRunParameter is the sum of both blend values; for example, walk 1 plus runSprint
            // 0.5 gives 1.5.
            AnimatorComp.SetFloat("WalkRunParameter", p.walkRunParameter + p.runSprintParameter);
            AnimatorComp.SetFloat("LateralDirectionParameter", p.lateralDirectionParameter);
            float speedWalkRun = p.inputParameter;
            if (s.isRunning && !s.isSprinting)
            {
                speedWalkRun *= walkingFastAnimationAdjustment;
            }
            // The floor keeps Speed strictly positive; an input of 0 is written as 0.0001.
            if (speedWalkRun < 0.0001f)
            {
                speedWalkRun = 0.0001f;
            }
            AnimatorComp.SetFloat("Speed", speedWalkRun);

            if (isMov)
            {
                AnimatorComp.SetBool("IsMoving", true);
            }
            else
            {
                AnimatorComp.SetBool("IsMoving", false);
            }
        }

        AnimatorComp.SetBool("IsJumping", s.isJumping);
        AnimatorComp.SetBool("IsFalling", s.isFalling);
        AnimatorComp.SetBool("IsFallingHigh", s.isFallingHigh);
        AnimatorComp.SetBool("IsFallingToDeath", s.isFallingToDeath);
        AnimatorComp.SetBool("HasJustFallen", s.hasJustFallen);

        AnimatorComp.SetBool("IsDead", s.isDead);
        AnimatorComp.SetBool("IsDeadByFall", s.isDeadByFall);
        AnimatorComp.SetBool("ShouldDieOnSpot", s.shouldDieOnSpot);
        AnimatorComp.SetBool("IsInDanger", s.isInDanger);

        // Choose which leg makes the jump from the current animation
        if ((isMov) && (!s.isJumping) && (!s.isFalling) && (!s.hasJustFallen) && (!isDoingContinousJumps))
        {
            // While moving on the ground, the sign of the JumpingLeg curve sets which leg leads a
            // jump that starts now, with 0 counting as positive; this is skipped inside the
            // post-landing window so the alternation below is kept.
            if (AnimatorComp.GetFloat("JumpingLeg") >= 0)
            {
                jumpingLegParameter = 1;
            }
            else
            {
                jumpingLegParameter = -1;
            }
            AnimatorComp.SetFloat("JumpingLegParameter", jumpingLegParameter);
        }
        // ------------------------------

        // Jump alternancy
        if (s.isJumping)
        {
            if (isDoingContinousJumps)
            {
                // Jumping again inside the post-landing window flips the last leg, so 1 becomes
                // -1; clearing the flag lets later frames of this jump store the new leg as the
                // last one.
                jumpingLegParameter = -lastJumpingLegParameter;
                AnimatorComp.SetFloat("JumpingLegParameter", jumpingLegParameter);
                isDoingContinousJumps = false;
            }
            else
            {
                // store last jumping leg value
                lastJumpingLegParameter = jumpingLegParameter;
            }
        }

        // Continous jumping
        // Landing is received by "s.hasJustFallen" boolean
        // With this condition "isDoingContinousJumps" boolean turns true
        // Then this method cancels the boolean after 0.5s of moving, allowing player to continue jump again
        if (!s.isInCutscene)
        {
            if (s.hasJustFallen)
            {
                // Every landing frame restarts the window.
                isDoingContinousJumps = true;
                doingContinousJumpsCounter = 0f;
            }

            if (isDoingContinousJumps)
            {
                // The counter runs even while standing still, but the window closes only once the
                // player moves, so a player who lands and waits keeps the alternate leg for the
                // next jump.
                if (isMov && doingContinousJumpsCounter >= 0.5f)
                {
                    isDoingContinousJumps = false;
                }
                else
                {
                    doingContinousJumpsCounter += 1f * Time.deltaTime;
                }
            }
        }
        else
        {
            // A cutscene cancels the window, so a later jump reads its leg from the animation.
            isDoingContinousJumps = false;
            doingContinousJumpsCounter = 0f;
        }
        
        // Reception Animation Weight Control
        if (s.hasJustFallen)
        {
            // A landing starts the reception blend rising toward maximumReceptionWeight.
            setReceptionWeight = true;
            increaseReceptionMaskLayerWeight = true;
            decreaseReceptionMaskLayerWeight = false;

            // Variable size to edit the maximum value that the reception mask can reach
            if (useVariableReceptionWeight)
            {
                // Get fall height
                float fallHeight = playerMan.GetLastFallDistance();
                // Fall height is clamped to the range 0 to half of bigJumpHeight, while the
                // interpolation's input range ends at 35% of it. With bigJumpHeight 4, falls are
                // clamped to 0..2 but the input range is 0..1.4, so heights between 1.4 and 2 lie
                // past that range, which is why the result is capped at 1 below.
                float clampedFallHeight = Mathf.Clamp(fallHeight, 0f, (man.playerManager.bigJumpHeight * 0.5f));

                float minimumFallHeight = man.playerManager.bigJumpHeight * 0.35f;

                maximumReceptionWeight = EtherbornUtils.LinearInterpolation(clampedFallHeight, 0f, minimumFallHeight, 0f, 1f);

                if (maximumReceptionWeight > 1f)
                {
                    maximumReceptionWeight = 1f;
                }
            }
            else
            {
                maximumReceptionWeight = 1f;
            }
        }

        // Dying during a reception blend switches it straight to fading out.
        if (setReceptionWeight && s.isDead)
        {
            increaseReceptionMaskLayerWeight = false;
            decreaseReceptionMaskLayerWeight = true;
        }

        if (setReceptionWeight)
        {
            if (increaseReceptionMaskLayerWeight)
            {
                // The weight rises at 10 per second until it reaches the peak, then fades at 1 per
                // second; a peak of 0.5 is reached in 0.05 s and gone again 0.5 s later.
                receptionMaskLayerWeight += receptionMaskIncreaseSpeed * Time.deltaTime;
                if (receptionMaskLayerWeight >= maximumReceptionWeight)
                {
                    receptionMaskLayerWeight = maximumReceptionWeight;
                    increaseReceptionMaskLayerWeight = false;
                    decreaseReceptionMaskLayerWeight = true;
                }
            }

            if (decreaseReceptionMaskLayerWeight)
            {
                receptionMaskLayerWeight -= receptionMaskDecreaseSpeed * Time.deltaTime;
                if (receptionMaskLayerWeight <= 0f)
                {
                    receptionMaskLayerWeight = 0f;
                    decreaseReceptionMaskLayerWeight = false;
                    // Control is released only at exactly 0, so this path never leaves the layer
                    // partly weighted.
                    setReceptionWeight = false;
                }
            }

            AnimatorComp.SetLayerWeight(receptionMaskLayerIndex, receptionMaskLayerWeight);
        }
        else
        {
            increaseReceptionMaskLayerWeight = false;
            decreaseReceptionMaskLayerWeight = false;
        }

        // As a failsafe if weight is not set to 0 when the condition "setReceptionWeight" turn to false
        if ((AnimatorComp.GetLayerWeight(receptionMaskLayerIndex) > 0f) && (!increaseReceptionMaskLayerWeight) && (!decreaseReceptionMaskLayerWeight))
        {
            AnimatorComp.SetLayerWeight(receptionMaskLayerIndex, 0f);
        }

        // Normal Inclination Control
        AnimatorComp.SetFloat("NormalInclinationParameter", p.normalInclinationParameter);

        // Negative inclination weights the internal layer and positive inclination weights the
        // external one, each by magnitude; -0.3 gives internal 0.3 and external 0.
        if (p.normalInclinationParameter < 0f)
        {
            inclinationInternalMaskLayerWeight = Mathf.Abs(p.normalInclinationParameter);
            inclinationExternalMaskLayerWeight = 0f;
        }
        else if (p.normalInclinationParameter > 0f)
        {
            inclinationInternalMaskLayerWeight = 0f;
            inclinationExternalMaskLayerWeight = Mathf.Abs(p.normalInclinationParameter);
        }
        else
        {
            inclinationInternalMaskLayerWeight = 0f;
            inclinationExternalMaskLayerWeight = 0f;
        }

        AnimatorComp.SetLayerWeight(inclinationInternalMaskLayerIndex, inclinationInternalMaskLayerWeight);
        AnimatorComp.SetLayerWeight(inclinationExternalMaskLayerIndex, inclinationExternalMaskLayerWeight);

        // Arms Parameter Control
        float tempArmsControl = 0f;
        // A front wall takes precedence over side walls and centres the arms; a left wall gives -1
        // and a right wall gives 1.
        if (s.isInWallFront)
        {
            tempArmsControl = 0f;
        }
        else if (s.isInWallLeft)
        {
            tempArmsControl = -1f;
        }
        else if (s.isInWallRight)
        {
            tempArmsControl = 1f;
        }
        else
        {
            tempArmsControl = 0f;
        }

        // Moves at most 5 units per second, so swinging from 0 to -1 takes 0.2 s instead of
        // snapping.
        armsParameter = Mathf.MoveTowards(armsParameter, tempArmsControl, 5f * Time.deltaTime);

        AnimatorComp.SetFloat("ArmsParameter", armsParameter);

        // Wall Holding Weight Control
        if (s.isInWallFront || s.isInWallRight || s.isInWallLeft)
        {
            // Dying at a wall fades the wall layer out; if no blend was active, setWallWeight
            // stays false and nothing changes.
            if (!s.isDead)
            {
                setWallWeight = true;
                increaseWallMaskLayerWeight = true;
                decreaseWallMaskLayerWeight = false;
            }
            else
            {
                increaseWallMaskLayerWeight = false;
                decreaseWallMaskLayerWeight = true;
            }
        }
        else
        {
            // Leaving the wall starts a fade at 5 per second only when a blend is active.
            if (setWallWeight)
            {
                increaseWallMaskLayerWeight = false;
                decreaseWallMaskLayerWeight = true;
            }
        }

        if (setWallWeight)
        {
            if (increaseWallMaskLayerWeight)
            {
                wallMaskLayerWeight += wallMaskIncreaseSpeed * Time.deltaTime;
                // The weight stays at 1 while the player remains at the wall, because the increase
                // flag is set again on each such frame.
                if (wallMaskLayerWeight >= 1f)
                {
                    wallMaskLayerWeight = 1f;
                    increaseWallMaskLayerWeight = false;
                }
            }

            if (decreaseWallMaskLayerWeight)
            {
                wallMaskLayerWeight -= wallMaskDecreaseSpeed * Time.deltaTime;
                if (wallMaskLayerWeight <= 0f)
                {
                    wallMaskLayerWeight = 0f;
                    setWallWeight = false;
                    decreaseWallMaskLayerWeight = false;
                }
            }

            AnimatorComp.SetLayerWeight(wallMaskLayerIndex, wallMaskLayerWeight);
        }
        else
        {
            increaseWallMaskLayerWeight = false;
            decreaseWallMaskLayerWeight = false;
        }

        // Damage Animation Weight Control
        if (s.isInDanger && !s.isDead)
        {
            // Danger while alive raises the damage layer; once danger ends, a full weight fades
            // out over one second.
            setDamageWeight = true;
            increaseDamageMaskLayerWeight = true;
            decreaseDamageMaskLayerWeight = false;
        }
        else
        {
            if (setDamageWeight)
            {
                increaseDamageMaskLayerWeight = false;
                decreaseDamageMaskLayerWeight = true;
            }
        }

        if (setDamageWeight)
        {
            if (increaseDamageMaskLayerWeight)
            {
                damageMaskLayerWeight += damageMaskIncreaseSpeed * Time.deltaTime;
                if (damageMaskLayerWeight >= 1f)
                {
                    damageMaskLayerWeight = 1f;
                    increaseDamageMaskLayerWeight = false;
                }
            }

            if (decreaseDamageMaskLayerWeight)
            {
                damageMaskLayerWeight -= damageMaskDecreaseSpeed * Time.deltaTime;
                if (damageMaskLayerWeight <= 0f)
                {
                    damageMaskLayerWeight = 0f;
                    setDamageWeight = false;
                    decreaseDamageMaskLayerWeight = false;
                }
            }

            AnimatorComp.SetLayerWeight(damageMaskLayerIndex, damageMaskLayerWeight);
        }
        else
        {
            increaseDamageMaskLayerWeight = false;
            decreaseDamageMaskLayerWeight = false;
        }

        // Normal Dead Parameter Control
        if ((s.isDead || s.isDeadByFall) && s.isGrounded)
        {
            if (!setDeadAnimationRandomParameter)
            {
                setDeadAnimationRandomParameter = true;
                int deadValue = 0;
                // On-spot deaths always use variant 2; otherwise Random.Range with int bounds
                // returns 0 or 1, because the upper bound is exclusive.
                if (s.shouldDieOnSpot)
                {
                    deadValue = 2;
                }
                else
                {
                    deadValue = Random.Range(0, 2);
                }
                AnimatorComp.SetFloat("DeadRandomParameter", deadValue);
            }
        }
        else
        {
            // Cleared whenever the player is not both dead and grounded, so the next death picks a
            // variant again.
            setDeadAnimationRandomParameter = false;
        }

        // Idle Control //
        if (!AnimatorComp.GetCurrentAnimatorStateInfo(0).IsName("IDLE BASIC"))
        {
            // Any base-layer state other than IDLE BASIC restarts the idle count.
            idleCounter = 0;
        }
        if (!AnimatorComp.GetCurrentAnimatorStateInfo(0).IsName("IDLE BASIC"))
        {
            if (!AnimatorComp.GetCurrentAnimatorStateInfo(0).IsName("IDLE LOOKING"))
            {
                // idl is kept only in IDLE BASIC or IDLE LOOKING, so a value chosen during idle
                // survives the switch into IDLE LOOKING.
                idl = 0;
            }
        }
        
        AnimatorComp.SetInteger("IdleParameterInt", idl);
    }

    /// <summary>
    /// Plays a step when FootstepLeft rises through zero (negative last frame, positive now) or
    /// when FootstepRight falls through zero; a frame exactly at 0 fires nothing. Each last-frame
    /// value is stored after its check, so the next call compares against this frame.
    /// </summary>
    private void UpdateFootsteps()
    {
        currentFrameFootstepLeft = AnimatorComp.GetFloat("FootstepLeft");

        if (currentFrameFootstepLeft > 0f && lastFrameFootstepLeft < 0f)
        {
            PlayerPlayFootstep();
        }

        lastFrameFootstepLeft = AnimatorComp.GetFloat("FootstepLeft");

        currentFrameFootstepRight = AnimatorComp.GetFloat("FootstepRight");

        if (currentFrameFootstepRight < 0f && lastFrameFootstepRight > 0f)
        {
            PlayerPlayFootstep();
        }

        lastFrameFootstepRight = AnimatorComp.GetFloat("FootstepRight");
    }

    /// <summary>
    /// Zeroes the stored weights and the animator layers together but leaves the set, increase and
    /// decrease flags alone, so an active blend continues from 0 on the next update.
    /// </summary>
    public void ResetMaskLayersWeight()
    {
        receptionMaskLayerWeight = 0f;
        damageMaskLayerWeight = 0f;
        wallMaskLayerWeight = 0f;
        inclinationInternalMaskLayerWeight = 0f;
        inclinationExternalMaskLayerWeight = 0f;

        AnimatorComp.SetLayerWeight(receptionMaskLayerIndex, receptionMaskLayerWeight);
        AnimatorComp.SetLayerWeight(damageMaskLayerIndex, damageMaskLayerWeight);
        AnimatorComp.SetLayerWeight(wallMaskLayerIndex, wallMaskLayerWeight);
        AnimatorComp.SetLayerWeight(inclinationInternalMaskLayerIndex, inclinationInternalMaskLayerWeight);
        AnimatorComp.SetLayerWeight(inclinationExternalMaskLayerIndex, inclinationExternalMaskLayerWeight);
    }

    public void PlayerPlayFootstep()
    {
        // Passes false to PlayStep for every footstep, whether it comes from UpdateFootsteps or
        // from an outside call.
        playerSoundsMan.PlayStep(false);
    }

    public void PlayerPlayLanding()
    {
        playerSoundsMan.PlayLanding();
    }

    public void PlayerDeathRespawn()
    {
        playerMan.DeathRespawn();
    }

    /// <summary>
    /// Each call advances the idle count unless idl is 2. With idleRepeat 4, calls 1 and 2 set 0,
    /// call 3 picks 0 or 1 at random, call 4 sets 1, and later calls set 0 until
    /// SetAnimatorParameters resets the count outside IDLE BASIC.
    /// </summary>
    public void UpdateIdleCounter()
    {
        if (idl != 2)
        {
            idleCounter++;
            if (idleCounter == (idleRepeat - 1))
            {
                idl = EtherbornUtils.RandomBoolean() ? 1 : 0;
            }
            else if (idleCounter == idleRepeat)
            {
                idl = 1;
            }
            else
            {
                idl = 0;
            }
        }
    }

    /// <summary>
    /// Clears the locomotion, fall, danger, death and idle parameters in one step;
    /// JumpingLegParameter stays 0 until the next grounded, moving frame sets it to 1 or -1.
    /// </summary>
    public void ResetAnimatorMovementParameters()
    {
        AnimatorComp.SetBool("IsWalking", false);
        AnimatorComp.SetBool("IsRunning", false);
        AnimatorComp.SetBool("IsSprinting", false);
        AnimatorComp.SetBool("IsMoving", false);
        AnimatorComp.SetBool("HasJustFallen", false);
        AnimatorComp.SetFloat("Speed", 0f);
        AnimatorComp.SetFloat("WalkRunParameter", 0f);
        AnimatorComp.SetFloat("RunSprintParameter", 0f);
        AnimatorComp.SetFloat("LateralDirectionParameter", 0f);
        AnimatorComp.SetBool("IsFallingToDeath", false);
        AnimatorComp.SetBool("IsInDanger", false);
        AnimatorComp.SetBool("IsDead", false);
        AnimatorComp.SetBool("IsDeadByFall", false);
        AnimatorComp.SetBool("ShouldDieOnSpot", false);
        AnimatorComp.SetFloat("IdleParameter", 0f);
        AnimatorComp.SetInteger("IdleParameterInt", 0);
        AnimatorComp.SetFloat("JumpingLegParameter", 0f);
        AnimatorComp.SetFloat("ArmsParameter", 0f);
        AnimatorComp.SetFloat("DeadRandomParameter", 0f);
        AnimatorComp.SetFloat("NormalInclinationParameter", 0f);
    }

    public void SetIsEnteringPortalTrigger()
    {
        AnimatorComp.SetTrigger("IsEnteringPortal");
    }

    public void SetIsLevingPortalTrigger()
    {
        AnimatorComp.SetTrigger("IsLeavingPortal");
    }

    public void UpdateAnimatorStateImmediately()
    {
        // Animator.Update with a zero delta applies the current parameters and evaluates the pose
        // without advancing time, so changes show within the same frame.
        AnimatorComp.Update(0f);
    }

    // -------------------------------------------------- DIRECTOR ANIMATION CLIPS EXCLUSIVE SECTION
    public void SetUseValuesFromSLATECutscene(bool b)
    {
        // Every accessor below overwrites this, so the most recent call decides whether locomotion
        // is left to the cutscene.
        useValuesFromSLATECutscene = b;
    }

    public bool GetBoolParameter(string param, bool setValuesFromSlate = false)
    {
        // Passing the default false hands locomotion back to SetAnimatorParameters, even for a
        // read.
        SetUseValuesFromSLATECutscene(setValuesFromSlate);
        if (AnimatorComp == null)
        {
            // Looked up here as well, since these methods can be called before Start has resolved
            // the Animator.
            AnimatorComp = GetComponent<Animator>();
        }
        return AnimatorComp.GetBool(param);
    }

    public float GetFloatParameter(string param, bool setValuesFromSlate = false)
    {
        SetUseValuesFromSLATECutscene(setValuesFromSlate);
        if (AnimatorComp == null)
        {
            AnimatorComp = GetComponent<Animator>();
        }
        return AnimatorComp.GetFloat(param);
    }

    public void SetBoolParameter(string param, bool value, bool setValuesFromSlate = false)
    {
        SetUseValuesFromSLATECutscene(setValuesFromSlate);
        if (AnimatorComp == null)
        {
            AnimatorComp = GetComponent<Animator>();
        }
        // The setters skip the write when the GameObject has no Animator.
        if (AnimatorComp != null)
        {
            AnimatorComp.SetBool(param, value);
        }
    }

    public void SetFloatParameter(string param, float value, bool setValuesFromSlate = false)
    {
        SetUseValuesFromSLATECutscene(setValuesFromSlate);
        if (AnimatorComp == null)
        {
            AnimatorComp = GetComponent<Animator>();
        }
        if (AnimatorComp != null)
        {
            AnimatorComp.SetFloat(param, value);
        }
    }

    public void ToggleActiveState()
    {
        // Flips the Animator's enabled flag, so two calls restore the original state.
        AnimatorComp.enabled = !AnimatorComp.enabled;
    }
    // --------------------------------------------------
}
