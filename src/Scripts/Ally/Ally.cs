using UnityEngine;
using UnityEngine.AI;

public class Ally : MonoBehaviour
{
    public float walkSpeed = 1.5f;
    public float runSpeed = 4.0f;
    public float healRatePerSecond = 0.0f;

    public GameObject rotationRestoreObject = null;

    public bool isOnWalkMode = false;
    public float followingCloseEnoughDistance = 5.0f;
    public float scanRange = 70f;
    public float wantedFireRange = 35f;
    
    public bool neverDeactivate = false;
    public bool navmeshAgentStaysActive = false;

    public GameObject followedObject = null;
    public bool crouchInConflict = false;
    public AudioClip footStepClip = null;


    public Enemy enemyToAttack = null;
    public GameObject eyeCenter = null;
    public NavMeshAgent myAgent = null;
    public Animator anim = null;
    public Hittable meHittable = null;
    public Gunner meGunner = null;
    public GameObject armature = null;

    float nextSecondlyUpdateTime = 0f;

    void Start()
    {
        myAgent = GetComponent<NavMeshAgent>();
        meGunner = GetComponent<Gunner>();
        anim = GetComponent<Animator>();
        meHittable = GetComponent<Hittable>();
        nextSecondlyUpdateTime = Time.time + 1.0f;

        if (neverDeactivate == false)
        {
            if (meGunner)
                meGunner.enabled = false;
            if (myAgent && navmeshAgentStaysActive == false)
                myAgent.enabled = false;
            if (StartupManager.willDeactivateAnimators && anim && navmeshAgentStaysActive == false)
            {
                anim.enabled = false;
                if (armature)
                    armature.SetActive(false);
            }
            if (meHittable)
                meHittable.enabled = false;
            this.enabled = false;
        }
        if (TPSGameController.instance)
            TPSGameController.instance.allies.Add(this);

        if (isOnWalkMode)
            GetToWalkMode();
        else
            GetToRunMode();

        if(meGunner)
            meGunner.fireRate *= Random.Range(0.9f, 1.1f);

        if (this.gameObject.transform.parent == null && TPSGameController.instance)
            gameObject.transform.parent = TPSGameController.instance.gameObject.transform;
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

    public void ZUpdate()
    {
        if (meGunner)
            meGunner.ZUpdate();

        if (Time.time > nextSecondlyUpdateTime)
        {
            SecondlyUpdate();
            nextSecondlyUpdateTime = Time.time + 1.0f;
        }

        if (myAgent && anim)
        {
            if (myAgent.velocity.magnitude < 0.2f)
            {
                anim.SetBool("isMoving", false);
                anim.SetBool("isWalking", false);
            }
            else
            {
                if (isOnWalkMode)
                    anim.SetBool("isWalking", true);
                else
                    anim.SetBool("isMoving", true);
            }
        }
    }

    void SecondlyUpdate()
    {
        if(!anim)
        {
            Debug.Log("Ally has no anim");
            return;
        }

        if (meHittable && meHittable.isDead == false && healRatePerSecond > 0.0001f && meHittable.hitPoints < meHittable.startingHitPoints * 0.9f)
        {
            meHittable.hitPoints += healRatePerSecond * meHittable.startingHitPoints;
            meHittable.HealthUpdated();
        }

        if (meGunner && enemyToAttack && enemyToAttack.isActiveAndEnabled)
        {
            Hittable enemyHittable = enemyToAttack.GetComponent<Hittable>();
            Vector3 diff = enemyToAttack.transform.position - this.transform.position;
            float dist = diff.magnitude;

            if(enemyHittable && enemyHittable.isDead == false && enemyHittable.isActiveAndEnabled)
            {
                if(myAgent)
                {
                    if (dist > wantedFireRange)
                    {
                        myAgent.SetDestination(enemyToAttack.transform.position);
                        if (crouchInConflict == true)
                            anim.SetBool("isOnCrouch", false);
                    }
                    else
                    {
                        myAgent.SetDestination(this.transform.position);

                        if (crouchInConflict == true && anim.GetBool("isMoving") == false)
                            anim.SetBool("isOnCrouch", true);

                    }
                }
                if(meGunner && meGunner.gunRange >= dist)
                {


                    meGunner.targetHittable = enemyHittable;

                    Gunner enemyGunner = enemyToAttack.GetComponent<Gunner>();
                    if( enemyGunner && enemyGunner.targetHittable == null && enemyToAttack.iHaveSeenThePlayerOnce == false)
                    {
                        enemyGunner.targetHittable = meHittable;
                    }
                }
                else
                {
                    if (meGunner)
                        meGunner.targetHittable = null;
                    if (myAgent == null)
                        enemyToAttack = null;
                }

            }
            else
            {
                enemyToAttack = null;
            }
        }
        else
        {
            enemyToAttack = null;
            

            if (anim)
            {
                if (followedObject)
                {
                    if (enemyToAttack == null || enemyToAttack.isActiveAndEnabled == false)
                    {
                        enemyToAttack = null;
                        
                        if (myAgent)
                        {
                            Vector3 diff = followedObject.transform.position - this.transform.position;
                            float dist = diff.magnitude;

                            if(dist > followingCloseEnoughDistance)
                            {
                                myAgent.SetDestination(followedObject.transform.position);
                                if (crouchInConflict == true)
                                    anim.SetBool("isOnCrouch", false);
                            }
                            else
                            {
                                myAgent.SetDestination(this.transform.position);
                                if (crouchInConflict == true)
                                    anim.SetBool("isOnCrouch", false);
                            }
                        }
                    }
                }

                if (meGunner && meGunner.bulletsInClip < 3)
                {
                    anim.SetBool("isReloading", true);

                    if (crouchInConflict == true && anim.GetBool("isMoving") == false)
                        anim.SetBool("isOnCrouch", true);

                }
            }
        }

        if (enemyToAttack == null)
            ScanForEnemyToAttack();

        if(rotationRestoreObject && enemyToAttack == null)
            transform.rotation = rotationRestoreObject.transform.rotation;

        if (crouchInConflict == true && enemyToAttack == null)
            anim.SetBool("isOnCrouch", false);

    }

    void RunningFootHit()
    {
        if (footStepClip)
            AudioSource.PlayClipAtPoint(footStepClip, transform.position);
    }

    void WalkingFootHit()
    {
        if (footStepClip)
            AudioSource.PlayClipAtPoint(footStepClip, transform.position, 0.5f);
    }

    public bool DoISeeThatHittable(Hittable htbl)
    {
        if (eyeCenter == null)
        {
            Debug.Log("I dont have EYES!");
            return false;
        }

        Vector3 targetPos = htbl.transform.position;
        if (htbl.hitCenter)
            targetPos = htbl.hitCenter.transform.position;

        RaycastHit hit;

        Vector3 dirVec = (targetPos - eyeCenter.transform.position);
        if (Physics.Raycast(eyeCenter.transform.position, dirVec, out hit, 500.0f, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer")))
        {
            Hittable hittedObjectHitabble = hit.collider.gameObject.GetComponent<Hittable>();
            if (hittedObjectHitabble == htbl)
            {
                return true;
            }
        }

        return false;
    }

    void ScanForEnemyToAttack()
    {
        //do nothing if i cant shoot
        if (meGunner == null)
            return;

        Collider[] x = Physics.OverlapSphere(this.transform.position, scanRange, LayerMask.GetMask("BulletTargetLayer"));



        Enemy closestEnemy = null;
        float closestEnemyDist = 100000f;

        foreach (Collider col in x)
        {
            Enemy enemy = col.GetComponent<Enemy>();
            if (enemy)
            {
                if(enemy.isActiveAndEnabled)
                {
                    Hittable enemyHittable = enemy.GetComponent<Hittable>();
                    if (enemyHittable && enemyHittable.isDead == false)
                    {
                        if (DoISeeThatHittable(enemyHittable))
                        {

                            Vector3 diff = enemy.transform.position - this.transform.position;
                            float dist = diff.magnitude;
                            if (dist < closestEnemyDist)
                            {
                                closestEnemyDist = dist;
                                closestEnemy = enemy;
                            }

                            if (enemy.neverAttackAllies == true)
                                continue; //lets not attack this man

                            Gunner enemyGunner = enemy.GetComponent<Gunner>();
                            if (enemyGunner && 
                                enemyGunner.targetHittable == null
                                && enemy.iHaveSeenThePlayerOnce == false
                                && enemy.targetInMind == null
                                && dist <= enemy.visualRange
                                )
                            {
                                enemy.targetInMind = meHittable;
                            }


                        }
                    }
                }
            }
        }

        if(closestEnemy)
        {
            enemyToAttack = closestEnemy;
            if (meGunner)
                meGunner.targetHittable = closestEnemy.meHittable;
        }
    }

    void OnDestroy()
    {
        Collider[] foundColliders = GetComponentsInChildren<Collider>(true);
        foreach (var col in foundColliders)
        {
            Destroy(col);
        }

        Rigidbody[] foundRBs = GetComponentsInChildren<Rigidbody>(true);
        foreach (var rb in foundRBs)
        {
            rb.isKinematic = true;
            rb.useGravity = false;
        }

    }

    public void StartTurningToTargetHittable()
    {
        if(meGunner && meGunner.targetHittable)
        {

            Vector3 diff = meGunner.targetHittable.transform.position - this.transform.position;
            diff.y = 0;
            transform.forward = diff;
        }
    }

    public void ClearEnemyLeftRight()
    {
    }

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

    void DeactivateAnimator()
    {
        if (anim)
            anim.enabled = false;

        if (armature)
            armature.SetActive(false);
    }
}
