/*
 * Drives a character body. Each frame it slides toward destinationPoint, turns toward its path, a
 * melee target or a shooting target, and mirrors this in Animator flags. Other code sets the
 * public fields such as destinationPoint, targetedPoint and dipcikTargetObject, and calls the
 * sound, swing, shot and jump methods. Die turns the body into a ragdoll, drops a pickup and
 * registers the remains for disposal. Removing the component later freezes the ragdoll and strips
 * its colliders.
 */
using UnityEngine;

public class PlayerAvatar : MonoBehaviour
{
    public GameObject head;
    public bool isReloading;
    public bool isDead;
    public string playerID;
    public bool isMoving;
    public bool isCrouching;
    public Animator anim;

    public Vector3 destinationPoint;

    public float health = 100;

    /// <summary>
    /// Within this horizontal distance of destinationPoint the avatar counts as arrived and its run
    /// and walk animations stop.
    /// </summary>
    float closeEnoughDist = 0.14f;
    float moveSpeed = 5f;
    float crouchSpeed = 1.8f;
    /// <summary>
    /// Multiplied by the current speed to give the distance beyond which the avatar catches up at
    /// four times its speed. At 5 units per second that distance is 5 units.
    /// </summary>
    float teleportTimeDistance = 1f;
    /// <summary>
    /// Replaced with Time.time when Die runs.
    /// </summary>
    public float deathTime = 1000000f;

    public Quaternion targetedRotation;
    public AudioClip footStepClip;

    public bool isOnGround = true;
    public Rigidbody myBody;
    /// <summary>
    /// Speed factor while aiming or reloading upright: 5 becomes 3.5 units per second. Crouching
    /// uses crouchSpeed instead and ignores this factor.
    /// </summary>
    float speedRateWhenFiring = 0.7f;

    public string name;
    public GameObject gunBarrelTip;
    public Vector3 targetedPoint;
    public bool isTargetingAPoint;
    public bool enemyToTheLeft;
    public bool enemyToTheRight;

    public bool willTurnToTargetedPoint;

    public AudioClip fireSound;
    public AudioClip reloadSound;
    public GameObject dipcikTargetObject;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        if (anim)
        {
            anim.SetBool("isOnGround", true);
        }
        destinationPoint = transform.position;
        targetedRotation = transform.rotation;
        myBody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isDead)
        {
            return;
        }

        // The height difference is kept apart so that distance and facing use only the horizontal
        // plane.
        Vector3 fwd = destinationPoint - transform.position;
        float yDiff = fwd.y;
        fwd.y = 0f;
        float distance = fwd.magnitude;

        float moveF = moveSpeed;
        if (isCrouching)
        {
            moveF = crouchSpeed;
        }
        else if (isTargetingAPoint || isReloading)
        {
            moveF *= speedRateWhenFiring;
        }

        // A destination more than 2 units higher keeps the avatar moving even when it is
        // horizontally close.
        if (distance > closeEnoughDist || yDiff > 2f)
        {
            float teleDist = teleportTimeDistance * moveF;
            Vector3 pos = transform.position;

            // Catch-up branch: with moveF at 3.5 the threshold is 3.5 units, movement becomes 14
            // units per second, and y snaps to the destination height at once.
            if (distance > teleDist || yDiff > 2f)
            {
                pos += fwd.normalized * moveF * 4f * Time.deltaTime;
                pos.y = destinationPoint.y;
            }
            else
            {
                pos += fwd.normalized * moveF * Time.deltaTime;
            }
            transform.position = pos;

            // Facing the path is skipped in the air, and whenever a melee or shooting turn
            // controls the rotation below.
            if (isOnGround && !willTurnToTargetedPoint && !dipcikTargetObject)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(fwd), 6f * Time.deltaTime);
            }

            // Crouched movement uses the walk flag; upright movement uses the run flag.
            if (isCrouching)
            {
                anim.SetBool("isMoving", false);
                anim.SetBool("isWalking", true);
            }
            else
            {
                anim.SetBool("isMoving", true);
                anim.SetBool("isWalking", false);
            }
            isMoving = true;
        }
        else
        {
            anim.SetBool("isMoving", false);
            anim.SetBool("isWalking", false);
            isMoving = false;
        }
        
        // Ground state is refreshed after moving, so the animator's isOnGround follows the new
        // position.
        isOnGround = IsOnGround();
        anim.SetBool("isOnGround", isOnGround);

        // The melee target takes priority over the shooting target. Rotation is written to the
        // rigidbody, so a body without a Rigidbody does not turn here.
        if (dipcikTargetObject)
        {
            Vector3 turnDir = dipcikTargetObject.transform.position - transform.position;
            turnDir.y = 0f;
            Quaternion rot = Quaternion.LookRotation(turnDir);
            if (myBody)
            {
                myBody.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 12f);
            }
        }
        else if (willTurnToTargetedPoint && isTargetingAPoint)
        {
            Vector3 turnDir = targetedPoint - transform.position;
            // Rotating the aim direction by 90 degrees makes the body face sideways. This keeps
            // the target on the side SetTheTurnSide flagged, to match the sideways animations.
            if (enemyToTheLeft)
            {
                turnDir = Quaternion.Euler(0f, 90f, 0f) * turnDir;
            }
            else if (enemyToTheRight)
            {
                turnDir = Quaternion.Euler(0f, -90f, 0f) * turnDir;
            }            
            turnDir.y = 0f;
            Quaternion rot = Quaternion.LookRotation(turnDir);
            if (myBody)
            {
                myBody.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 12f);
            }
        }
    }  

   

    public void RunningFootHit()
    {
        if (footStepClip)
        {
            AudioSource.PlayClipAtPoint(footStepClip, transform.position);
        }
    }

    /// <summary>
    /// The sound plays from the gun tip when there is one, otherwise from the avatar itself.
    /// </summary>
    public void OneReloadEnded()
    {
        if (reloadSound)
        {
            if (gunBarrelTip)
            {
                AudioSource.PlayClipAtPoint(reloadSound, gunBarrelTip.transform.position);
            }
            else
            {
                AudioSource.PlayClipAtPoint(reloadSound, transform.position);
            }
        }
    }

    public void DipcikSwingStarted()
    {
        if (MultiplayerCharacter.instance && MultiplayerCharacter.instance.dipcikSwingClip && gunBarrelTip)
        {
            AudioSource.PlayClipAtPoint(MultiplayerCharacter.instance.dipcikSwingClip, gunBarrelTip.transform.position);
        }
    }

    /// <summary>
    /// Ends a melee swing. If the swing was aimed at the MultiplayerCharacter and the weapon tip is
    /// within 0.8 units of its eye center, a blood effect is spawned there for one second. The
    /// target and the turning flag are cleared in every case.
    /// </summary>
    public void DipcikSwingEnded()
    {
        if (anim)
        {
            anim.SetBool("isDipciking", false);
        }

        if (MultiplayerCharacter.instance 
            && MultiplayerCharacter.instance.eyeCenter && dipcikTargetObject == MultiplayerCharacter.instance.gameObject
            && gunBarrelTip)
        {
            Vector3 dist = MultiplayerCharacter.instance.eyeCenter.transform.position - gunBarrelTip.transform.position;
            float distF = dist.magnitude;
            if (distF < 0.8f
                && MultiplayerCharacter.instance.bloodExplosion)
            {
                GameObject go = GameObject.Instantiate(MultiplayerCharacter.instance.bloodExplosion, MultiplayerCharacter.instance.eyeCenter.transform.position, transform.rotation);
                Destroy(go, 1f);
            }
        }

        dipcikTargetObject = null;
        StopTurningToTargetHittable();
    }

    /// <summary>
    /// Ends the shot. Aiming stops, so Update returns to full speed and to facing the path.
    /// </summary>
    public void BulletFired()
    {
        isTargetingAPoint = false;
        if (anim)
        {
            anim.SetBool("isShooting", false);
            anim.SetBool("isReloading", false);
            anim.SetBool("isJumping", false);
        }

        StopTurningToTargetHittable();
    }

    public void JumpStarted()
    {
        if (anim)
        {
            anim.SetBool("isJumping", true);
        }
    }


    public void JumpEnded()
    {
        if (anim)
        {
            anim.SetBool("isJumping", false);
            anim.ResetTrigger("Jump");
        }
    }

    public void CrippleEnded()
    {
        
    }

    public void TryJumping()
    {
    }

    public void ActuallyJump()
    {
        if (myBody)
        {
            float jumpHeight = 1f;

            Vector3 vel = myBody.velocity;

            // Launch speed for a 1-unit jump from v = sqrt(2gh). With gravity at -9.81 this is
            // about 4.43 units per second. Only the vertical velocity is replaced, so horizontal
            // motion is kept.
            float singleJumpSpeed = Mathf.Sqrt(jumpHeight * 2 * -Physics.gravity.y);
            vel.y = singleJumpSpeed;

            myBody.velocity = vel;
            // Drag is set to zero so air resistance does not shorten the jump.
            myBody.drag = 0f;

            if (anim)
            {
                anim.SetBool("isOnGround", true);
                anim.ResetTrigger("Jump");
            }
        }
    }

    /// <summary>
    /// Casts 0.75 units down from 0.4 above the pivot, so a floor or wall surface from 0.4 above to
    /// 0.35 below the pivot counts as ground.
    /// </summary>
    public bool IsOnGround()
    {
        Vector3 checkPos = transform.position + new Vector3(0f, 0.4f, 0f);

        Vector3 playerFeetDir = new Vector3(0f, -1f, 0f);
        float playerFeetRayDistance = 0.75f;

        RaycastHit hit;
        if (Physics.Raycast(checkPos, playerFeetDir, out hit, playerFeetRayDistance, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sideways aiming applies only while moving on the ground with the target more than 50 degrees
    /// off forward. The target's angle to the right axis picks the side, with 90 or less meaning
    /// right; otherwise both sides are cleared. For example, a target straight to the left is 90
    /// degrees off forward and 180 off right, so left is flagged.
    /// </summary>
    public void SetTheTurnSide()
    {
        Vector3 tDir = targetedPoint - transform.position;
        tDir.y = 0f;

        float angle = Vector3.Angle(transform.forward, tDir);
        if (angle > 50f && isOnGround && isMoving)
        {
            float angleRight = Vector3.Angle(transform.right, tDir);
            if (angleRight <= 90f)
            {
                anim.SetBool("enemyToTheRight", true);
                enemyToTheRight = true;
                anim.SetBool("enemyToTheLeft", false);
                enemyToTheLeft = false;
            }
            else
            {
                anim.SetBool("enemyToTheLeft", true);
                enemyToTheLeft = true;
                anim.SetBool("enemyToTheRight", false);
                enemyToTheRight = false;
            }
        }
        else
        {
            anim.SetBool("enemyToTheLeft", false);
            enemyToTheLeft = false;
            anim.SetBool("enemyToTheRight", false);
            enemyToTheRight = false;
        }
    }

    public void StartTurningToTargetHittable()
    {
        willTurnToTargetedPoint = true;
    }

    public void StopTurningToTargetHittable()
    {
        willTurnToTargetedPoint = false;
    }

    public void ClearEnemyLeftRight()
    {
        enemyToTheLeft = false;
        enemyToTheRight = false;

        if (anim)
        {
            anim.SetBool("enemyToTheLeft", false);
            anim.SetBool("enemyToTheRight", false);
        }
    }

    public void Die()
    {
        // Die runs once; later calls return immediately.
        if(isDead)
        {
            return;
        }

        isDead = true;
        deathTime = Time.time;

        if (MultiplayerCharacter.instance && MultiplayerCharacter.instance.dropBoxPrefab)
        {
            GameObject newBox = GameObject.Instantiate(MultiplayerCharacter.instance.dropBoxPrefab, transform.position, transform.rotation);
            Collectable colec = newBox.GetComponent<Collectable>();
            if (colec)
            {
                // The pickup always gets the bullet count set on MultiplayerCharacter and no
                // knives.
                colec.bulletCount = MultiplayerCharacter.instance.dropboxBulletCount;
                colec.knifeCount = 0; 
            }
        }

        // Removing the animator, the root rigidbody and the root colliders lets the child bodies
        // take over the physics.
        if (anim)
        {
            Destroy(anim); 
        }

        Rigidbody rigi = GetComponent<Rigidbody>();
        if (rigi)
        {
            Destroy(rigi);
        }

        Collider[] colliders = GetComponents<Collider>();
        foreach(Collider c in colliders)
        {
            Destroy(c);
        }

        Collider[] childrenColliders = GetComponentsInChildren<Collider>(true);
        foreach(Collider c in childrenColliders)
        {
            // Hit boxes on BulletTargetLayer are removed so the corpse stops taking shots. Every
            // other child collider is switched on for the ragdoll.
            if (c.gameObject.layer == LayerMask.NameToLayer("BulletTargetLayer"))
            {
                Destroy(c); //destroy the hittable boxes, but not the main ones
            }
            else
            {
                c.enabled = true;
            }
        }

        // Every child body becomes physical with gravity, turning the skeleton into a ragdoll.
        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>(true);
        foreach(Rigidbody rb in bodies)
        {
            rb.isKinematic = false;
            rb.useGravity = true;
        }

        ChildDestroyedOnDeath[] childDestroyer = GetComponentsInChildren<ChildDestroyedOnDeath>(true);
        foreach(ChildDestroyedOnDeath child in childDestroyer)
        {
            Destroy(child.gameObject);
        }

        ChildEnabledOnDeath[] childEnabler = GetComponentsInChildren<ChildEnabledOnDeath>(true);
        foreach (ChildEnabledOnDeath child in childEnabler)
        {
            child.gameObject.SetActive(true);
        }

        // Marks the remains ready for disposal with no delay and a 7-unit distance setting, and
        // adds them to the list MultiplayerCharacter keeps.
        Disposable disp = GetComponent<Disposable>();
        if (disp)
        {
            disp.isReadyToDispose = true;
            disp.disposeAfterTimeSec = 0f;
            disp.minDisposeDistanceFromPlayer = 7f;

            if (MultiplayerCharacter.instance)
            {
                MultiplayerCharacter.instance.disposables.Add(disp);
            }
        }

        // Only this component is removed, 5 seconds later; its OnDestroy then freezes the ragdoll.
        Destroy(this, 5f);
    }

    /// <summary>
    /// Runs whenever this component goes away, whether through Die or through its object being
    /// destroyed. It destroys every child collider and makes every child body kinematic without
    /// gravity, so the ragdoll stays where it lies.
    /// </summary>
    public void OnDestroy()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>(true);
        foreach (Collider c in colliders)
        {
            Destroy(c);
        }

        Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>(true);
        foreach (Rigidbody rb in bodies)
        {
            rb.isKinematic = true;
            rb.useGravity = false;
        }
    }
}
