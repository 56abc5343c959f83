/*
 * Drives a Rigidbody character each physics step in one of two ways. When the ThirPersonCharacter
 * has a ridingHorse with a manPoint, body and animator, it seats the rider on the horse, steers
 * and speeds the horse toward destinationPoint, and leans it in turns. Otherwise it walks the
 * character toward destinationPoint with MovePosition, applies its own gravity in the air, leans
 * in turns, and detects ground, falls, climbing and horse mounting. Start caches the sibling
 * components that every other method reads. JumpButtonClicked only sets the Jump trigger; upward
 * velocity comes from JumpWithHeight. lastYPos and lastVelocity are saved at the end of each full
 * FixedUpdate and seed the next airborne step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class Mover : MonoBehaviour
{
    /// <summary>
    /// Values for movemode. NONE sets the foot speed to 0 and switches several branches to their
    /// idle form. RUN uses speed. WALK uses walkSpeed.
    /// </summary>
    public static int MOVEMODE_NONE = 0;
    public static int MOVEMODE_RUN = 1;
    public static int MOVEMODE_WALK = 2;

    /// <summary>
    /// While true, each on-foot step drops the horizontal velocity and keeps only y, so horizontal
    /// movement comes from MovePosition. SetVelocityFromPlatformedObject clears it. Landing and
    /// StartResettingVelocity set it again.
    /// </summary>
    public bool willResetVelociy = true; //false if collide another character (otherwise knockbacks and stuff might be optically problematic)
    public bool isAiming = false;
    /// <summary>
    /// While set, updateTiltToTargetedTiltDegree turns the body on the flat plane toward
    /// lastAbdestObject. This wins over target and aim turning, and nothing turns if the object is
    /// null.
    /// </summary>
    public bool isAbdesting = false;
    public GameObject lastAbdestObject;
    /// <summary>
    /// Body height and velocity saved at the end of FixedUpdate. The airborne branch computes the
    /// next height from these values, not from the Rigidbody, so ResetYPosAndVelocity must refresh
    /// them whenever the body is moved or its velocity is set from outside.
    /// </summary>
    float lastYPos;
    Vector3 lastVelocity;
    /// <summary>
    /// Set when the ground speed was above 6. While airborne it raises motionSpeed to 8, and
    /// landing clears it.
    /// </summary>
    bool isOnSprintMotion;
    /// <summary>
    /// Multiplier on ground movement and on lean. For example, 0 stops walking movement and 0.5
    /// halves it.
    /// </summary>
    public float movePermission = 1;

    /// <summary>
    /// How far platformedObject moved during the last physics step. It is added to the body each
    /// step, and SetVelocityFromPlatformedObject turns it into a velocity.
    /// </summary>
    Vector3 platformedObjectLastMovement;

    /// <summary>
    /// horsePreviPos is valid only while thereWasAHorse is set. The on-foot branch clears the flag,
    /// so the first riding step adds no horse movement and only records the position.
    /// </summary>
    bool thereWasAHorse;
    Vector3 horsePreviPos;

    public GameObject platformedObject; //only if we are on a platform...

    /// <summary>
    /// Same one-step delay as for the horse. Movement is added only if the platform was also
    /// present last step, so the first step on a platform does not jump the body by the platform's
    /// stale position.
    /// </summary>
    bool thereWasAPlatformObject;
    Vector3 platformedObjectPreviousPosition;
    /// <summary>
    /// A dismount asked for while moving fast. While set, the horse steers by the rider's forward
    /// with no lean. ExitHorse is called once currentSpeed is below 5.
    /// </summary>
    public bool willExitHorse;
    /// <summary>
    /// TryClimbing casts down from this object's position to find a ledge. If it is unset,
    /// TryClimbing does nothing.
    /// </summary>
    public GameObject climbPoint;
    /// <summary>
    /// Units per second the body is pushed up (and, via climbForwardSpeed, forward) each step while
    /// isInClimbingState is set and the character is not riding.
    /// </summary>
    public float climbUpSpeed = 1;
    public bool isInClimbingState;
    public float climbForwardSpeed = 1;
    /// <summary>
    /// When a ledge is grabbed in mid-air, the body is placed this far below the ledge hit point.
    /// </summary>
    float holdBelowClimbPoint = 1.5f;

    /// <summary>
    /// Layer index set only by IsOnGround's centre ray. Footsteps use the run or walk clip arrays
    /// on FloorLayer and footStepClip on any other layer. Start sets it to FloorLayer.
    /// </summary>
    public int lastSteppedLayer = -1;

    public int movemode = MOVEMODE_NONE;
    /// <summary>
    /// Run speed, also used as the divisor for lean and tilt-rate ratios, so it must be above zero.
    /// </summary>
    public float speed = 5;
    float closeEnoughDistance = 0.1f;
    /// <summary>
    /// Radius of the footstep alarm raised for the player: the full value on running steps and a
    /// third of it on walking steps.
    /// </summary>
    public float runningSoundRange = 15;
    /// <summary>
    /// Refreshed by IsOnGround on each on-foot step. Set to true when mounting a horse.
    /// </summary>
    public bool isOnGround = true;
    /// <summary>
    /// Set by StartTurningToTargetHittable only when something exists to face. While set, facing
    /// follows the target and the lean target is 0.
    /// </summary>
    public bool willTurnToTargetHittable;
    Animator anim;
    Rigidbody myBody;

    public Vector3 destinationPoint;

    /// <summary>
    /// Largest lean in degrees at full speed. The lean changes by tiltDegreeAcceleration degrees
    /// per second, scaled by a speed ratio.
    /// </summary>
    float tiltAmountDegree = 10;
    float tiltDegreeAcceleration = 35; //degree of acceleration per second

    Hittable meHittable;
    MultiGunner meMultiGunner; //only if I am a multiGunner
    Gunner meGunner; //only if I am a normal shooter
    ThirPersonCharacter meTPS;

    public AudioClip footStepClip;
    public AudioClip[] runFootStepClips;
    public AudioClip[] walkFootStepClips;

    /// <summary>
    /// Current and wanted roll. FixedUpdate picks the target, and updateTiltToTargetedTiltDegree
    /// moves the current value toward it and writes it to the body's local z angle.
    /// </summary>
    float actualTiltDegree;
    public float targetedTiltDegree;


    /// <summary>
    /// Both are set to the same chosen foot speed each on-foot step. Only motionSpeed is raised to
    /// 8 while airborne after a sprint.
    /// </summary>
    public float motionSpeed;
    public float targetedMotionSpeed;

    float jumpTriggerRememberTime = 0.45f;
    float lastJumpTriggerTime;

    public bool isJumping = false;
    /// <summary>
    /// Vertical velocity of the previous step, used to spot a sudden upward change in vertical
    /// speed.
    /// </summary>
    float oldYVelocity;
    /// <summary>
    /// True while vertical velocity is below -1. The moment it becomes true records lastFallStartY.
    /// </summary>
    bool isFalling;

    /// <summary>
    /// Horizontal movement per second applied on the ground and kept while airborne. It is zeroed
    /// when standing, when mounting and by ZeroTheLastMotion.
    /// </summary>
    public Vector3 lastMotion;
    /// <summary>
    /// The facing the body eases toward when no other turning rule applies.
    /// </summary>
    Quaternion lastLookRotation;

    /// <summary>
    /// Set by landing after a drop of more than 4.5. It blocks jumping, ground movement, lean and
    /// facing changes. In this class it is cleared only by climbing, ClimbEnded and mounting a
    /// horse.
    /// </summary>
    public bool isCrippled;

    float speedRateWhenFiring = 0.7f; //70% speed while firing

    /// <summary>
    /// walkSpeed is also the line between the animator's isWalking and isMoving flags.
    /// </summary>
    public float walkSpeed = 2.2f;
    public float sneakSpeed = 1.8f;

    /// <summary>
    /// Height where the current fall or jump began. At -1000, a landing computes a negative fall
    /// distance, so no Fall trigger fires before a real fall has been recorded.
    /// </summary>
    public float lastFallStartY = -1000;

    public bool walkOnly, runOnly, enemyToTheLeft, enemyToTheRight;//determined by the controller

    /// <summary>
    /// Caches sibling components. FixedUpdate does nothing on any step where the Hittable,
    /// Rigidbody or Animator is missing, or the Hittable is dead.
    /// </summary>
    void Start()
    {
        destinationPoint = transform.position;


        anim = GetComponent<Animator>();
        myBody = GetComponent<Rigidbody>(); //yet happily, the rigidbody is already here!


        meHittable = GetComponent<Hittable>();
        meMultiGunner = GetComponent<MultiGunner>();
        meGunner = GetComponent<Gunner>();
        meTPS = GetComponent<ThirPersonCharacter>();


        // The Animator may sit on a child, such as a model under the physics root.
        if (!anim)
        {
            anim = GetComponentInChildren<Animator>();
        }

        lastMotion = new Vector3(0, 0, 0);
        lastLookRotation = Quaternion.Euler(new Vector3(0, 0, 0));


        // Start by assuming floor, so the first footstep uses the floor clip sets.
        lastSteppedLayer = LayerMask.NameToLayer("FloorLayer");
        lastYPos = transform.position.y;
        lastVelocity = Vector3.zero;
    }

    /// <summary>
    /// Sets the facing the body eases back to. Mounting uses it so the rider starts aligned with
    /// the horse.
    /// </summary>
    public void SetLastLookRotation(Quaternion rot)
    {
        lastLookRotation = rot;
    }




    /// <summary>
    /// Plays a running footstep. For the player it also raises a sound alarm, leaves eye mode, and
    /// ends sprinting when not crouched. If the character is airborne, it only clears the jump
    /// flags and returns.
    /// </summary>
    public void RunningFootHit()
    {
        if (!isOnGround)
        {
            if (anim)
            {
                anim.SetBool("isJumping", false);
            }
            isJumping = false;
            return;
        }
        if (myBody)
        {
            Vector3 velo = myBody.velocity;
            velo.y = 0;
            // The step is skipped only if both values are low. For example, walking at motionSpeed
            // 2.2 with no horizontal velocity is silent, while running at speed 5 passes.
            if (velo.magnitude < 4.8f && motionSpeed < 2.8f)
            {
                return;//not enough vro vro....
            }
        }



        // Only the player's own steps raise the alarm. Other movers just play the sound.
        if (TPSGameController.instance)
        {
            if (TPSGameController.thePlayer)
            {
                if (TPSGameController.thePlayer.gameObject == gameObject)
                {
                    TPSGameController.instance.RaiseSoundAlarm(transform.position, runningSoundRange, TPSGameController.SOUNDALARM_TYPE_FOOTSTEP);
                    if (TPSGameController.thePlayer.isOnEyeMode)
                    {
                        TPSGameController.thePlayer.ExitEyeMode(); //Player cannot monitor while running or runs
                    }



                    if (TPSGameController.thePlayer.isSprinting && !TPSGameController.thePlayer.isOnCrouchMode)
                    {
                        TPSGameController.thePlayer.DisableSprintButton(); //disable the sprint thing if the player gets tired or something...
                        if (anim)
                        {
                            anim.ResetTrigger("Sprint");
                        }
                    }
                }
            }
        }


        // On FloorLayer a random clip from the run set plays, and an empty array plays nothing. On
        // any other layer the single footStepClip plays, both at volume 0.8.
        if (lastSteppedLayer == LayerMask.NameToLayer("FloorLayer"))
        {
            if (runFootStepClips.Length > 0)
            {
                int num = Random.Range(0, runFootStepClips.Length);
                AudioClip audioClip = runFootStepClips[num];
                if (audioClip)
                {
                    AudioSource.PlayClipAtPoint(audioClip, transform.position, 0.8f);
                }
            }
        }
        else
        {
            if (footStepClip)
            {
                AudioSource.PlayClipAtPoint(footStepClip, transform.position, 0.8f);
            }
        }
    }
    /// <summary>
    /// Walking version of RunningFootHit. It uses lower limits (1.8 for velocity, 1.3 for
    /// motionSpeed), an alarm range of a third (15 gives 5), walk clips at default volume, and
    /// footStepClip at 0.5. It does not touch eye mode or sprint.
    /// </summary>
    public void WalkingFootHit()
    {
        if (!isOnGround)
        {
            if (anim)
            {
                anim.SetBool("isJumping", false);
            }
            isJumping = false;
            return;
        }
        if (myBody)
        {
            Vector3 velo = myBody.velocity;
            velo.y = 0;
            if (velo.magnitude < 1.8f && motionSpeed < 1.3f)
            {
                return;//not enough vro vro....
            }
        }


        if (TPSGameController.instance)
        {
            if (TPSGameController.thePlayer)
            {
                if (TPSGameController.thePlayer.gameObject == gameObject)
                {
                    TPSGameController.instance.RaiseSoundAlarm(transform.position, runningSoundRange / 3, TPSGameController.SOUNDALARM_TYPE_FOOTSTEP);

                }
            }
        }

        if (lastSteppedLayer == LayerMask.NameToLayer("FloorLayer"))
        {
            if (walkFootStepClips.Length > 0)
            {
                int num = Random.Range(0, walkFootStepClips.Length);
                AudioClip audioClip = walkFootStepClips[num];
                if (audioClip)
                {
                    AudioSource.PlayClipAtPoint(audioClip, transform.position);
                }
            }
        }
        else
        {
            if (footStepClip)
            {
                AudioSource.PlayClipAtPoint(footStepClip, transform.position, 0.5f);
            }
        }
    }



    

    /// <summary>
    /// Runs each on-foot step. It eases the roll toward targetedTiltDegree and then sets the yaw.
    /// For example, at a rate of 35, a fixedDeltaTime of 0.02 and a splitRate of 1, the roll moves
    /// 0.7° per step, so a 10° lean takes about 15 steps.
    /// </summary>
    public void updateTiltToTargetedTiltDegree()
    {
        // The speed ratio sets how fast the lean changes when running. Walking and standing use a
        // fixed 0.6.
        float splitRate = 1 * (motionSpeed / speed);
        if (movemode == MOVEMODE_WALK)
        {
            splitRate = 0.6f;
        }
        else if (movemode == MOVEMODE_NONE)
        {
            splitRate = 0.6f; //process will be faster...
        }


        float actualTiltIncreasedDegree = tiltDegreeAcceleration; //just a split, lower it to reach to the targeted tilt fast

        // Clamping at the target in each direction stops the roll from stepping past it. Once the
        // first block reaches the target, the second block does nothing.
        if (actualTiltDegree < targetedTiltDegree)
        {
            actualTiltDegree += actualTiltIncreasedDegree * Time.fixedDeltaTime * splitRate;
            if (actualTiltDegree > targetedTiltDegree)
            {
                actualTiltDegree = targetedTiltDegree;
            }
        }
        if (actualTiltDegree > targetedTiltDegree)
        {
            actualTiltDegree -= actualTiltIncreasedDegree * Time.fixedDeltaTime * splitRate;
            if (actualTiltDegree < targetedTiltDegree)
            {
                actualTiltDegree = targetedTiltDegree;
            }
        }
        // Only local z is replaced, so pitch and yaw are kept.
        Vector3 newRotation = myBody.transform.localEulerAngles;
        newRotation.z = actualTiltDegree;
        myBody.transform.localEulerAngles = newRotation;


        if (isAbdesting)
        {
            if (lastAbdestObject)
            {
                Vector3 lookDir = lastAbdestObject.transform.position - transform.position;
                lookDir.y = 0;
                myBody.rotation = Quaternion.Slerp(myBody.rotation, Quaternion.LookRotation(lookDir), Time.fixedDeltaTime * 6);

            }

        }
        else if (!isCrippled)
        {
            // The look direction is a live gunner target, or the camera forward when a point was
            // clicked. With neither, target turning is switched off and the shooting and side
            // flags are cleared, and lookDir stays the body's forward for this step.
            if (willTurnToTargetHittable)
            {
                Vector3 lookDir = transform.forward;
                if (meGunner && meGunner.targetHittable && !meGunner.targetHittable.isDead)
                {
                    lookDir = meGunner.targetHittable.transform.position - transform.position;
                }
                else if (meTPS && meTPS.clickedAPoint && meTPS.mainCamera)
                {
                    lookDir = meTPS.mainCamera.transform.forward; //well she is shooting to the mouse
                }
                else
                {
                    StopTurningToTargetHittable();
                    if (meTPS)
                    {
                        meTPS.ClearEnemyLeftRight();
                    }
                    if (meGunner)
                    {
                        meGunner.targetHittable = null;
                    }
                    if (anim)
                    {
                        anim.SetBool("isShooting", false);
                    }
                }
                // An enemy to the left or right turns the direction 90° about y (+90 left, -90
                // right), so the body stands side-on to it.
                if (enemyToTheLeft)
                {
                    lookDir = Quaternion.Euler(0, 90, 0) * lookDir; //left enemy...
                }
                else if (enemyToTheRight)
                {
                    lookDir = Quaternion.Euler(0, -90, 0) * lookDir;
                }
                lookDir.y /= 3; //to prevent too much upper gazing!

                if (!isOnGround)
                {
                    if (enemyToTheLeft || enemyToTheRight)
                    {
                        lookDir.y = 0;
                    }
                }

                // The vertical part is capped at a quarter of the horizontal length. For a
                // horizontal distance of 8, y is clamped to ±2, about 14° of pitch.
                Vector3 forwarDir = lookDir;
                forwarDir.y = 0;
                float maxDistance = forwarDir.magnitude;
                if (lookDir.y > maxDistance / 4)
                {
                    lookDir.y = maxDistance / 4;
                }
                else if (lookDir.y < -maxDistance / 4)
                {
                    lookDir.y = -maxDistance / 4;
                }
                // Turn rate is 44 when standing, 30 when the animator's enemyClose is set, and 16
                // otherwise, times fixedDeltaTime as the Slerp fraction. While aiming no turn
                // happens here.
                float addRate = 16;
                if (movemode == Mover.MOVEMODE_NONE)
                {
                    addRate = 44;
                }
                else if (anim.GetBool("enemyClose"))
                {
                    addRate = 30;
                }
                if (!isAiming)
                {
                    myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, Quaternion.LookRotation(lookDir), Time.fixedDeltaTime * addRate);
                }

            }
            else if (isAiming && meTPS != null && meTPS.mainCamera && !meTPS.isOnMapMode)
            {
                Vector3 dir = meTPS.mainCamera.transform.forward;
                dir.y = 0;
                myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, Quaternion.LookRotation(dir), Time.fixedDeltaTime * 16);
                lastLookRotation = myBody.rotation;
            }
            else
            {
                // Default case: ease toward lastLookRotation, which FixedUpdate sets from the
                // movement direction.
                myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, lastLookRotation, Time.fixedDeltaTime * 6);

            }
        }
    }



    /// <summary>
    /// Per-step driver. After its guards it clears a stale Jump trigger, then runs either the
    /// riding branch or the on-foot branch. In both modes it then adds platform movement and saves
    /// lastYPos and lastVelocity.
    /// </summary>
    void FixedUpdate()
    {
        if (!meHittable)
        {
            return;//no meHittable!
        }
        if (meHittable.isDead)
        {
            return; //dead....
        }

        if (!myBody)
        {
            Debug.Log("Mover Doesn't have a Rigidbody");//help!
            return;
        }


        if (!anim)
        {
            Debug.Log("Mover Says no animator");
            return;
        }
        // A Jump trigger still pending 0.45 s after JumpButtonClicked set it is cleared, so a
        // press the animator never used does not fire late.
        if (Time.time > lastJumpTriggerTime + jumpTriggerRememberTime)
        {
            anim.ResetTrigger("Jump");
        }

        // The riding branch needs all five parts. If any is missing, the character is driven on
        // foot even while ridingHorse is set.
        if (meTPS && meTPS.ridingHorse && meTPS.ridingHorse.manPoint && meTPS.ridingHorse.myBody && meTPS.ridingHorse.anim)
        {
            Vector3 workingVelocity = meTPS.ridingHorse.myBody.velocity;
            // The speed at which the rider is pulled to the seat: 56 times the horse's maxSpeed
            // normally, and 2.5 while climbing. Turning slows to rotSpeed 5 within 0.5 s of
            // firing, or 2 while climbing.
            float climbingSpeed = meTPS.ridingHorse.maxSpeed * 56;
            float rotSpeed = 26; //rotation speed
            if (isInClimbingState)
            {
                climbingSpeed = 2.5f;
                rotSpeed = 2; //because horse head will swing while climbing, it does not seen normal!
            }
            else if (meGunner)
            {
                if (meGunner.lastFireTime > Time.time - 0.5f)
                {
                    rotSpeed = 5; // more slow rotation while firing (because, it is easier to aim!)
                }
            }

            // If one step covers the gap, the rider is set on manPoint. Otherwise it snaps there
            // when the horse's speed is above 1, and when slower it moves toward the seat while
            // rising half as fast. For example, at 2.5 and 0.02 s that is 0.05 toward the seat and
            // 0.025 up per step.
            Vector3 distanceVector = meTPS.ridingHorse.manPoint.transform.position - myBody.transform.position;
            float distance = distanceVector.magnitude;
            float moveDistance = climbingSpeed * Time.fixedDeltaTime;
            if (moveDistance > distance)
            {
                //Man, it fits to its seat
                Vector3 newPos = meTPS.ridingHorse.manPoint.transform.position; //that simple :)
                myBody.transform.position = newPos;
            }
            else
            {
                Vector3 newPos = new Vector3();
                if (meTPS.ridingHorse.currentSpeed > 1)
                {
                    //hold Him right or kill him :D
                    newPos = meTPS.ridingHorse.manPoint.transform.position; //oh my ass, you are not falling over! take that


                }
                else //the horse is not moving, so, but also, the men are trying to mount
                {
                    newPos = myBody.transform.position + (distanceVector.normalized + Vector3.up / 2) * climbingSpeed * Time.fixedDeltaTime; // man is trying mount to the horse

                }

                anim.SetBool("isMoving", false);
                anim.SetBool("isWalking", false);
                myBody.transform.position = newPos;
                //force man to fall into its place, OR move it to forward by Time*climbingSpeed

            }

            // Facing order when riding: the knife throw target first, then PC-style camera or
            // click aiming, then the gunner target, and otherwise the seat's rotation.
            if (meTPS && meTPS.knifeThrowTarget)
            {
                //atesi donuk istiyoruz
                Vector3 lookDir = meTPS.knifeThrowTarget.transform.position - transform.position;
                lookDir.y /= 3; //to prevent too much upper gazing!
                myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, Quaternion.LookRotation(lookDir), Time.fixedDeltaTime * 3);
            }
            else if (StartupManager.isPC || StartupManager.pcModeFiring)
            {
                // Camera forward with y clamped to ±0.2, which limits pitch to about 11° for a
                // unit-length forward.
                if (isAiming && meTPS.mainCamera)
                {
                    Vector3 lookDir = meTPS.mainCamera.transform.forward;
                    if (lookDir.y > 0.2f)
                    {
                        lookDir.y = 0.2f;
                    }
                    else if (lookDir.y < -0.2f)
                    {
                        lookDir.y = -0.2f;
                    }
                    myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, Quaternion.LookRotation(lookDir), Time.fixedDeltaTime * 10);
                }
                else if (!willTurnToTargetHittable || (meTPS && !meTPS.clickedAPoint))
                {
                    Vector3 forwarDir = meTPS.ridingHorse.transform.forward * 5;
                    forwarDir.y = 0;
                    // Not aiming at a clicked point: match manPoint's rotation at rotSpeed.
                    myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, meTPS.ridingHorse.manPoint.transform.rotation, Time.fixedDeltaTime * rotSpeed);

                }
                else if (meTPS && meTPS.clickedAPoint)
                {
                    //Ok, we'll start turning to target hittable....

                    Vector3 lookDir = meTPS.lastClickedPoint - transform.position;

                    if (meTPS.mainCamera)
                    {
                        lookDir = meTPS.mainCamera.transform.forward; // where the hell she should be looking
                    }
                    if (enemyToTheLeft)
                    {
                        lookDir = Quaternion.Euler(0, 90, 0) * lookDir; //left enemy...

                    }
                    else if (enemyToTheRight)
                    {
                        lookDir = Quaternion.Euler(0, -90, 0) * lookDir;

                    }
                    lookDir.y /= 3; //to prevent too much upper gazing!

                    myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, Quaternion.LookRotation(lookDir), Time.fixedDeltaTime * 16);//very fast addition!
                }
            }
            else if (!willTurnToTargetHittable || (meGunner && !meGunner.targetHittable))
            {
                Vector3 forwarDir = meTPS.ridingHorse.transform.forward * 5;
                forwarDir.y = 0;
                // Not on PC: with no target, or target turning off, match the seat's rotation.
                // Otherwise face the gunner's target.
                myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, meTPS.ridingHorse.manPoint.transform.rotation, Time.fixedDeltaTime * rotSpeed);

            }
            else if (meGunner && meGunner.targetHittable)
            {
                //Ok, we'll start turning to target hittable....

                Vector3 lookDir = meGunner.targetHittable.transform.position - transform.position;
                if (enemyToTheLeft)
                {
                    lookDir = Quaternion.Euler(0, 90, 0) * lookDir; //left enemy...

                }
                else if (enemyToTheRight)
                {
                    lookDir = Quaternion.Euler(0, -90, 0) * lookDir;

                }
                lookDir.y /= 3; //to prevent too much upper gazing!

                myBody.transform.rotation = Quaternion.Slerp(myBody.transform.rotation, Quaternion.LookRotation(lookDir), Time.fixedDeltaTime * 16);//very fast addition!
            }


            //horse tilting....
            Vector3 destinationDistanceVector = destinationPoint - meTPS.ridingHorse.myBody.transform.position;
            destinationDistanceVector.y = 0;
            float forwardAngle = Vector3.Angle(meTPS.ridingHorse.transform.forward, destinationDistanceVector);
            bool isToTheLeft = false;
            Vector3 rightVector = meTPS.ridingHorse.myBody.transform.right;
            rightVector *= 5;
            rightVector.y = 0;
            float rightAngle = Vector3.Angle(rightVector, destinationDistanceVector);
            // rightAngle below 90 means the destination lies on the horse's right side. That sets
            // isToTheLeft and a negative tilt, for example -10 × 0.75 = -7.5° at full speed.
            if (rightAngle < 90)
            {
                isToTheLeft = true;
            }
            if (meTPS.ridingHorse.currentSpeed < 3)
            {
                targetedTiltDegree = 0;
            }
            else if (isInClimbingState)
            {
                targetedTiltDegree = 0;

            }
            else if (forwardAngle < 20) // a straight line target
            {
                targetedTiltDegree = 0;//no tilting..
            }
            else if (willExitHorse)
            {
                targetedTiltDegree = 0;//no tilting when getting off

            }
            else if (isToTheLeft)
            {
                targetedTiltDegree = -tiltAmountDegree * ((meTPS.ridingHorse.currentSpeed * 0.75f) / meTPS.ridingHorse.maxSpeed); //opposite of moving to left!
            }
            else //moving to right
            {
                targetedTiltDegree = tiltAmountDegree * ((meTPS.ridingHorse.currentSpeed * 0.75f) / meTPS.ridingHorse.maxSpeed);
                //now update accordingly
            }
            // The horse's roll moves toward the target at 35°/s scaled by currentSpeed/maxSpeed,
            // with no clamp. At full speed and 0.02 s it moves 0.7° per step, so it settles within
            // 0.7° of the target, and it stops moving when the horse is stopped.
            float splitRate = 1 * (meTPS.ridingHorse.currentSpeed / meTPS.ridingHorse.maxSpeed);
            if (meTPS.ridingHorse.tiltDegree < targetedTiltDegree)
            {
                meTPS.ridingHorse.tiltDegree += tiltDegreeAcceleration * Time.fixedDeltaTime * splitRate;
            }
            if (meTPS.ridingHorse.tiltDegree > targetedTiltDegree)
            {
                meTPS.ridingHorse.tiltDegree -= tiltDegreeAcceleration * Time.fixedDeltaTime * splitRate;
            }
            Vector3 newRotation = meTPS.ridingHorse.myBody.transform.localEulerAngles;
            newRotation.z = meTPS.ridingHorse.tiltDegree;
            meTPS.ridingHorse.myBody.transform.localEulerAngles = newRotation;



            if (!isInClimbingState)
            {
                // Speed control and steering run only when not climbing, so a climbing rider
                // leaves the horse's velocity as it is.
                Vector3 movementVector = destinationPoint - transform.position;
                movementVector.y = 0;




                Vector3 horseDir = meTPS.ridingHorse.transform.forward;
                horseDir.y = 0;
                float angleBetween = Vector3.Angle(movementVector, horseDir);
                // The horse speeds up by acceleration per second, up to maxSpeed, only while
                // targetedSpeed is higher and the destination is less than 90° from its heading.
                // Otherwise it slows toward 0, so a destination behind the horse slows it down.
                if (meTPS.ridingHorse.targetedSpeed > meTPS.ridingHorse.currentSpeed && angleBetween < 90)//yes, distance is greater
                {
                    meTPS.ridingHorse.currentSpeed += (meTPS.ridingHorse.acceleration * Time.fixedDeltaTime);
                    if (meTPS.ridingHorse.currentSpeed > meTPS.ridingHorse.maxSpeed)
                    {
                        meTPS.ridingHorse.currentSpeed = meTPS.ridingHorse.maxSpeed;
                    }
                }
                else
                {

                    //wait, deceleration!

                    meTPS.ridingHorse.currentSpeed -= (meTPS.ridingHorse.deceleration * Time.fixedDeltaTime);
                    if (meTPS.ridingHorse.currentSpeed < 0)
                    {
                        meTPS.ridingHorse.currentSpeed = 0;

                    }
                }






                meTPS.ridingHorse.anim.SetFloat("currentSpeed", meTPS.ridingHorse.currentSpeed);

                // Steers toward the destination at a 2×dt Slerp while moving. When idle or
                // dismounting, it turns toward the rider's flat forward instead.
                if (movemode != MOVEMODE_NONE && !willExitHorse)
                {
                    //push rotation for movement
                    meTPS.ridingHorse.myBody.rotation = Quaternion.Slerp(meTPS.ridingHorse.myBody.rotation, Quaternion.LookRotation(movementVector), Time.fixedDeltaTime * 2);

                }
                else
                {
                    Vector3 horseForwardVector = transform.forward * 5;
                    horseForwardVector.y = 0;
                    meTPS.ridingHorse.myBody.rotation = Quaternion.Slerp(meTPS.ridingHorse.myBody.rotation, Quaternion.LookRotation(horseForwardVector), Time.fixedDeltaTime * 2);
                }

                //OK, horse shouldn't tilt while going while going uphill!
                bool isSlopeDetected = false;
                if (meTPS.ridingHorse.targetedSpeed > 1)
                {
                    // While the horse is meant to go faster than 1, two downward rays are cast:
                    // one from a unit behind and 0.25 up (length 2), and one from 1.25 ahead and
                    // 0.5 up (length 1.5). If both hit, the horse pitches toward the line between
                    // the hits and this step skips the extra gravity.
                    Vector3 raycastOrigin = meTPS.ridingHorse.transform.position - (meTPS.ridingHorse.transform.forward.normalized) + new Vector3(0, 0.25f, 0);
                    Vector3 raycastDestination = meTPS.ridingHorse.transform.position + (meTPS.ridingHorse.transform.forward.normalized) * 1.25f + new Vector3(0, 0.5f, 0);
                    RaycastHit rch;
                    if (Physics.Raycast(raycastOrigin, -meTPS.ridingHorse.transform.up, out rch, 2f, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
                    {
                        Vector3 firstHitPoint = rch.point;
                        if (Physics.Raycast(raycastDestination, -meTPS.ridingHorse.transform.up, out rch, 1.5f, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
                        {
                            Vector3 secondHitPoint = rch.point;
                            Vector3 difference = secondHitPoint - firstHitPoint;
                            isSlopeDetected = true;
                            meTPS.ridingHorse.myBody.rotation = Quaternion.Slerp(meTPS.ridingHorse.myBody.rotation, Quaternion.LookRotation(difference), Time.fixedDeltaTime * 4);
                        }
                    }
                    // If either ray misses, the horse levels out toward its flat forward.
                    if (!isSlopeDetected)
                    {

                        Vector3 horseForwardVector = meTPS.ridingHorse.transform.forward.normalized;
                        horseForwardVector.y = 0;
                        meTPS.ridingHorse.myBody.rotation = Quaternion.Slerp(meTPS.ridingHorse.myBody.rotation, Quaternion.LookRotation(horseForwardVector), Time.fixedDeltaTime * 4);
                    }
                }


                if (meHittable)
                {
                    // Dodge grows with the horse's speed at the start of the step. For example,
                    // 7.5 units/s gives 2.
                    meHittable.dodgeMultiplier = 1 + workingVelocity.magnitude / 7.5f; //you must be fast to dodge!
                }



                // Horizontal velocity is rebuilt from heading × currentSpeed each step. Vertical
                // velocity keeps its value and, off slopes, loses 40 units/s² more.
                Vector3 horseVelo = meTPS.ridingHorse.transform.forward.normalized * meTPS.ridingHorse.currentSpeed;
                horseVelo.y = 0;
                workingVelocity.x = horseVelo.x;
                workingVelocity.z = horseVelo.z;
                if (!isSlopeDetected)
                {
                    workingVelocity.y -= Time.fixedDeltaTime * 40;
                }
                meTPS.ridingHorse.myBody.velocity = workingVelocity;



                // A queued dismount takes effect once the horse is below speed 5.
                if (willExitHorse)
                {
                    if (meTPS.ridingHorse.currentSpeed < 5)
                    {
                        meTPS.ExitHorse();

                    }
                }
            }



            //push the man accordingly nicely, horse may be hopping at the time
            if (!isInClimbingState)
            {
                // Adds the horse's movement since the last step to the rider. This is skipped on
                // the first riding step, when thereWasAHorse is still false.
                if (thereWasAHorse)
                {
                    if (meTPS.ridingHorse)
                    {
                        Vector3 newPos = myBody.transform.position;
                        Vector3 difference = meTPS.ridingHorse.transform.position - horsePreviPos;
                        newPos += difference;
                        myBody.transform.position = newPos;
                    }
                }
            }


            if (meTPS.ridingHorse)
            {
                thereWasAHorse = true;
                horsePreviPos = meTPS.ridingHorse.transform.position;
            }
            else
            {
                thereWasAHorse = false;
            }
        }
        else
        {
            // On foot, roll and facing update first, using the lean target chosen in the previous
            // step.
            updateTiltToTargetedTiltDegree();

            if (willResetVelociy)
            {
                //stops fell 1000m bug etc etc...
                Vector3 workingVelocity = new Vector3(0, myBody.velocity.y, 0);
                myBody.velocity = workingVelocity;
            }

            // Landing step. The fall distance is measured from lastFallStartY. For example,
            // landing at y 5 after a fall began at y 10 is a drop of 5, above 4.5, so Fall plays,
            // the jump, shooting, walking, moving and reloading flags clear, and isCrippled is
            // set.
            bool wasOnGround = isOnGround;
            isOnGround = IsOnGround(); //to determine gravity!
            if (!wasOnGround && isOnGround)
            {
                isOnSprintMotion = false;
                willResetVelociy = true; //yes reset your velocity!
                                         //hit the floor
                float fallDistance = lastFallStartY - transform.position.y;
                if (fallDistance > 4.5f)
                {
                    anim.SetTrigger("Fall"); //hey what a nice fall the player has!!

                    anim.ResetTrigger("Jump");
                    anim.SetBool("isJumping", false);
                    isJumping = false;
                    anim.SetBool("isShooting", false);
                    anim.SetBool("isWalking", false);
                    anim.SetBool("isMoving", false);
                    anim.SetBool("isReloading", false);
                    isCrippled = true;
                }
                //I hit it, now can I capture to ride a horse???
                RaycastHit rch;
                if (meTPS)
                {
                    if (!meTPS.ridingHorse)
                    {
                        if (TheGame.instance != null)
                        {
                            if (TheGame.instance.horseRidingSkillLevel > 0)
                            {
                                // After landing, a 0.5 ray down onto WallsLayer may find a
                                // RideableHorse with a manPoint. If horse riding skill is above 0,
                                // the character mounts it and the fall state is undone.
                                if (Physics.Raycast(transform.position, Vector3.down, out rch, 0.5f, LayerMask.GetMask("WallsLayer")))
                                {
                                    RideableHorse rdh = rch.collider.gameObject.GetComponent<RideableHorse>();
                                    if (rdh)
                                    {
                                        if (rdh.manPoint)
                                        {
                                            AttachToRideableHorse(rdh); //can come from climbing because I need it for horse capturing
                                            anim.ResetTrigger("Fall");
                                            isCrippled = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A climb is tried while airborne, or while jumping with a wish to move.
            if ((isJumping && targetedMotionSpeed > 0.01f) || !isOnGround)//yes I am jumping and I wanna go somewhere!
            {
                //So, willClimb yeah!
                if (!isInClimbingState)
                {
                    TryClimbing();
                }
            }

            // Flat direction to destinationPoint scaled by 10. Movement uses only its direction,
            // while facing and lean use its angle.
            Vector3 movementVector = destinationPoint - transform.position;
            movementVector.y = 0;
            movementVector *= 10; //but speed will clamp :)

            // Speed order: 0 when idle, sneakSpeed when crouched, walkSpeed when walking is wanted
            // or the player's run is disabled (runOnly wins over walking unless run is disabled),
            // otherwise speed.
            float copySpeed = speed;
            if (movemode == Mover.MOVEMODE_NONE)
            {
                copySpeed = 0;
            }
            else if (meTPS && meTPS.isOnCrouchMode)
            {
                copySpeed = sneakSpeed;
            }
            else if ((movemode == Mover.MOVEMODE_WALK || walkOnly || (TPSGameController.thePlayer && TPSGameController.thePlayer.runDisabled))
                && (!runOnly || (TPSGameController.thePlayer && TPSGameController.thePlayer.runDisabled)))
            {
                copySpeed = walkSpeed;
                if (isOnGround)
                {
                    if (anim.GetBool("isReloading") || anim.GetBool("isPullingGun") || anim.GetBool("isPullingKnife"))
                    {
                        copySpeed = walkSpeed * speedRateWhenFiring; //slower while firing
                    }
                }
            }
            else
            {
                if (isOnGround)
                {
                    if (anim.GetBool("isShooting") || anim.GetBool("isReloading") || anim.GetBool("isPullingGun") || anim.GetBool("isPullingKnife"))
                    {
                        // Speed drops to 70% while reloading or drawing a weapon, and for running
                        // also while shooting. For example, speed 5 while shooting gives 3.5.
                        copySpeed = speed * speedRateWhenFiring; //slower while firing
                    }
                }
            }

            targetedMotionSpeed = copySpeed; //insignificant animmation
            motionSpeed = copySpeed;

            // Animator flags follow the speed: above walkSpeed sets isMoving, below 0.01 sets
            // neither, and in between sets isWalking. Both are cleared while there is a knife
            // throw target, and the whole block is skipped while isDipciking is set.
            if (motionSpeed > 0)
            {
                if (!anim.GetBool("isDipciking"))
                {

                    if (meTPS)
                    {
                        if (meTPS.knifeThrowTarget)
                        {
                            anim.SetBool("isMoving", false);
                            anim.SetBool("isWalking", false);
                        }
                        else
                        {
                            if (targetedMotionSpeed > walkSpeed)
                            {
                                anim.SetBool("isMoving", true);
                                anim.SetBool("isWalking", false);
                            }
                            else if (targetedMotionSpeed < 0.01)
                            {
                                anim.SetBool("isMoving", false);
                                anim.SetBool("isWalking", false);
                            }
                            else
                            {
                                anim.SetBool("isMoving", false);
                                anim.SetBool("isWalking", true);
                            }
                        }
                    }
                    else
                    {
                        if (targetedMotionSpeed > walkSpeed)
                        {
                            anim.SetBool("isMoving", true);
                            anim.SetBool("isWalking", false);
                        }
                        else if (targetedMotionSpeed < 0.01)
                        {
                            anim.SetBool("isMoving", false);
                            anim.SetBool("isWalking", false);
                        }
                        else
                        {
                            anim.SetBool("isMoving", false);
                            anim.SetBool("isWalking", true);
                        }
                    }
                }



                // Grounded and not jumping: choose the lean, then move.
                if (isOnGround && !isJumping)
                {

                    if (!willTurnToTargetHittable)
                    {
                        //normal turning
                        if (movemode != MOVEMODE_NONE && !isInClimbingState)
                        {
                            // lastLookRotation follows the movement direction, so
                            // updateTiltToTargetedTiltDegree turns the body that way on the next
                            // step.
                            lastLookRotation = Quaternion.LookRotation(movementVector);
                        }

                        if (!isCrippled && (movemode != MOVEMODE_NONE))
                        {
                            // Lean is ±10 × motionSpeed × movePermission / speed. For example, a
                            // full run gives 10°, and walking at 2.2 with speed 5 gives 4.4°. It
                            // is 0 within 20° of straight ahead, when throwing or climbing, when
                            // crippled, or when idle.
                            float forwardAngle = Vector3.Angle(myBody.transform.forward, movementVector);
                            bool isToTheLeft = false;
                            Vector3 rightVector = transform.right;
                            rightVector *= 5;
                            rightVector.y = 0;
                            float rightAngle = Vector3.Angle(rightVector, movementVector);
                            if (rightAngle < 90)
                            {
                                isToTheLeft = true;
                            }



                            if (forwardAngle < 20 && forwardAngle > -20) // a straight line target
                            {
                                targetedTiltDegree = 0;//no tilting..
                            }
                            else if ((meTPS && meTPS.knifeThrowTarget) || isInClimbingState) // knife throwing or climbing
                            {
                                targetedTiltDegree = 0;//no tilting..
                            }
                            else if (isToTheLeft)
                            {
                                targetedTiltDegree = -tiltAmountDegree * (motionSpeed * movePermission / speed); //opposite of moving to left!
                            }
                            else //moving to right
                            {
                                targetedTiltDegree = tiltAmountDegree * (motionSpeed * movePermission / speed);
                                //now update accordingly


                            }
                        }
                        else
                        {
                            targetedTiltDegree = 0; //no tilting when underfire reloading or something...
                        }

                    }
                    else
                    {
                        //no tilting when target turning....

                        targetedTiltDegree = 0;
                    }



                    if (motionSpeed > 0 && anim && !anim.GetBool("isDipciking") && (!meTPS || !meTPS.knifeThrowTarget)) //yes isMoving detected!
                    {
                        if (!isInClimbingState)
                        {
                            if (willTurnToTargetHittable)
                            {
                                // With a target on PC, movement follows movementVector scaled by
                                // (90 - angle)/90 against the facing. For example, 45° gives half
                                // speed and 90° or more gives none.
                                if (StartupManager.isPC || StartupManager.pcModeFiring)
                                {
                                    float moveAngle = Vector3.Angle(movementVector, transform.forward);

                                    float moveRate = (90 - moveAngle) / 90;//if the angle is 90 movement becomes zero

                                    if (moveRate < 0)
                                    {
                                        moveRate = 0;
                                    }
                                    lastMotion = movementVector.normalized * motionSpeed * moveRate;
                                }
                                else
                                {
                                    // Otherwise movement follows movementVector when aiming, and
                                    // the body's forward when not, so the body walks where it
                                    // faces.
                                    if (isAiming)
                                    {
                                        lastMotion = movementVector.normalized * motionSpeed;
                                    }
                                    else
                                    {
                                        lastMotion = transform.forward.normalized * motionSpeed;
                                    }

                                }
                            }
                            else
                            {
                                if (isAiming)
                                {
                                    lastMotion = movementVector.normalized * motionSpeed;
                                }
                                else
                                {
                                    lastMotion = transform.forward.normalized * motionSpeed;
                                }
                            }

                            // Speeds above 6 count as a sprint, which keeps an air speed of 8
                            // after leaving the ground.
                            if (motionSpeed > 6)//marked as sprint speed
                            {
                                isOnSprintMotion = true;
                            }
                            else
                            {
                                isOnSprintMotion = false;
                            }
                        }
                        else
                        {
                            isOnSprintMotion = false;
                        }

                        // Crippled or climbing characters get no ground movement from lastMotion.
                        if (!isCrippled)
                        {
                            if (!isInClimbingState)
                            {
                                //add move permission for cover!
                                myBody.MovePosition(myBody.position + lastMotion * movePermission * Time.fixedDeltaTime); //force
                            }
                        }
                    }
                    else if (isOnGround)
                    {
                        // Grounded but not allowed to move this step (isDipciking or a knife
                        // target), so motion is zeroed and the air branch starts from rest.
                        ZeroTheLastMotion();
                    }


                }
                else
                {
                    // Airborne or jumping. Unless jumping, the vertical velocity is built by hand
                    // from lastVelocity plus gravity. The position uses lastYPos and lastMotion.
                    // For example, falling at -5 with gravity -9.81 and 0.02 s gives -5.196, a
                    // drop of 0.104.
                    if (!isInClimbingState)
                    {
                        Vector3 newVelo = myBody.velocity;
                        if (!isJumping)
                        {
                            newVelo.y = lastVelocity.y + Physics.gravity.y * Time.fixedDeltaTime;//don't touch gravity while jumping!
                        }
                        myBody.velocity = newVelo;

                        Vector3 fallPosition = transform.position + lastMotion * Time.fixedDeltaTime;
                        fallPosition.y = lastYPos + newVelo.y * Time.fixedDeltaTime;
                        myBody.MovePosition(fallPosition);

                        if (isOnSprintMotion)
                        {
                            motionSpeed = 8;
                        }

                        //predeceleration at the air
                        lastMotion = ((lastMotion + movementVector.normalized * motionSpeed * 0.05f).normalized) * motionSpeed;
                        lastLookRotation = Quaternion.Slerp(lastLookRotation, Quaternion.LookRotation(movementVector), Time.fixedDeltaTime * 3);
                    }
                    targetedTiltDegree = 0;//no tilting
                }



            }
            else
            {

                // Speed 0: both movement flags clear and the lean target returns to 0.
                anim.SetBool("isMoving", false);
                anim.SetBool("isWalking", false);

                targetedTiltDegree = 0;//no tilting
            }

            // While climbing, velocity is zeroed and the body is pushed up and forward each step
            // until ClimbEnded clears the state. A rider is only held in place.
            if (isInClimbingState)
            {
                //stop him!
                myBody.velocity = Vector3.zero;
                if (meTPS)
                {
                    if (!meTPS.ridingHorse)
                    {
                        myBody.MovePosition(myBody.position + new Vector3(0, climbUpSpeed * Time.fixedDeltaTime, 0) + transform.forward.normalized * climbForwardSpeed * Time.fixedDeltaTime);
                    }
                }
            }

            if (myBody)
            {

                if (willTurnToTargetHittable)
                {

                    if (meMultiGunner)
                    {
                        // A multigunner turns toward its targeted point on the flat plane, side-on
                        // for a left or right enemy, and keeps that as lastLookRotation.
                        if (meMultiGunner.isTargetingAPoint)
                        {
                            Debug.Log("MultiGunner TargetingAPoint");
                            Vector3 lookdir = meMultiGunner.targetedPoint - transform.position; //distkimiz budur
                            if (enemyToTheLeft)
                            {
                                lookdir = Quaternion.Euler(0, 90, 0) * lookdir; //left enemy...

                            }
                            else if (enemyToTheRight)
                            {
                                lookdir = Quaternion.Euler(0, -90, 0) * lookdir;

                            }

                            lookdir.y = 0;


                            Quaternion rot = Quaternion.LookRotation(lookdir);
                            if (myBody)
                            {
                                myBody.rotation = Quaternion.Slerp(transform.rotation, rot, Time.fixedDeltaTime * 12);
                                lastLookRotation = rot;
                            }

                        }
                    }

                    targetedTiltDegree = 0;
                }
                if (meTPS)
                {
                    // A knife throw target overrides facing on the flat plane at a 12×dt Slerp and
                    // becomes the stored facing.
                    if (meTPS.knifeThrowTarget)
                    {
                        //test playerin bicaktigina baksin!

                        Vector3 lookDir = meTPS.knifeThrowTarget.transform.position - transform.position;
                        lookDir.y = 0;
                        if (myBody)
                        {
                            Quaternion newLookRotation = Quaternion.LookRotation(lookDir);
                            myBody.rotation = Quaternion.Slerp(transform.rotation, newLookRotation, Time.fixedDeltaTime * 12);
                            lastLookRotation = newLookRotation;

                        }
                    }
                }


                float yVelo = myBody.velocity.y;

                bool wasFalling = isFalling;

                // A fall starts when vertical velocity drops below -1. The height at that moment
                // is used for landing damage and FallDetected.
                if (yVelo < -1)
                {
                    isFalling = true;
                }
                else
                {
                    isFalling = false;
                }
                if (!wasFalling && isFalling)
                {
                    lastFallStartY = transform.position.y;//just starts the fall!
                }



                if (isOnGround)
                {
                    anim.SetBool("isOnGround", true);
                }
                else
                {
                    anim.SetBool("isOnGround", false);
                    //I started to fall!
                }



                // A rise of more than 5 in vertical velocity between steps while not jumping is
                // passed to FallDetected with the fall start height. For example, going from -12
                // to -2 gives 10.
                float veloAccelerationY = yVelo - oldYVelocity;

                if (!isJumping && veloAccelerationY > 5)
                {
                    if (meTPS)
                    {
                        meTPS.FallDetected(veloAccelerationY, lastFallStartY);
                        anim.SetBool("isOnGround", true);//to stop th eteetring
                    }
                }

                oldYVelocity = yVelo;

            }
            if (meHittable)
            {
                // Dodge grows with speed: 1 + motionSpeed/2.5. For example, 3 at speed 5, and 1.5
                // times that (4.5) in the air.
                meHittable.dodgeMultiplier = 1 + motionSpeed / 2.5f; //you must be fast to dodge!
                if (!isOnGround)
                {
                    meHittable.dodgeMultiplier *= 1.5f;
                }
            }



            // Clears horse tracking so a later mount starts without a stale position.
            thereWasAHorse = false;
        }

        if (platformedObject)
        {
            // Platform carry in both modes: the platform's movement since the last step is added
            // with MovePosition. Nothing is added on the step it first appears.
            if (thereWasAPlatformObject)
            {
                platformedObjectLastMovement = platformedObject.transform.position - platformedObjectPreviousPosition;//te movement to add...
                myBody.MovePosition(myBody.position + platformedObjectLastMovement);
            }
        }
        if (platformedObject)
        {
            thereWasAPlatformObject = true;
            platformedObjectPreviousPosition = platformedObject.transform.position;
        }
        else
        {
            thereWasAPlatformObject = false;
        }



        // Saved after all movement as the starting point for the next airborne step.
        lastYPos = myBody.position.y;

        lastVelocity = myBody.velocity;
    }

    /// <summary>
    /// Clears the jump state only when an animator exists.
    /// </summary>
    public void JumpEnded()
    {
        if (anim)
        {
            anim.SetBool("isJumping", false);
            isJumping = false;
        }
    }


    /// <summary>
    /// Mounts the horse. It clears motion, aligns facing with the horse, links the horse to meTPS,
    /// and makes its belt collider (or, failing that, its capsule) a trigger. It makes the rider
    /// kinematic with no gravity, so the riding branch places it by transform, and disables the
    /// dipcik and crouch buttons. With no ThirPersonCharacter only the motion reset happens.
    /// </summary>
    public void AttachToRideableHorse(RideableHorse rh)
    {
        lastMotion = Vector3.zero;//to prevent some bug :)
        SetLastLookRotation(rh.transform.rotation);//to come horse's rotation
        motionSpeed = 0;
        targetedMotionSpeed = 0;

        if (meTPS)
        {
            meTPS.ridingHorse = rh;
            meTPS.lastRidingHorse = rh; //hunt
            rh.SayHirr();
            anim.SetBool("isOnHorse", true);
            anim.SetBool("isMoving", false);
            anim.SetBool("isWalking", false);

            if (rh.beltCollider)
            {
                rh.beltCollider.isTrigger = true;
            }
            else
            {
                //INVISIBLE HORSES BUG!!!!
                CapsuleCollider cc = rh.GetComponent<CapsuleCollider>();
                if (cc)
                {
                    cc.isTrigger = true;
                }
            }

            if (myBody)
            {
                myBody.useGravity = false;
                myBody.isKinematic = true;
            }
            if (rh.objectToActivateOnRidden)
            {
                rh.objectToActivateOnRidden.SetActive(true);
            }
            if (meTPS.dipcikButton)
            {
                meTPS.dipcikButton.interactable = false; //no dipicking when riding a horse...
            }
            if (meTPS.crouchButton)
            {
                meTPS.crouchButton.interactable = false; //no crouch when riding a horse!
            }
            isOnGround = true;
            anim.SetBool("isOnGround", true);
        }
    }


    /// <summary>
    /// Needs a climbPoint and no WallsLayer ceiling within 2.5 above the character.
    /// </summary>
    public void TryClimbing()
    {
        if (climbPoint)
        {
            RaycastHit rch; //just for and up raycast
            if (Physics.Raycast(transform.position, Vector3.up, out rch, 2.5f, LayerMask.GetMask("WallsLayer")))
            {
                return; //sorry no climbing possibles
            }


            // The ledge ray reaches 0.6 from climbPoint, or 0.9 in the air because the body keeps
            // falling. It must hit a non-trigger WallsLayer collider.
            float climbRayCastDistance = 0.6f;
            if (!isOnGround)
            {
                climbRayCastDistance = 0.9f; //the player may fall a little while climbing!
            }
            if (Physics.Raycast(climbPoint.transform.position, Vector3.down, out rch, climbRayCastDistance, LayerMask.GetMask("WallsLayer")) && !rch.collider.isTrigger)
            {

                //At least, I am not climbing to a ceiling :)
                anim.SetBool("isClimbing", true);

                anim.ResetTrigger("Fall");
                isCrippled = false;


                Vector3 hitEdgePoint = rch.point;
                GameObject hittedObject = rch.collider.gameObject;
                // With horse riding skill above 0, a ledge that belongs to a RideableHorse mounts
                // it, without the manPoint check used elsewhere.
                if (TheGame.instance != null)
                {
                    if (TheGame.instance.horseRidingSkillLevel > 0)
                    {
                        RideableHorse rdh = hittedObject.GetComponent<RideableHorse>();
                        if (rdh)
                        {

                            AttachToRideableHorse(rdh);
                        }

                    }
                }



                // The body stops, with gravity off and lastVelocity zeroed so the airborne branch
                // does not resume the fall. An airborne body snaps to 1.5 below the ledge.
                if (myBody)
                {
                    myBody.useGravity = false;
                    myBody.velocity = new Vector3(0, 0, 0);
                    lastVelocity = myBody.velocity;

                    if (!isOnGround)
                    {
                        Vector3 newGrabPosition = myBody.transform.position;
                        newGrabPosition.y = rch.point.y - holdBelowClimbPoint;
                        transform.position = newGrabPosition;
                        //upapre push the player grab the wall!
                    }
                }

                // A forward ray just under the ledge height finds the wall face. Its inverted flat
                // normal becomes the facing, but only if the body already faces within 45° of it.
                Vector3 rayOrigin = transform.position;
                rayOrigin.y = hitEdgePoint.y - 0.01f;
                if (Physics.Raycast(rayOrigin, transform.forward, out rch, 1f, LayerMask.GetMask("WallsLayer")))
                {
                    Vector3 wallLookingDir = -rch.normal;
                    wallLookingDir.y = 0;
                    float angleDif = Vector3.Angle(transform.forward, wallLookingDir);
                    if (angleDif < 45)
                    {
                        //we aint facing the wall
                        lastLookRotation = Quaternion.LookRotation(wallLookingDir);
                    }



                }


                // From here FixedUpdate pushes the body up and forward until ClimbEnded.
                isInClimbingState = true;
            }
        }
    }
    /// <summary>
    /// Ends climbing and any jump or fall state. Gravity returns unless the climb ended on a horse,
    /// where the rider stays without gravity.
    /// </summary>
    public void ClimbEnded()
    {
        if (anim)
        {
            anim.SetBool("isClimbing", false);
            isInClimbingState = false;

            anim.SetBool("isJumping", false);
            anim.ResetTrigger("Fall");
            isCrippled = false;
            isJumping = false;
            if (myBody)
            {
                if (!meTPS || !meTPS.ridingHorse)
                {
                    myBody.useGravity = true;
                }
            }
        }
    }



    public void ZeroTheLastMotion()
    {
        lastMotion.x = 0;
        lastMotion.y = 0;
        lastMotion.z = 0;
    }

    /// <summary>
    /// Sets willCancelASingleTap on both controllers and returns early if the player's jump is
    /// disabled. While riding and not climbing, it dismounts at once below speed 5 or queues
    /// willExitHorse.
    /// </summary>
    public void JumpButtonClicked()
    {
        if (TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.willCancelASingleTap = true;
            if (TPSGameController.thePlayer.isJumpDisabled)
            {
                return;
            }
        }
        if (GPGController.instance)
        {
            if (GPGController.instance.theCharacter)
            {
                GPGController.instance.theCharacter.willCancelASingleTap = true;
            }
        }

        if (meTPS && meTPS.ridingHorse)
        {
            if (!isInClimbingState)
            {
                if (meTPS.ridingHorse.currentSpeed < 5)
                {
                    meTPS.ExitHorse();
                }
                else
                {
                    willExitHorse = true;
                }

            }
        }
        else
        {
            //I am not riding a horse, maybe i should:

            if (!isInClimbingState)
            {
                // On foot it first tries to climb. That does not stop the mount or jump attempts
                // below.
                TryClimbing();
            }
            bool hasMountedHorse = false;

            // Only when standing still: a ray from 0.25 up, 0.75 long, looks for a horse with a
            // manPoint underfoot and mounts it instead of jumping.
            if (movemode == MOVEMODE_NONE)
            {
                //if it's a horse!
                if (TheGame.instance != null)
                {
                    if (meTPS && !meTPS.ridingHorse)
                    {
                        if (TheGame.instance.horseRidingSkillLevel > 0)
                        {

                            RaycastHit rch;
                            if (Physics.Raycast(transform.position + new Vector3(0, 0.25f, 0), Vector3.down, out rch, 0.75f, LayerMask.GetMask("WallsLayer")))
                            {
                                RideableHorse rdh = rch.collider.gameObject.GetComponent<RideableHorse>();
                                if (rdh)
                                {
                                    if (rdh.manPoint)
                                    {
                                        AttachToRideableHorse(rdh);

                                        anim.ResetTrigger("Fall");
                                        anim.SetBool("isJumping", false);
                                        isCrippled = false;
                                        anim.SetLayerWeight(1, 0.5f); // dipcikin gozukmesi icindir...
                                        hasMountedHorse = true;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            if (!hasMountedHorse)
            {
                //regular jump, yes!
                if (anim)
                {
                    // With time paused, no jump trigger is set.
                    if (Time.timeScale < 0.01f)
                    {
                        return; //time stopped, won't jump!
                    }
                    if (meTPS)
                    {
                        // A press while crouched only stands up, restoring the running flag and
                        // the crouch button sprite. A second press is needed to jump.
                        if (meTPS.isOnCrouchMode)
                        {
                            meTPS.isOnCrouchMode = false;
                            anim.SetBool("isOnCrouch", false);

                            if (movemode == MOVEMODE_RUN && !walkOnly)
                            {
                                anim.SetBool("isMoving", true);
                                anim.SetBool("isWalking", false);
                            }
                            if (meTPS.crouchButton)
                            {
                                if (meTPS.crouchButtonSprite)
                                {
                                    meTPS.crouchButton.image.sprite = meTPS.crouchButtonSprite;
                                }
                            }
                        }
                        else
                        {
                            if (!isCrippled)
                            {
                                anim.SetTrigger("Jump");
                                lastJumpTriggerTime = Time.time;
                                // A standing jump gets a forward motion of 5 units/s, so it
                                // carries forward in the air.
                                if (movemode == MOVEMODE_NONE) //i wanna jump forward like a cute kid
                                {
                                    lastMotion = transform.forward * 5;
                                }
                                //jump will be handled by animation effect event!
                            }
                        }
                    }
                    else
                    {
                        if (!isCrippled)
                        {
                            anim.SetTrigger("Jump");
                            lastJumpTriggerTime = Time.time;
                            if (movemode == MOVEMODE_NONE) //i wanna jump forward like a cute kid
                            {
                                lastMotion = transform.forward * 5;
                            }
                            //jump will be handled by animation effect event!
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the jump flag only when an animator exists. While set, FixedUpdate stops adding its own
    /// gravity.
    /// </summary>
    public void JumpStarted()
    {
        if (anim)
        {
            anim.SetBool("isJumping", true);
            isJumping = true;
        }
    }

    /// <summary>
    /// Five rays point down from 0.6 above the feet: one at the centre and four at 0.4 along
    /// ±forward and ±right. Each is 0.95 long, reaching 0.35 below the feet, against the floor and
    /// walls layers.
    /// </summary>
    public bool IsOnGround()
    {
        float rayDistance = 0.4f;
        Vector3 centerOrigin = transform.position + new Vector3(0, 0.6f, 0); //little higher than the ground
        Vector3 forwardOrigin = centerOrigin + transform.forward.normalized * rayDistance;
        Vector3 backOrigin = centerOrigin + transform.forward.normalized * -rayDistance;
        Vector3 leftOrigin = centerOrigin + transform.right.normalized * rayDistance;
        Vector3 rightOrigin = centerOrigin + transform.right.normalized * -rayDistance;




        Vector3 downVector = new Vector3(0, -1, 0);

        float rayLength = 0.95f;
        RaycastHit rch;
        // Only the centre ray updates lastSteppedLayer, so when only an edge ray hits, footsteps
        // keep the previous layer.
        if (Physics.Raycast(centerOrigin, downVector, out rch, rayLength, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
        {
            if (rch.collider.gameObject.layer == LayerMask.NameToLayer("FloorLayer"))
            {
                lastSteppedLayer = LayerMask.NameToLayer("FloorLayer");
            }
            else
            {
                lastSteppedLayer = LayerMask.NameToLayer("WallsLayer");
            }
            return true;
        }


        if (Physics.Raycast(forwardOrigin, downVector, out rch, rayLength, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
        {
            return true;
        }
        if (Physics.Raycast(backOrigin, downVector, out rch, rayLength, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
        {
            return true;
        }
        if (Physics.Raycast(leftOrigin, downVector, out rch, rayLength, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
        {
            return true;
        }
        if (Physics.Raycast(rightOrigin, downVector, out rch, rayLength, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
        {
            return true;
        }

        return false;
    }





    /// <summary>
    /// Both reduce to a jump of height 1.
    /// </summary>
    public void TryJumping()
    {
        Jump();
    }

    public void Jump()
    {
        JumpWithHeight(1);
    }

    /// <summary>
    /// lastMotion starts as the unit forward. The air steering in FixedUpdate rescales it to
    /// motionSpeed on the next airborne step.
    /// </summary>
    public void JumpWithHeight(float heightWanted)
    {
        lastMotion = transform.forward.normalized;


        if (myBody)
        {

            Vector3 newVelo = myBody.velocity;


            // Launch speed for a peak height h is sqrt(2·h·g). For example, height 1 with gravity
            // 9.81 gives about 4.43 units/s.
            float jumpVelocityY = Mathf.Sqrt(heightWanted * 2 * (-Physics.gravity.y));
            newVelo.y = jumpVelocityY;

            myBody.velocity = newVelo;
            // lastVelocity and lastYPos are updated because the airborne branch starts from them.
            // Drag is set to 0.
            lastVelocity = newVelo; //to save from deceleration
            lastYPos = myBody.position.y;
            isJumping = true;
            myBody.drag = 0;

            if (anim)
            {
                anim.SetBool("isJumping", true);
                isJumping = true;
                anim.ResetTrigger("Jump");
            }
            // Resets the fall start, so a landing measures from the jump height.
            lastFallStartY = transform.position.y;//update the starting position...
        }
    }











    /// <summary>
    /// Turns target facing on only when something exists to face, checked in this order. Otherwise
    /// the flag is left unchanged.
    /// </summary>
    public void StartTurningToTargetHittable()
    {
        if (meGunner && meGunner.targetHittable)
        {
            willTurnToTargetHittable = true;
        }
        else if (meMultiGunner && meMultiGunner.isTargetingAPoint)
        {
            willTurnToTargetHittable = true;
        }
        else if (meTPS && meTPS.clickedAPoint)
        {
            willTurnToTargetHittable = true;
        }
    }
    public void StopTurningToTargetHittable()
    {
        willTurnToTargetHittable = false;
    }




    /// <summary>
    /// Turns the last step's platform movement into a velocity, keeping the vertical part. For
    /// example, 0.1 per 0.02 s step gives 5 units/s. It also turns off the per-step velocity reset,
    /// so the push lasts until landing or StartResettingVelocity.
    /// </summary>
    public void SetVelocityFromPlatformedObject()
    {
        if (thereWasAPlatformObject)
        {
            if (platformedObject)
            {
                if (myBody)
                {
                    Vector3 newVeloc = platformedObjectLastMovement / Time.fixedDeltaTime;
                    newVeloc.y = myBody.velocity.y;
                    myBody.velocity = newVeloc;
                    lastVelocity = newVeloc;
                    willResetVelociy = false;//Don't touch my velocity!


                    newVeloc.y = 0;//in case modification of velocity
                }
            }
        }
    }
    public void StartResettingVelocity()
    {
        willResetVelociy = true;
    }

    /// <summary>
    /// Restarts airborne motion from the current height with zero velocity. Without this, after the
    /// body is moved from outside, the next airborne step would compute its height from the old
    /// lastYPos.
    /// </summary>
    public void ResetYPosAndVelocity()
    {
        lastYPos = transform.position.y;
        lastVelocity = Vector3.zero;
    }
}
