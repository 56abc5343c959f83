/*
 * Drives a gun-carrying character. Each physics step it turns the character toward a targeted
 * point or object and sets the Animator's shooting and reloading flags. A call to BulletFired then
 * spends a clip round, adds random spread to free-aimed shots and hands the shot to the shared
 * MultiplayerCharacter.instance. It also plays the sound and clears the target, so a new target
 * must be set before the next shot. Each OneReloadEnded call moves rounds from the reserve into
 * the clip, and both counts are mirrored into optional UI Text indicators.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiGunner : MonoBehaviour
{
    public float gunDamage = 10;
    public float gunRange = 10;
    /// <summary>
    /// Passed unchanged to FireBullet; being private, it cannot be set from the Inspector.
    /// </summary>
    private float gunDamageReductionRateMax = .75f;
    public float gunSoundRange = 80;
    /// <summary>
    /// Seconds that must pass after lastFireTime before another shot, so larger values mean slower
    /// fire.
    /// </summary>
    public float fireRate = 1.5f;
    public int clipSize = 6;
    public int bulletsInClip = 6;
    public int bulletAddInAReload = 1;
    public int extraBulletCount = 12;
    public int extraBulletCountMax = 12;

    private Animator anim;
    private Rigidbody playerRigidBody;
    public Firearm myGunAH;
    public GameObject gunBlow;
    public bool isTargetingAPoint = false;
    public Vector3 targetedPoint = Vector3.zero;
    public GameObject targetedObject = null;
    private Mover meMover;

    public AudioClip fireSound;
    public AudioClip reloadSound;
    public AudioClip dryFireSound;

    private float lastFireTime = 0;
    private Hittable meHittable;
    /// <summary>
    /// Spread per unit of distance for shots at a free point; 0 turns spread off.
    /// </summary>
    public float missPerMeter = 0;
    public int startingExtraBullets = 0;
    public GameObject extraBulletIndicator;
    public GameObject clipBulletIndicator;

    public bool amIThePlayer = false;
    private MultiplayerCharacter meMPC;

    /// <summary>
    /// The indicators are refreshed before the Animator lookup, so the UI shows the Inspector
    /// counts from the first frame.
    /// </summary>
    void Start()
    {
        playerRigidBody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        meHittable = GetComponent<Hittable>();
        ExtraBulletCountUpdated();
        ClipBulletCountUpdated();

        // Falls back to an Animator on a child, such as a separate model object.
        if (!anim)
        {
            anim = GetComponentInChildren<Animator>();
        }

        meMPC = GetComponent<MultiplayerCharacter>();
        // Only ever sets the flag to true, so an object without a MultiplayerCharacter keeps
        // whatever value the Inspector gave it.
        if (meMPC)
        {
            amIThePlayer = true;
        }

        meMover = GetComponent<Mover>();
        startingExtraBullets = extraBulletCount;
    }

    void Update()
    {
    }

    void FixedUpdate()
    {
        // With no Hittable, or a dead one, nothing is aimed and no Animator flag changes.
        if (!meHittable)
        {
            return;
        }
        if (meHittable.isDead)
        {
            return;
        }

        if (isTargetingAPoint)
        {
            if (targetedObject)
            {
                // Follows a moving target by re-reading its position every step.
                targetedPoint = targetedObject.transform.position;
            }
            Vector3 lookVector = (targetedPoint - transform.position);
            // Flattening the vector keeps the turn about the vertical axis, so the body never
            // pitches toward a higher or lower target.
            lookVector.y = 0;
            if (anim)
            {
                // A non-player with an empty clip asks for a reload only while reserve rounds
                // remain, and stops shooting either way. The player is left out here because its
                // reload starts from a dry fire in BulletFired.
                if (bulletsInClip < 1 && !amIThePlayer)
                {
                    if (extraBulletCount > 0)
                    {
                        anim.SetBool("isReloading", true);
                    }
                    anim.SetBool("isShooting", false);
                }
                else if (Time.time >= lastFireTime + fireRate)
                {

                    // The player's shooting flag is not raised while the "isDipciking" bool is
                    // set.
                    if (!amIThePlayer || !anim.GetBool("isDipciking"))
                    {
                        anim.SetBool("isShooting", true);
                    }
                    if (!amIThePlayer)
                    {
                        anim.SetBool("isReloading", false);
                    }

                    // Only objects without a Mover are turned here.
                    if (!meMover) //if this is a player then just use mover, don't rotate
                    {
                        Quaternion lookRotation = Quaternion.LookRotation(lookVector);
                        if (playerRigidBody)
                        {
                            // A Slerp by deltaTime*12 closes a fixed share of the remaining angle
                            // each step. With a 0.02 s step that share is 0.24, so a 90° gap
                            // becomes about 68° after one step.
                            playerRigidBody.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 12f);
                        }
                        else
                        {
                            transform.LookAt(targetedPoint);
                        }
                    }
                }
                else //we are still on cooldown
                {
                    anim.SetBool("isShooting", false);
                    // While on cooldown the character turns only when standing still.
                    if (!anim.GetBool("isMoving") && !anim.GetBool("isWalking")) //should prevent weird turning stuff
                    {
                        if (!meMover) //if this is a player then just use mover, don't rotate
                        {
                            Quaternion lookRotation = Quaternion.LookRotation(lookVector);
                            if (playerRigidBody)
                            {
                                playerRigidBody.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 12f);
                            }
                            else
                            {
                                transform.LookAt(targetedPoint);
                            }
                        }
                    }
                }
            }
        }
        else //not targeting
        {
            if (anim)
            {
                anim.SetBool("isShooting", false);
            }
        }
    }

    /// <summary>
    /// The cooldown check uses lastFireTime, which is set only after a real shot reaches
    /// MultiplayerCharacter.instance. Dry fires therefore never start a cooldown.
    /// </summary>
    public void BulletFired()
    {
        if (!meHittable)
        {
            return;
        }
        if (meHittable.isDead)
        {
            return;
        }
        if (Time.time < lastFireTime + fireRate)
        {
            return;
        }
        if (meMover)
        {
            meMover.StopTurningToTargetHittable();
        }
        bool wasTheGunEmpty = false;
        if (myGunAH && anim)
        {
            // Emptiness is recorded before the decrement, so a clip of 1 fires its last round
            // normally.
            if (bulletsInClip < 1)
            {
                wasTheGunEmpty = true;
            }

            if (isTargetingAPoint)
            {
                // Both branches mark the shot as real. The player branch also clears isJumping, so
                // for the player the jumping multiplier below is never applied.
                bool isTargetingForARealShot = false;
                Vector3 targetFinalizedPoint = targetedPoint;
                if (amIThePlayer)
                {
                    isTargetingForARealShot = true;
                    anim.SetBool("isJumping", false);
                }
                else
                {
                    isTargetingForARealShot = true;
                }
                if (isTargetingForARealShot)
                {
                    if (!wasTheGunEmpty)
                    {
                        bulletsInClip--;
                    }
                    if (amIThePlayer)
                    {
                        ClipBulletCountUpdated();
                    }
                    // Falls back to the gun's own position when no barrel tip is set.
                    Vector3 shootFromWhere = myGunAH.barrelTip ? myGunAH.barrelTip.transform.position : myGunAH.transform.position;

                    bool closeShot = false;
                    // Keeps 400 when no object is targeted, so closeShot can only be true for an
                    // object closer than 0.6 units.
                    float distanceShotToMeasure = 400;
                    if (targetedObject)
                    {
                        distanceShotToMeasure = (targetedObject.transform.position - shootFromWhere).magnitude;
                        if (distanceShotToMeasure < .6f)
                        {
                            closeShot = true;
                        }
                    }

                    // Spread applies only when aiming at a free point. Example: missPerMeter 0.01
                    // at 20 units gives 0.2; moving makes it 0.8 and airborne 1.6, so each axis
                    // shifts by up to ±1.6.
                    if (missPerMeter > 0 && !targetedObject)
                    {
                        float distToTarget = (targetFinalizedPoint - shootFromWhere).magnitude;
                        float maxMiss = missPerMeter * distToTarget;
                        if (anim.GetBool("isJumping"))
                        {
                            maxMiss *= 8;
                        }
                        else if (anim.GetBool("isMoving"))
                        {
                            maxMiss *= 4;
                        }
                        else if (anim.GetBool("isWalking"))
                        {
                            maxMiss *= 2;
                        }
                        if (meMover && !meMover.isOnGround)
                        {
                            maxMiss *= 2;
                        }

                        targetFinalizedPoint += new Vector3(Random.Range(-maxMiss, maxMiss), Random.Range(-maxMiss, maxMiss), Random.Range(-maxMiss, maxMiss));
                    }
                    // Firing clears the Mover's and Animator's enemy-side flags.
                    if (meMover)
                    {
                        meMover.enemyToTheLeft = false;
                        meMover.enemyToTheRight = false;
                        anim.SetBool("enemyToTheRight", false);
                        anim.SetBool("enemyToTheLeft", false);
                    }
                    // A dry fire only notifies MultiplayerCharacter.instance. If that instance is
                    // missing, no shot goes out and lastFireTime stays unchanged.
                    if (wasTheGunEmpty)
                    {
                        if (MultiplayerCharacter.instance)
                        {
                            MultiplayerCharacter.instance.PlayerDryFired();
                        }
                    }
                    else if (MultiplayerCharacter.instance)
                    {
                        if (closeShot)
                        {
                            MultiplayerCharacter.instance.ShootTheObjectFromClose(targetedObject);
                        }
                        else
                        {
                            MultiplayerCharacter.instance.FireBullet
                            (amIThePlayer, shootFromWhere, targetFinalizedPoint, gunDamage, gunRange, gunDamageReductionRateMax);
                        }
                        lastFireTime = Time.time;
                    }
                    if (amIThePlayer && anim)
                    {
                        anim.SetBool("isJumping", false);
                    }

                    //SOUND
                    if (wasTheGunEmpty)
                    {
                        if (dryFireSound)
                        {
                            if (myGunAH)
                            {
                                AudioSource.PlayClipAtPoint(dryFireSound, myGunAH.transform.position);
                            }
                            else
                            {
                                AudioSource.PlayClipAtPoint(dryFireSound, transform.position);
                            }
                        }
                        // A dry fire starts a reload when reserve rounds remain, and tells the
                        // player's MultiplayerCharacter.
                        if (extraBulletCount > 0)
                        {
                            anim.SetBool("isReloading", true);
                            if (meMPC)
                            {
                                meMPC.PlayerStartedReloading();
                            }
                        }
                    }
                    else if (fireSound)
                    {
                        AudioSource.PlayClipAtPoint(fireSound, shootFromWhere);
                    }
                }
            }
        }

        // Once the guards pass, the target is cleared even when the gun or Animator was missing
        // and nothing fired. The early returns above leave it in place.
        targetedObject = null;
        isTargetingAPoint = false;
    }
    public void OneShotEnded()
    {
    }
    /// <summary>
    /// Each call moves one reserve round into the clip while the clip is below clipSize and reserve
    /// rounds remain. It then ends the reload when the clip is full or the reserve is empty.
    /// </summary>
    public void OneReloadEnded()
    {
        if (!anim)
        {
            return;
        }
        if (bulletsInClip < clipSize)
        {
            if (extraBulletCount > 0)
            {
                bulletsInClip++;
                if (reloadSound)
                {
                    if (myGunAH)
                    {
                        AudioSource.PlayClipAtPoint(reloadSound, myGunAH.transform.position);
                    }
                    else
                    {
                        AudioSource.PlayClipAtPoint(reloadSound, transform.position);
                    }
                }
                // Keeps the clip from going over clipSize.
                if (bulletsInClip > clipSize)
                {
                    bulletsInClip = clipSize;
                }
                extraBulletCount--;

                if (amIThePlayer)
                {
                    // When time is slowed below 0.9, the player's clip is filled in one call.
                    // Example: clipSize 6, clip 2 and reserve 10 become 3 and 9 after the single
                    // round, then take 3 more for 6 and 6.
                    if (Time.timeScale < .9f)
                    {
                        int neededToReloadBullets = clipSize - bulletsInClip;
                        if (neededToReloadBullets > 0)
                        {
                            int bulletCountToGet = neededToReloadBullets;
                            if (extraBulletCount < bulletCountToGet)
                            {
                                bulletCountToGet = extraBulletCount;
                            }
                            bulletsInClip += bulletCountToGet;
                            extraBulletCount -= bulletCountToGet;
                        }
                    }
                    // The UI is updated here inline, with the same logic as
                    // ExtraBulletCountUpdated and ClipBulletCountUpdated.
                    if (extraBulletIndicator)
                    {
                        Text theText = extraBulletIndicator.GetComponent<Text>();
                        if (theText)
                        {
                            theText.text = extraBulletCount.ToString();
                        }
                    }
                    if (clipBulletIndicator)
                    {
                        Text theText = clipBulletIndicator.GetComponent<Text>();
                        if (theText)
                        {
                            theText.text = bulletsInClip.ToString();
                        }
                    }
                }
            }
        }
        // Stops the reload animation and notifies MultiplayerCharacter once no further round can
        // or needs to be added.
        if (bulletsInClip >= clipSize || extraBulletCount < 1)
        {
            anim.SetBool("isReloading", false);
            if (meMPC)
            {
                meMPC.PlayerEndedReloading();
            }
        }
        if (amIThePlayer)
        {
            // A player who is aiming cancels the reload after the round added in this call, which
            // keeps that round.
            if (isTargetingAPoint)
            {
                anim.SetBool("isReloading", false);
                if (meMPC)
                {
                    meMPC.PlayerEndedReloading();
                }
                //STOP reload
            }
        }
    }

    /// <summary>
    /// Shows the reserve count when the indicator has a Text component; callers use it after
    /// changing extraBulletCount.
    /// </summary>
    public void ExtraBulletCountUpdated()
    {
        if (extraBulletIndicator)
        {
            Text theText = extraBulletIndicator.GetComponent<Text>();
            if (theText)
            {
                theText.text = extraBulletCount.ToString();
            }
        }
    }

    /// <summary>
    /// Shows the clip count when the indicator has a Text component; BulletFired calls it after the
    /// player spends a round.
    /// </summary>
    public void ClipBulletCountUpdated()
    {
        if (clipBulletIndicator)
        {
            Text theText = clipBulletIndicator.GetComponent<Text>();
            if (theText)
            {
                theText.text = bulletsInClip.ToString();
            }
        }
    }
}
