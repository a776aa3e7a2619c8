/*
 * Steers a physics body each frame from the master's move, jump and dash input, with movement
 * taken relative to the camera's yaw. Update builds the move vector and refreshes the dash,
 * grounded and sprint state, then MovementHandler recharges stamina and hands control to grounded
 * or air steering before jumps and dashes are read. A dash starts a coroutine that keeps the
 * velocity at dash speed, or homes in on a locked enemy, until the dash time runs out or StopDash
 * cancels it. LateUpdate stores the position, velocity and grounded flag, which StopDash and the
 * collision handler read back as last frame's values.
 */
using UnityEngine;
using System.Collections;

public class p_MovementController : p_Base
{
    [Header("Walk")]
    [SerializeField] private float w_Acceleration;
    [SerializeField] private float w_MinSpeed;
    [SerializeField] private float w_MaxSpeed;
    [SerializeField] private float w_SideBrake;

    [Header("Sprint")]
    [SerializeField]
    [Range(0, 1)]
    private float sprintThreshold;
    [SerializeField] private float s_Acceleration;
    [SerializeField] private float s_MinSpeed;
    [SerializeField] private float s_MaxSpeed;
    [SerializeField] private float s_SideBrake;
    /// <summary>
    /// Seconds for sprintProgress to climb from 0 to 1, so it must not be zero.
    /// </summary>
    [SerializeField] private float s_SprintChargeTime = 3;
    /// <summary>
    /// Reset only while grounded and not sprinting, so the sprint ramp survives a jump.
    /// </summary>
    private float sprintProgress;

    [Space]
    [SerializeField] private float ws_autoBrake;

    [Header("In Air")]
    [SerializeField] private float a_Acceleration;
    [SerializeField] private float a_MaxSpeed;
    [SerializeField] private float a_AutoBrake;
    [Space]
    [SerializeField] private float a_GlidingMaxSpeed;
    [SerializeField] private float a_GlidingSlow;
    [SerializeField] private float a_JumpMinSpeed;
    [SerializeField] private float a_JumpMaxSpeed;
    [SerializeField] private float a_JumpStaminaCost;

    [Header("Dash")]
    [SerializeField] private float d_Speed;
    [SerializeField] private float d_LockedSpeed;
    [SerializeField] private float d_Duration;
    [SerializeField] private float d_CooldownTime;
    /// <summary>
    /// Percent of the cooldown counted as already passed after a dash hit; with 50, StopDash puts
    /// lastDashTime half a cooldown in the past.
    /// </summary>
    [SerializeField] private float d_CooldownPercentOnHit = 50;
    /// <summary>
    /// Negative infinity makes the dash, jump and stamina timers ready on the first frame.
    /// </summary>
    private float lastDashTime = float.NegativeInfinity;
    private bool dashLocked = false;
    private e_Being enemyLocked = null;
    /// <summary>
    /// After a hit, x is the speed along the previous horizontal direction and y the upward speed.
    /// </summary>
    [SerializeField] private Vector2 d_VelOnHit;

    [Header("Jump")]
    [SerializeField] private float jumpMinSpeed;
    [SerializeField] private float jumpMaxSpeed;
    [SerializeField] private float jumpChargeSpeed;
    [SerializeField] private float jumpCooldown;
    private float jumpPowerProgress;
    private float lastJumpTime = float.NegativeInfinity;

    [Header("Stamina")]
    [SerializeField] private float st_Max;
    [SerializeField] private float st_RechargeSpeed;
    [SerializeField] private float st_InAirRechargeSpeed;
    [SerializeField] private float st_InAirWaitBeforeCharge;
    private float lastStaminaUseTime = float.NegativeInfinity;
    private float currentStamina;

    [Header("Miscellaneous")]
    [SerializeField] private LayerMask whatIsGround;
    public bool grounded { get; private set; }
    public bool sprinting { get; private set; }
    public bool IsDashing { get; protected set; }
    /// <summary>
    /// While false, Update forces grounded off, so the ground check cannot catch the body right
    /// after takeoff.
    /// </summary>
    private bool JumpUp { get { return Time.time > lastJumpTime + jumpCooldown; } }
    private bool StaminaRechargeUp { get { return Time.time > lastStaminaUseTime + st_InAirWaitBeforeCharge; } }
    private bool DashUp { get { return Time.time > lastDashTime + d_CooldownTime; } }
    public float JumpPowerProgress { get { return jumpPowerProgress; } }
    /// <summary>
    /// Fraction of the cooldown that has passed; with a cooldown of 2, half a second after a dash
    /// it gives 0.25.
    /// </summary>
    public float DashCurrentCooldown { get { return DashUp ? 1 : (Time.time - lastDashTime) / d_CooldownTime; } }
    public bool DashLocked { get { return dashLocked; } }
    public e_Being EnemyLocked { get { return enemyLocked; } }

    /// <summary>
    /// Written in LateUpdate, so during Update and collision callbacks these hold the previous
    /// frame's values.
    /// </summary>
    public Vector3 OldBodyPos { get; protected set; }
    public Vector3 OldVelocity { get; protected set; }
    public bool OldGrounded { get; protected set; }
    public float CurrentStamina { get { return currentStamina; } }
    public float MaxStamina { get { return st_Max; } }

    private Vector3 moveVector;
    /// <summary>
    /// Taken before GroundedMovementHandler scales moveVector, so speed caps use the raw input
    /// strength.
    /// </summary>
    private float moveVectorMagnitude;

    //CACHE
    private Transform sbCalculator;



    protected override void Awake()
    {
        base.Awake();

        //CREATION SIDEBRAKE CALCULATOR
        GameObject gameObject = new GameObject();
        gameObject.name = "SideBrakeCalculator";
        gameObject.transform.SetParent(Body);
        gameObject.transform.position = Body.position;
        sbCalculator = gameObject.transform;

        currentStamina = st_Max;
        MoveDirection = Body.forward;
    }
    public Vector3 MoveDirection { get; private set; }
    protected void Update()
    {
        //UPDATE MOVEVECTOR
        if (Master != null && !IsDead)
        {
            // Pitch is zeroed for the transform so that looking up or down does not tilt the input
            // into the ground or the sky, and is restored afterwards.
            float oldCamRot = CamPivot.eulerAngles.x;
            CamPivot.eulerAngles = CamPivot.eulerAngles.SetX(0); moveVector = CamPivot.TransformVector(Master.MoveInput);
            CamPivot.eulerAngles = CamPivot.eulerAngles.SetX(oldCamRot);
        }
        else
        {
            // A zero vector makes both movement handlers take their auto-brake branch.
            moveVector = Vector3.zero;
        }

        //UPDATE moveVectorMagnitude
        moveVectorMagnitude = moveVector.magnitude;

        //UPDATE MOVEDIRECTION
        if (moveVector != Vector3.zero)
        {
            // Keeps the last non-zero input, so the facing stays put when the input is released.
            MoveDirection = moveVector;
        }

        //UPDATE DASH
        if (IsDashing && Time.time > lastDashTime + d_Duration)
        {
            IsDashing = false;
        }


        //UPDATE GROUNDED SENSOR
        if (IsDashing || !JumpUp)
        {
            grounded = false;
        }
        else
        {
            Collider[] coll = Physics.OverlapSphere(FeetColl.transform.position, FeetColl.radius, whatIsGround);
            grounded = coll.Length > 0;
        }

        //UPDATE SPRINTING
        sprinting = grounded ? moveVectorMagnitude > sprintThreshold : false;

        //UPDATE sprintProgress
        if (sprinting)
        {
            // With a charge time of 3 at 60 frames per second, each frame adds about 0.0056, so it
            // reaches 1 after three seconds.
            sprintProgress = Utilities.AddWithLimit(sprintProgress, 1 / s_SprintChargeTime * Time.deltaTime, 0, 1);
        }
        else if (grounded)
        {
            sprintProgress = 0;
        }

        //UPDATE MOVEMENT
        MovementHandler();
    }

    private void LateUpdate()
    {
        //OLD VARS UPDATE
        UpdateOldVars();
    }

    private void MovementHandler()
    {
        // On the ground stamina always recharges; in the air it recharges only once the wait since
        // the last use has passed.
        if(grounded || StaminaRechargeUp)
            currentStamina = Utilities.AddWithLimit(currentStamina, (grounded ? st_RechargeSpeed : st_InAirRechargeSpeed) * Time.deltaTime, 0, st_Max);

        if (grounded)
        {
            GroundedMovementHandler();
        }
        else if (!IsDashing)
        {
            InAirMovementHandler();
        }

        //JUMP AND DASH
        if (!IsDead)
        {
            JumpAndDashHandler();
        }
        
    }

    private void GroundedMovementHandler()
    {
        // Scales the input into this frame's acceleration step.
        moveVector *= (sprinting ? s_Acceleration : w_Acceleration) * Utilities.Delta;
        if (moveVector.magnitude > 0)
        {
            // The velocity goes into the calculator's local space, its sideways x part is braked
            // toward zero, and it is turned back to world space.
            sbCalculator.LookAt(sbCalculator.position + moveVector);
            R.velocity = sbCalculator.InverseTransformVector(R.velocity);
            R.velocity = R.velocity.SetX(R.velocity.x.SubtractFloat((sprinting ? s_SideBrake : w_SideBrake) * Utilities.Delta, 0, true));
            R.velocity = sbCalculator.TransformVector(R.velocity);
            // The walk cap lerps by strength over threshold: threshold 0.8 and strength 0.4 give
            // the midpoint of w_MinSpeed and w_MaxSpeed. The sprint cap uses (strength −
            // threshold)/(1 − threshold) times sprintProgress: strength 1 and progress 0.5 give
            // the midpoint.
            R.velocity = R.velocity.AddWithLimit(moveVector, sprinting ? Utilities.Lerp(s_MinSpeed, s_MaxSpeed, (moveVectorMagnitude - sprintThreshold)/(1 - sprintThreshold) * sprintProgress) : Utilities.Lerp(w_MinSpeed, w_MaxSpeed, moveVectorMagnitude/sprintThreshold), Utilities.CalculMode.NoYAxis, Utilities.LimitMode.Smooth, (sprinting ? s_Acceleration : w_Acceleration) * Utilities.Delta);
        }
        else
        {
            R.velocity = R.velocity.SubtractMagnitude(ws_autoBrake * Utilities.Delta, Utilities.CalculMode.ThreeAxis);
        }

        if (Master == null) return;
        if (Master.JumpHeld)
        {
            // The jump charge rises while jump is held and drains once it is released.
            jumpPowerProgress = Utilities.AddWithLimit(jumpPowerProgress, jumpChargeSpeed * Time.deltaTime, 0, 1);
        }
        else
        {
            jumpPowerProgress = Utilities.AddWithLimit(jumpPowerProgress, -jumpChargeSpeed * Time.deltaTime, 0, 1);
        }
    }

    private void InAirMovementHandler()
    {
        // A charge is never carried into the air.
        jumpPowerProgress = 0;

        moveVector *= a_Acceleration * Utilities.Delta;

        if (moveVector.magnitude > 0)
        {
            R.velocity = R.velocity.AddWithLimit(moveVector, a_MaxSpeed, Utilities.CalculMode.NoYAxis, Utilities.LimitMode.Smooth, 0);
        }
        else
        {
            R.velocity = R.velocity.SubtractMagnitude(a_AutoBrake * Utilities.Delta, Utilities.CalculMode.ThreeAxis);
        }

        if (Master == null) return;
        if (Master.JumpHeld)
        {
            // Gliding acts only when falling faster than a_GlidingMaxSpeed; it raises the vertical
            // speed by a_GlidingSlow per step, with -a_GlidingMaxSpeed passed as the upper limit.
            if (R.velocity.y > -a_GlidingMaxSpeed) return;

            R.velocity = R.velocity.SetY(R.velocity.y.AddWithLimit(a_GlidingSlow * Utilities.Delta, float.NegativeInfinity, -a_GlidingMaxSpeed));
        }
    }

    private void JumpAndDashHandler()
    {
        if (Master == null) return;
        if (Master.Jump)
        {
            if (grounded)
            {
                // A charge of 0.5 jumps at the midpoint of jumpMinSpeed and jumpMaxSpeed.
                R.velocity = R.velocity.SetY(Utilities.Lerp(jumpMinSpeed, jumpMaxSpeed, jumpPowerProgress));
                lastJumpTime = Time.time;
                jumpPowerProgress = 0;

                grounded = false;

                SendMessage("OnPlayerJump", true);
            }
            else if (currentStamina > 0)
            {
                // An air jump turns the horizontal speed toward the current input; with no input
                // the normalized zero vector leaves no horizontal speed.
                R.velocity = (R.velocity.SetY(0f).magnitude * moveVector.normalized);
                // With enough stamina the excess is 0 and the jump uses a_JumpMaxSpeed; stamina 5
                // against cost 10 gives excess 0.5 and the midpoint speed.
                R.velocity = R.velocity.SetY(Utilities.Lerp(a_JumpMinSpeed, a_JumpMaxSpeed, 1 - UseStaminaWithExcess(a_JumpStaminaCost)));
                lastJumpTime = Time.time;
                SendMessage("OnPlayerJump", true);
            }
        }
        else if (Master.Dash && DashUp)
        {
            //CALCUL DASH DIRECTION
            if(EnemyUnderVisor == null)
            {
                // Without a target the dash follows the camera ray pivot, vertical part included.
                R.velocity = CamRayPivot.forward * d_Speed;
            }
            else
            {
                R.velocity = (EnemyUnderVisor.BodyPos - Being.BodyPos).normalized * d_Speed;
            }

            //LOCK DASH GESTION
            if (EnemyLockable)
            {
                // Dash lock-on: the cooldown clock is set twice the dash duration into the future,
                // so the DashUp check cannot pass again while the locked dash is still homing.
                enemyLocked = EnemyUnderVisor;
                dashLocked = true;
                lastDashTime = Time.time + d_Duration * 2;
            }
            else
            {
                // An unlocked dash starts its cooldown right away.
                lastDashTime = Time.time;
            }

            //DASH
            MoveDirection = R.velocity.SetY(0).normalized;
            IsDashing = true;
            SendMessage("OnPlayerDash");
            // Started by name so that StopDash can stop it by the same name.
            StartCoroutine("DashCoroutine");

        }
    }

    IEnumerator DashCoroutine()
    {
        while (IsDashing)
        {
            // A locked dash aims again each frame and ends when the target is gone or dead.
            if (dashLocked)
            {

                //CALCUL DIRECTION BY POS
                if (enemyLocked != null && !enemyLocked.IsDead)
                {
                    R.velocity = (enemyLocked.BodyPos - Being.BodyPos).normalized * d_LockedSpeed;
                }
                else
                {
                    IsDashing = false;
                    break;
                }
            }
            else
            {
                // An unlocked dash keeps its current direction but has its speed set back to
                // d_Speed every frame.
                R.velocity = R.velocity.normalized * d_Speed;
            }

            yield return null;
        }

        // When the dash ends, the speed is cut to the air maximum while keeping the direction,
        // and a lock ends with it.
        R.velocity = R.velocity.normalized * a_MaxSpeed;
        dashLocked = false;
        enemyLocked = null;
    }
    public void StopDash(bool resetCooldown = false)
    {
        IsDashing = false;
        dashLocked = false;
        enemyLocked = null;

        if (resetCooldown)
        {
            // Killing the target makes the dash ready again at once.
            lastDashTime = float.NegativeInfinity;
        }
        else
        {
            // With a cooldown of 4 and 50 percent, lastDashTime becomes now − 2, so the dash is
            // ready again in two seconds.
            lastDashTime = Utilities.Lerp(Time.time, Time.time - d_CooldownTime, d_CooldownPercentOnHit * 0.01f);
        }

        // Stopping the coroutine here skips its end-of-dash speed cut, so the bounce below sets
        // the velocity instead.
        StopCoroutine("DashCoroutine");
        R.velocity = OldVelocity.SetY(0).normalized * d_VelOnHit.x + Vector3.up * d_VelOnHit.y;
    } 

    public void UseStamina(float amount)
    {
        // Stamina is floored at 0, and the air recharge wait starts over.
        currentStamina = currentStamina.SubtractFloat(amount, 0);
        lastStaminaUseTime = Time.time;
    }
    /// <summary>
    /// Returns the percentage of the stamina excess
    /// </summary>
    public float UseStaminaWithExcess(float amount)
    {
        // The excess is the share of the cost that stamina cannot cover: stamina 3 against cost 10
        // gives 0.7, and when stamina covers the cost the result is clamped to 0.
        float staminaExcessPercentage = - (currentStamina - amount)/amount;

        if (staminaExcessPercentage < 0)
        {
            staminaExcessPercentage = 0;
        }

        currentStamina = currentStamina.SubtractFloat(amount, 0);
        lastStaminaUseTime = Time.time;

        return staminaExcessPercentage;
    }
    private void UpdateOldVars()
    {
        OldBodyPos = Body.position;
        OldVelocity = R.velocity;
        OldGrounded = grounded;
    }

    private void OnDashHitSuccessful(HitSource hit)
    {
        // A dead target resets the cooldown; otherwise only part of it is refunded.
        StopDash(hit.hitBeing.IsDead);
    }

    private void OnCollisionEnter(Collision collision)
    {
        Debug.Log("" + OldVelocity.y + " / " + R.velocity.y);
        // On touching static geometry with almost no vertical speed in the previous frame, the
        // previous height and velocity are put back, so the contact does not change the body's
        // height or speed.
        if (Mathf.Abs(OldVelocity.y) < 0.1f && collision.collider.gameObject.isStatic)
        {
            Body.position = Body.position.SetY(OldBodyPos.y);
            R.velocity = OldVelocity;
        }
    }
}
