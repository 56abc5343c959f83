/*
 * Drives one enemy soldier. Start caches its Gunner, Hittable, NavMeshAgent and Animator,
 * registers it with TPSGameController and, unless neverDeactivate is set, leaves it dormant.
 * SecondlyUpdate is the periodic brain. At intervals that grow with the last measured distance, it
 * asks DoIHaveAVisualOnPlayer for a line of sight, then gives the player to the Gunner as target,
 * moves the agent toward or away from the player, or falls back to PerformAlertMove. A set
 * targetInMind replaces the player logic. Walk, run, alert and surrender modes change agent speed,
 * turn rate and animator flags, and agent velocity picks the locomotion animation.
 */
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Static, so shared by every enemy. GetToWalkMode and GetToRunMode copy these into the agent
    /// with acceleration at 1.5 times the speed, giving 2.7 for walking and 5.25 for running.
    /// </summary>
    public static float walkSpeed = 1.8f;
    public static float runSpeed = 3.5f;
    public bool isTrampleAble = true; // yürüyen olanların assassin saldırısı iptal oldu, yürüyünce ölmüyorlar

    /// <summary>
    /// Cleared the first time SecondlyUpdate sees the player, at which point the enemy also
    /// switches to run mode.
    /// </summary>
    public bool isRandomWalker = false;
    public float randomWalkDistance = 50.0f; // rastgele yürüyüşçülerin gidebileceği max distance, spawn noktasından olacak bu
    public int randomWalkRate = 10; // rastgele yürüyüşçü önüne sırayla random olarak şu indexteki pozisyonları koyar (varsa)

    public bool dipcikable = true; // to see if there is a visual on the enemy, enemies might visual on each other
    public Vector3 startingPos; // to track the starting point, and walk around the region

    /// <summary>
    /// Serves both as the distance limit in DoIHaveAVisualOnPlayer and as the base length of its
    /// raycast. Start scales it by 1.3 on PC, so the default 40 becomes 52.
    /// </summary>
    public float visualRange = 40.0f; // eğer bu değerin içindeyse görebiliyor emin olmak için ağaca giriyor ray
    /// <summary>
    /// Compared with the angle between the enemy's rotation and a rotation looking at the player's
    /// aim point. So 90 allows up to 90 degrees off the facing direction on either side.
    /// </summary>
    public float fieldOfViewAngle = 90.0f; // görüş alanı derece açısı, contains the camera - player vector

    /// <summary>
    /// Multiplied by lastCheckedDistanceFromPlayer to space out sight checks. A player 40 m away
    /// gives 40 × 0.05 = 2 s, while 3 m gives 0.15 s, which SecondlyUpdate raises to 0.25 s.
    /// </summary>
    public float nextLookTimePerMeter = 0.05f; // ne kadar uzaklıktaysa player ona göre bu kadar beklesin, en az 0.25 olacak

    /// <summary>
    /// Written only by DoIHaveAVisualOnPlayer, before its range test. If no measurement has been
    /// taken yet, this initial value makes the next wait 100000 × 0.05 = 5000 s.
    /// </summary>
    public float lastCheckedDistanceFromPlayer = 100000.0f;

    public bool activatesObjectOnShots = true; // şunlar ateşe geçerse, bu objeyi aktif hale getir (triggerlayalım kafalarını indiriyorlar falan?)
    public GameObject objecToActivateOnShots;

    public bool everSeenThePlayer = false;

    /// <summary>
    /// Time of the last alert move. PerformAlertMove acts only when this lies at least 3 s in the
    /// past, and a sighting pushes it 10 s into the future.
    /// </summary>
    private float lastAlertMoveTime = 0.0f;
    public bool isAlerted = false; // true if it is alerted by gunshot or anything

    public bool willRunAwayFromPlayer = false; // true ise canı 0.25 olduğunda player'ın uzak tarafına doğru koşuyor, fight, flight

    

    private float lastISeeYouTalkTime = 0.0f; // su kadar degilse haveSaidWhatThe yi reset yapalim
    public bool haveSaidWhatThe = false;

    public bool willPostponeAutoFire = false; // ateş etmesini ertelemek istediğimizde player ile ilk karşılaşma falan

    public bool isSurrendered = false;

    public bool neverAttackAllies = false; // players and enemies never attack allies

    public bool isOnWalkMode = false; // yavaş yürüyor adamlar, bu mod için aktif

    public bool forgetFollowedObjectWhenConflict = false; // eğer savaşa girmişse, takip ettiği objeyi unutsun
    public bool willActivateAnObjectOnConflict = false; // eğer savaşa girmişse, şu objeyi aktif hale getirsin
    public GameObject objectToActivateOnConflict;

    public bool neverDeactivate = false; // sometimes enemies in the further isle have their script deactivated

    public bool navmeshAgentStaysActive = false;

    public GameObject followedObject; // following an object can raise an alert. starts following if their visual can see this onject, stops following if he loses vision on it

    [HideInInspector]
    public bool died = false;

    [HideInInspector]
    public Hittable targetInMind = null; // optionly enemy takes into account that target and set it as its target

    [HideInInspector]
    public GameObject fingerTargetObject; // it is a plane in the scene, which is opened when the enemy targets player and and closed after a wait

    [HideInInspector]
    public GameObject armature;

    [HideInInspector]
    public Gunner meGunner;

    [HideInInspector]
    public GameObject eyeCenter;

    [HideInInspector]
    public Hittable meHittable;

    [HideInInspector]
    public Vector3 playersLastSeenPosition;

    [HideInInspector]
    public bool iHaveSeenThePlayerOnce = false;

    [HideInInspector]
    public NavMeshAgent myAgent;

    [HideInInspector]
    public Animator anim;

    private Rigidbody myBody;

    public AudioClip footStepClip;

    [HideInInspector]
    public float nextLookToPlayerTime = 0.0f;
    
    /// <summary>
    /// Cached player Hittable, refreshed by each DoIHaveAVisualOnPlayer call and handed to the
    /// Gunner as its target.
    /// </summary>
    private Hittable playerHtbl;

    


    /// <summary>
    /// Caches components and may put the enemy to sleep. It then runs on to the end: it registers
    /// the enemy, applies walk mode, randomises fire rate, adds hit-taker objects on PC and
    /// reparents the enemy.
    /// </summary>
    private void Start()
    {
        startingPos = transform.position;

        meGunner = GetComponent<Gunner>();

        meHittable = GetComponent<Hittable>();

        myAgent = GetComponent<NavMeshAgent>();

        anim = GetComponent<Animator>();
        myBody = GetComponent<Rigidbody>();


        // The Animator is looked up on the root first, and on children only if the root has none.
        if(anim == false)
        {
            anim = GetComponentInChildren<Animator>();
        }

        // The first sight check waits 2 s after spawning.
        nextLookToPlayerTime = Time.time + 2.0f*(1.0f);

        // Because the spoken cry needs lastISeeYouTalkTime to be more than 5 s old, the first cry
        // can come no earlier than 7 s after Start.
        lastISeeYouTalkTime = nextLookToPlayerTime;

        // Unless neverDeactivate is set, the enemy starts dormant. The finger target, Gunner,
        // agent, optionally the animator and armature, the Hittable and this component are
        // switched off.
        if (neverDeactivate == false)
        {
            if (fingerTargetObject)
            {
                fingerTargetObject.SetActive(false);
            }

            if (meGunner)
            {
                meGunner.enabled = false;
            }

            if (myAgent)
            {
                if (navmeshAgentStaysActive == false)
                {
                    myAgent.enabled = false;
                }
            }

            // The animator and armature are switched off only when StartupManager asks for it and
            // the agent is not meant to stay active.
            if ((StartupManager.willDeactivateAnimators == true) && (anim))
            {
                if (navmeshAgentStaysActive == false)
                {
                    anim.enabled = false;

                    if (armature)
                    {
                        armature.SetActive(false);
                    }


                }
            }



            if (meHittable)
            {
                meHittable.enabled = false;
            }
            

            // Disabling the component does not end this method, so the registration and setup
            // below still run for dormant enemies.
            enabled = false;
        }

        if (TPSGameController.instance)
        {
            // Registered in the controller's list whether dormant or not.
            TPSGameController.instance.enemies.Add(this);

            if (TPSGameController.instance.randomlyRotateEnemies == true)
            {
                // Random yaw only: the look direction has y = 0, so the enemy stays upright.
                transform.rotation = Quaternion.LookRotation(new Vector3(Random.Range(-1.0f, 1.0f), 0.0f, Random.Range(-1.0f, 1.0f)));
            }
        }

        if (isOnWalkMode == true)
        {
            GetToWalkMode();
        }

        if (meGunner)
        {
            // Scales each enemy's fire rate by a random factor between 0.8 and 1.2, so a rate of
            // 1.0 ends up anywhere in that range.
            meGunner.fireRate *= Random.Range(0.8f, 1.2f);
        }

        // Head, body and leg hit-taker prefabs are spawned only on PC or in PC firing mode. Each
        // is parented so it follows what it is placed on.
        if ( (StartupManager.isPC) || ( StartupManager.pcModeFiring == true) )
        {
            if( (TPSGameController.instance) && (TPSGameController.instance.kafaHitTakerPrefab) && (meHittable) && (meHittable.upperVisiblePoint))
            {
                GameObject lKafaHitTaker = GameObject.Instantiate(TPSGameController.instance.kafaHitTakerPrefab);
                lKafaHitTaker.transform.position = meHittable.upperVisiblePoint.transform.position;
                lKafaHitTaker.transform.parent = meHittable.upperVisiblePoint.transform;
            }


            if( (TPSGameController.instance) && (TPSGameController.instance.govdeHitTakerPrefab) && (meHittable) && (meHittable.hitCenter))
            {
                GameObject lGovdeHitTaker = GameObject.Instantiate(TPSGameController.instance.govdeHitTakerPrefab);
                lGovdeHitTaker.transform.rotation = transform.rotation;
                // The body taker sits at the parent of hitCenter, shifted 0.1 along its own up and
                // 0.1 back along its forward. These axes match the enemy's after the rotation copy
                // above.
                lGovdeHitTaker.transform.position = meHittable.hitCenter.transform.parent.position + lGovdeHitTaker.transform.up.normalized*0.1f + lGovdeHitTaker.transform.forward*-0.1f;
                lGovdeHitTaker.transform.parent = meHittable.hitCenter.transform.parent; // armmature
            }


            if( (TPSGameController.instance) && (TPSGameController.instance.bacakHitTakerPrefab) )
            {
                GameObject lBacakHitTaker = GameObject.Instantiate(TPSGameController.instance.bacakHitTakerPrefab);
                lBacakHitTaker.transform.rotation = transform.rotation;
                // The leg taker is placed 0.5 above the enemy's root and parented to the enemy
                // itself rather than to a bone.
                lBacakHitTaker.transform.position = transform.position + Vector3.up*0.5f;
                lBacakHitTaker.transform.parent = transform;
            }
        }

        if (StartupManager.isPC)
        {
            visualRange *= 1.3f; // pc'de biraz daha ileriden görsün
        }

        // Enemies at the scene root are gathered under the controller's transform. Comparing
        // transform.parent with false is Unity's null test.
        if( transform.parent == false && TPSGameController.instance )
        {
            transform.parent = TPSGameController.instance.transform;
        }
    }

    /// <summary>
    /// Periodic update. It exits for a missing Hittable or a dead or surrendered enemy. Otherwise
    /// it runs either the player-sight logic or the targetInMind logic, then sets the locomotion
    /// animator flags from agent speed.
    /// </summary>
    public void SecondlyUpdate()
    {
        if(meHittable == false)
        {
            return;
        }
        if( meHittable.isDead == true)
        {
            return;
        }
        if (isSurrendered == true)
        {
            return;
        }
        // The player logic runs only without a targetInMind and is throttled by
        // nextLookToPlayerTime. The targetInMind branch below has no such throttle.
        if (targetInMind == false)
        {
            if (Time.time > nextLookToPlayerTime)
            {
                bool lDoIHaveAVisual = false;

                // An enemy already targeting the player counts as seeing him without casting a
                // ray, and lastCheckedDistanceFromPlayer keeps the value from the last ray check.
                if( meGunner && meGunner.targetHittable && TPSGameController.thePlayer && (meGunner.targetHittable.gameObject == TPSGameController.thePlayer.gameObject))
                {
                    lDoIHaveAVisual = true;
                }
                else
                {

                    lDoIHaveAVisual = DoIHaveAVisualOnPlayer();

                    if(lDoIHaveAVisual)
                    {
                        if( (TPSGameController.instance) && (TPSGameController.instance.canSayISeeYou == true) )
                        {
                            // The spoken cry needs both the controller's shared canSayISeeYou flag
                            // and more than 5 s since this enemy's last cry.
                            if (lastISeeYouTalkTime < Time.time - 5.0f)
                            {
                                if (EnemySoundsManager.instance)
                                {
                                    int lEnemyISeeYouSoundsCount = EnemySoundsManager.instance.enemyISeeYouSounds.Length;

                                    if(lEnemyISeeYouSoundsCount > 0)
                                    {
                                        int lRandomIndex = Random.Range(0, lEnemyISeeYouSoundsCount);

                                        AudioClip lISeeYouSoundClip = EnemySoundsManager.instance.enemyISeeYouSounds[lRandomIndex];

                                        if( lISeeYouSoundClip && TPSGameController.thePlayer && TPSGameController.thePlayer.mainCamera)
                                        {
                                            Vector3 lSesKaynagi = transform.position + Vector3.up*1.7f;

                                            Vector3 lSoundPos = lSesKaynagi;

                                            Vector3 lEnemySPos = lSesKaynagi - TPSGameController.thePlayer.mainCamera.transform.position;

                                            float lEnemySDist = lEnemySPos.magnitude;

                                            float lMaxDist = 25.0f;

                                            // Cries from farther than 25 m from the camera are
                                            // played at 25 m along the same direction. For
                                            // example, an enemy 60 m away is heard as if 25 m
                                            // away.
                                            if( lEnemySDist > lMaxDist)
                                            {
                                                lEnemySDist = lMaxDist;

                                                lEnemySPos = lEnemySPos.normalized * lEnemySDist;

                                                lSoundPos = TPSGameController.thePlayer.mainCamera.transform.position + lEnemySPos; // enemy 100 metredeyse, sescisi tam yanında 25 metre uzaklıkta ettik
                                            }

                                            lastISeeYouTalkTime = Time.time;

                                            haveSaidWhatThe = true;

                                            // Clears the shared flag, so no enemy passes the check
                                            // above until the flag is true again.
                                            TPSGameController.instance.canSayISeeYou = false;

                                            AudioSource.PlayClipAtPoint(lISeeYouSoundClip, lSoundPos);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                // The wait before the next check grows with distance and is floored at 0.25 s. See
                // nextLookTimePerMeter for numbers.
                float lInternalWaitTime = lastCheckedDistanceFromPlayer * nextLookTimePerMeter;

                if (lInternalWaitTime < 0.25f)
                {
                    lInternalWaitTime = 0.25f;
                }

                nextLookToPlayerTime = Time.time + lInternalWaitTime;

                if (lDoIHaveAVisual)
                {
                    iHaveSeenThePlayerOnce = true;

                    // A random walker stops wandering and runs once it has spotted the player.
                    if( isRandomWalker == true)
                    {
                        GetToRunMode();

                        isRandomWalker = false;
                    }

                    if (meGunner)
                    {
                        // Within gun range the enemy engages. Only when the Gunner has no target
                        // yet does it take the player, stop or flee, show its gun and apply the
                        // conflict side effects.
                        if (lastCheckedDistanceFromPlayer <= meGunner.gunRange)
                        {
                            // Reaching here means the Gunner was not targeting the player, so
                            // DoIHaveAVisualOnPlayer ran this cycle and playerHtbl is current.
                            if (meGunner.targetHittable == false)
                            {
                                meGunner.targetHittable = playerHtbl;

                                if (myAgent)
                                {
                                    if (myAgent.isActiveAndEnabled)
                                    {
                                        if (willRunAwayFromPlayer)// player'ın olduğu tersine gider
                                        {
                                            // The flee point is 50 m from the player on the
                                            // enemy's side, at the enemy's height. A player at
                                            // (0,0,0) and an enemy at (10,0,0) give (50,0,0).
                                            Vector3 lDestPoint = TPSGameController.thePlayer.transform.position + (transform.position - TPSGameController.thePlayer.transform.position).normalized * 50.0f;

                                            lDestPoint.y = transform.position.y;

                                            myAgent.SetDestination(lDestPoint);
                                        }
                                        else
                                        {
                                            // Setting the destination to its own position halts
                                            // the agent in place.
                                            myAgent.SetDestination(transform.position);
                                        }
                                    }
                                }

                                if (meGunner.myGunAH)
                                {
                                    meGunner.myGunAH.gameObject.SetActive(true);
                                }

                                if (forgetFollowedObjectWhenConflict == true)
                                {
                                    if (followedObject)
                                    {
                                        followedObject = null;
                                    }
                                }

                                if ((willActivateAnObjectOnConflict == true) && (objectToActivateOnConflict))
                                {
                                    objectToActivateOnConflict.SetActive(true);
                                }

                                if(isOnWalkMode)
                                {
                                    GetToRunMode();
                                }
                            }
                        }
                        else
                        {
                            // Seen but out of gun range: an active agent that is not fleeing heads
                            // for the last seen position. An enemy without an active agent takes
                            // the player as target anyway.
                            if (myAgent && myAgent.isActiveAndEnabled)
                            {
                                if (willRunAwayFromPlayer)
                                {

                                }
                                else
                                {
                                    myAgent.SetDestination(playersLastSeenPosition);
                                }
                            }
                            else
                            {
                                if (meGunner.targetHittable == false)
                                {
                                    meGunner.targetHittable = playerHtbl;

                                    if (meGunner.myGunAH)
                                    {
                                        meGunner.myGunAH.gameObject.SetActive(true);
                                    }

                                    if (forgetFollowedObjectWhenConflict == true)
                                    {
                                        if (followedObject)
                                        {
                                            followedObject = null;
                                        }
                                    }

                                    if ((willActivateAnObjectOnConflict == true) && (objectToActivateOnConflict))
                                    {
                                        objectToActivateOnConflict.SetActive(true);
                                    }

                                    if (isOnWalkMode)
                                    {
                                        GetToRunMode();
                                    }
                                }
                            }
                        }
                    }
                }
                else // no visual anymore
                {
                    if (meGunner)
                    {
                        // Sight lost after a sighting while the Gunner has no target. The enemy
                        // chases or faces the last seen position once, then clears the sighting
                        // flag.
                        if ((meGunner.targetHittable == false) && (iHaveSeenThePlayerOnce))
                        {
                            if (myAgent && myAgent.isActiveAndEnabled)
                            {
                                iHaveSeenThePlayerOnce = false;

                                if (willRunAwayFromPlayer)
                                {
                                    // A fleeing enemy turns toward where the player was only once
                                    // it has nearly stopped, below 1 unit per second.
                                    if(myAgent.velocity.magnitude < 1.0f)
                                    {
                                        Vector3 lLookVector = playersLastSeenPosition - transform.position;
                                        lLookVector.y = 0.0f;

                                        transform.rotation = Quaternion.LookRotation(lLookVector);
                                    }
                                }
                                else
                                {
                                    myAgent.SetDestination(playersLastSeenPosition);
                                }
                            }
                            else
                            {
                                iHaveSeenThePlayerOnce = false;
                            }
                        }
                        else // benden aksiyon beklenen bir olay, gözden kaybolma olayı olmadığından alert move'a bakıyor olmak en mantıklısı sanki
                        {
                            // In every other case, such as the Gunner still holding a target or no
                            // sighting pending, an alert move is tried. That move does nothing
                            // unless the enemy is alerted and its timer allows.
                            PerformAlertMove();
                        }

                        // With no target and fewer than 3 rounds in the clip, the reload animation
                        // flag is set.
                        if ( (meGunner.targetHittable == false) && (meGunner.bulletsInClip < 3) && (anim))
                        {
                            anim.SetBool("isReloading", true);
                        }
                    }
                }
            }
        }
        else
        {
            // A dead targetInMind is dropped and a disabled one makes the agent halt. An enabled
            // one becomes the Gunner's target.
            if (targetInMind)
            {
                if(targetInMind.isDead)
                {
                    targetInMind = null;
                }
                else if(!targetInMind.enabled)
                {
                    if (myAgent)
                    {
                        if (myAgent.isActiveAndEnabled)
                        {
                            myAgent.SetDestination(transform.position);
                        }
                    }
                }
                else if (meGunner)
                {
                    if (targetInMind.enabled) // targetin drmedigi mode soktugu icin targetin begenebiliriz zaten deaktivate ediliyor
                    {
                        meGunner.targetHittable = targetInMind;

                        if (myAgent)
                        {
                            if (myAgent.isActiveAndEnabled)
                            {
                                Vector3 lToTargetVector = targetInMind.transform.position - transform.position;
                                float lToTargetDist = lToTargetVector.magnitude;

                                // Beyond gun range the agent moves to the target; inside it, the
                                // agent halts at its own position.
                                if (lToTargetDist > meGunner.gunRange)
                                {
                                    myAgent.SetDestination(targetInMind.transform.position);
                                }
                                else
                                {
                                    myAgent.SetDestination(transform.position);
                                }
                            }
                        }
                    }
                }
            }
        }

        // animations
        if (myAgent)
        {
            if (anim)
            {
                // Below 0.3 counts as standing, below 2.5 as walking and anything higher as
                // running. So walkSpeed 1.8 plays the walk and runSpeed 3.5 plays the run.
                float lCurVel = myAgent.velocity.magnitude;

                if (lCurVel < 0.3f) // duruyor
                {
                    anim.SetBool("isMoving", false);
                    anim.SetBool("isWalking", false);

                    // Alerted enemies crouch while standing still, and any movement clears the
                    // crouch.
                    if (isAlerted == true)
                    {
                        anim.SetBool("isOnCrouch", true);
                    }
                }
                else if (lCurVel < 2.5f) // walking
                {
                    anim.SetBool("isWalking", true);
                    anim.SetBool("isMoving", false);
                    anim.SetBool("isOnCrouch", false);
                }
                else // moving
                {
                    anim.SetBool("isWalking", false);
                    anim.SetBool("isMoving", true);
                    anim.SetBool("isOnCrouch", false);
                }
            }
        }
        else
        {
            // Enemies without an agent can only enter the crouch here, since this branch never
            // clears it.
            if( (anim) && (isAlerted == true) )
            {
                anim.SetBool("isOnCrouch", true);
            }
        }
    }


    public bool DoIHaveAVisualOnThisHittable( Hittable h)
    {
        return false;
    }

    /// <summary>
    /// Returns true when the player is alive, within visualRange and inside the view angle, and the
    /// first layer a ray from the eye hits is PlayerLayer. On success it records the position,
    /// marks the sighting and alerts the enemy. Every other case returns false, including a missing
    /// player or Hittable.
    /// </summary>
    public bool DoIHaveAVisualOnPlayer()
    {
        if (TPSGameController.thePlayer)
        {
            // Without an eyeCenter the ray starts at the enemy's root position.
            Vector3 lMyEyeVector = transform.position;

            if (eyeCenter)
            {
                lMyEyeVector = eyeCenter.transform.position;
            }
            else
            {
                Debug.Log("Enemy has no eye center");
            }

            // Re-read on each call, so playerHtbl follows the current player.
            playerHtbl = TPSGameController.thePlayer.GetComponent<Hittable>();

            if (playerHtbl)
            {
                if (playerHtbl.isDead)
                {
                    return false;
                }

                Vector3 lToPlayerVector = new Vector3();

                bool lISeeOnlyTheTop = false;

                // A crouching player who is not in eye mode is aimed at through his upper visible
                // point. Otherwise the aim point is hitCenter, or else the player's root.
                if( (TPSGameController.thePlayer.isOnCrouchMode) && (TPSGameController.thePlayer.isOnEyeMode == false) && playerHtbl.upperVisiblePoint)
                {
                    lToPlayerVector = playerHtbl.upperVisiblePoint.transform.position - lMyEyeVector; // player crouchtaysa ve aşağıda visual önündeyse
                    lISeeOnlyTheTop = true;
                }
                else if ( playerHtbl.hitCenter)
                {
                    lToPlayerVector = playerHtbl.hitCenter.transform.position - lMyEyeVector;
                }
                else // player prefabının hitcenteri yok found
                {
                    lToPlayerVector = playerHtbl.transform.position - lMyEyeVector;
                }

                // The distance is stored before the range test, so it feeds the next wait even
                // when the player is out of range.
                lastCheckedDistanceFromPlayer = lToPlayerVector.magnitude;

                if (lastCheckedDistanceFromPlayer <= visualRange)
                {
                    // Quaternion.Angle also counts vertical difference, so a player far above or
                    // below can fall outside the view angle.
                    float lRotDist = Quaternion.Angle(transform.rotation, Quaternion.LookRotation(lToPlayerVector));

                    if (lRotDist <= fieldOfViewAngle)
                    {
                        float lRayingDistance = 1.0f;

                        // A crouching player whom his own Gunner is not fighting is seen only at
                        // half range. A 40 m visualRange becomes a 20 m ray, though the range test
                        // above used the full value.
                        if( (TPSGameController.thePlayer.isOnCrouchMode == true) && TPSGameController.thePlayer.meGunner && (TPSGameController.thePlayer.meGunner.targetHittable == false) )
                        {
                            lRayingDistance = 0.5f; // crouchta iken ve onunle savasmiyorken nufuzu daha az azlatiyoruz
                        }
                        
                        // The ray stops at the first hit among PlayerLayer, WallsLayer,
                        // SamanLayer, FloorLayer and BulletTargetLayer, so any of these in front
                        // of the player blocks sight.
                        if (Physics.Raycast( lMyEyeVector, lToPlayerVector, out RaycastHit lRayCastHit, visualRange*lRayingDistance,
                            LayerMask.GetMask("PlayerLayer") |
                            LayerMask.GetMask("WallsLayer") |
                            LayerMask.GetMask("SamanLayer")
                            | LayerMask.GetMask("FloorLayer")
                            | LayerMask.GetMask("BulletTargetLayer")))
                        {
                            int lLayer = lRayCastHit.collider.gameObject.layer;

                            if (lLayer == LayerMask.NameToLayer("PlayerLayer")) // no bushes
                            {
                                playersLastSeenPosition = TPSGameController.thePlayer.transform.position;

                                everSeenThePlayer = true;

                                GetToAlertMode();

                                if (willRunAwayFromPlayer == false)
                                {
                                    // Pushing lastAlertMoveTime 10 s ahead means, with
                                    // PerformAlertMove's 3 s gap, that no alert move follows for
                                    // 13 s. Fleeing enemies skip this.
                                    lastAlertMoveTime = Time.time + 10.0f; // ilk super alert modunda kalsın 10 sn
                                }

                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else // fov ang
                    {
                        return false;
                    }
                }
                else // visualRange condition
                {
                    return false;
                }
            }
            else // playerHtbl
            {
                return false;
            }
        }
        else // thePlayer
        {
            return false;
        }
    }

    /// <summary>
    /// Plays the footstep clip at full volume at the enemy's position. WalkingFootHit plays the
    /// same clip at half volume.
    /// </summary>
    public void RunningFootHit()
    {
        if (footStepClip)
        {
            AudioSource.PlayClipAtPoint(footStepClip, transform.position);
        }
    }

    public void WalkingFootHit()
    {
        if(footStepClip)
        {
            AudioSource.PlayClipAtPoint(footStepClip, transform.position, 0.5f);
        }
    }

    /// <summary>
    /// Reports the body's position to the controller, preferring the hitCenter position over the
    /// root.
    /// </summary>
    public void SeeMyDeadBody() // death raising alert
    {
        if(TPSGameController.instance)
        {
            Vector3 lMyPosition = transform.position;

            if( meHittable && meHittable.hitCenter)
            {
                lMyPosition = meHittable.hitCenter.transform.position;
            }

            TPSGameController.instance.EnemyBodyDroppedHere(lMyPosition);
        }
    }

    /// <summary>
    /// On destruction, every collider in the hierarchy, inactive ones included, is removed. Every
    /// rigidbody is made kinematic without gravity.
    /// </summary>
    private void OnDestroy()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>(true);

        foreach(Collider lColl in colliders)
        {
            Destroy(lColl);
        }

        Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>(true);

        foreach(Rigidbody lRb in rigidbodies)
        {
            lRb.isKinematic = true;
            lRb.useGravity = false; // once carpip yere yapisiyor ragdollar, sonra y yukari dogru burasi atiyor
        }
    }

    public void StartTurningToTargetHittable()
    {
        if (meGunner)
        {
            if (meGunner.targetHittable)
            {
                Vector3 lTurnToThisPosition = meGunner.targetHittable.transform.position - transform.position;
                // Height is dropped, so the enemy turns only around the vertical axis.
                lTurnToThisPosition.y = 0;

                transform.forward = lTurnToThisPosition;
            }
        }

        if (myAgent)
        {
            // Turning off agent rotation keeps the agent from overriding the facing set above.
            // Nothing in this class turns it back on.
            myAgent.updateRotation = false;
        }
    }


    public void GetToWalkMode()
    {
        isOnWalkMode = true;

        if (myAgent)
        {
            myAgent.speed = walkSpeed;
            myAgent.acceleration = walkSpeed * 1.5f;
        }
    }

    public void GetToRunMode()
    {
        isOnWalkMode = false;

        if (myAgent)
        {
            myAgent.speed = runSpeed;
            myAgent.acceleration = runSpeed * 1.5f;
        }
    }

    public void ClearEnemyLeftRight()
    {
        
    }

    /// <summary>
    /// Resets the movement, reload and shooting flags now. After secc seconds, Invoke switches off
    /// the animator and armature, finding DeactivateAnimator by its name string.
    /// </summary>
    public void DeactivateAnimatorInSeconds(float secc)
    {
        if (anim)
        {
            anim.SetBool("isMoving", false);
            anim.SetBool("isWalking", false);
            anim.SetBool("isReloading", false);
            anim.SetBool("isShooting", false);
            Invoke("DeactivateAnimator", secc);
        }
    }

    private void DeactivateAnimator()
    {
        if (anim)
        {
            anim.enabled = false;
        }

        if (armature)
        {
            armature.SetActive(false);
        }
    }

    /// <summary>
    /// Marks the enemy surrendered, which makes SecondlyUpdate return early. It also plays the
    /// surrender animation and postpones auto fire.
    /// </summary>
    public void Surrender()
    {
        isSurrendered = true;

        if (anim)
        {
            anim.SetBool("isSurrendered", true);
        }

        willPostponeAutoFire = true; // ilk player ile karsilastiklarinda surpassList'e girecekler

        if (myAgent)
        {
            // The agent component is destroyed, not disabled, so afterwards myAgent tests as null
            // and every agent branch is skipped.
            Destroy(myAgent);
        }
    }

    public void GetToAlertMode()
    {
        isAlerted = true;

        if (myAgent)
        {
            // Raises the agent's turn rate to 2500 degrees per second.
            myAgent.angularSpeed = 2500;
        }
    }

    /// <summary>
    /// Does nothing unless the enemy is alerted and the last move is at least 3 s old. With an
    /// active agent that has nearly stopped, it either faces the last seen player position or steps
    /// to a random nearby point. Without an active agent, it turns partly toward a random heading.
    /// </summary>
    public void PerformAlertMove()
    {
        if (isAlerted == false)
        {
            return;
        }

        if (lastAlertMoveTime > Time.time - 3.0f)
        {
            return;
        }



        if (anim)
        {
            if (anim.isActiveAndEnabled)
            {
                anim.SetBool("isOnCrouch", false);
            }
        }

        if (myAgent && myAgent.isActiveAndEnabled)
        {
            // Only an agent moving slower than 0.5 takes a new move, and only then is the timer
            // reset.
            if (myAgent.velocity.magnitude < 0.5f)
            {
                Vector3 lRandomMoveVector = new Vector3(Random.Range(-1.00f, 1.00f), 0.0f, Random.Range(-1.00f, 1.00f));

                if (everSeenThePlayer == true)
                {
                    everSeenThePlayer = false;

                    // The first alert move after a sighting consumes everSeenThePlayer and only
                    // turns the enemy toward the last seen position, without moving it.
                    lRandomMoveVector = (playersLastSeenPosition - transform.position).normalized * 1.5f;

                    lRandomMoveVector.y = 0.0f;

                    transform.rotation = Quaternion.LookRotation(lRandomMoveVector);
                }
                else
                {
                    // The random step is at most 1 unit along x and along z from the current
                    // position.
                    myAgent.SetDestination(transform.position + lRandomMoveVector);
                }

                lastAlertMoveTime = Time.time;
            }
        }
        else
        {
            Vector3 lRandomMoveVector = new Vector3(Random.Range(-1.00f, 1.00f), 0.0f, Random.Range(-1.00f, 1.00f));

            Quaternion lRandomQuaternion = Quaternion.LookRotation(lRandomMoveVector);

            // Without an agent, the enemy rotates 30 % of the way toward a random heading each
            // time, and the timer is reset regardless.
            transform.rotation = Quaternion.Slerp(transform.rotation, lRandomQuaternion, 0.3f);

            lastAlertMoveTime = Time.time;
        }
    }
}
