/*
 * Handles a rideable horse: footstep sounds, a footstep alarm, trampling enemies at speed, and
 * rate-limited voice sounds played through one audio source on TPSGameController. Most effects
 * apply only while TPSGameController.thePlayer is riding this horse. The four Say methods share
 * one cooldown, so any voice sound blocks the next one for a time that depends on its type.
 */
using UnityEngine;

public class RideableHorse : MonoBehaviour
{
    /// <summary>
    /// Static, so every horse shares this one radius.
    /// </summary>
    public static float trampleRadius = 0.8f;
    /// <summary>
    /// Shared by all four Say methods. It uses unscaled time, so the gaps still hold when the time
    /// scale is slowed or paused.
    /// </summary>
    float nextSpeakTime;
    public float tiltDegree;

    public bool canBeRecorded = true;

    public GameObject manPoint;

    public float maxSpeed = 25f;
    public float rahvanSpeed = 5f;
    public float acceleration = 5f;
    public float deceleration = 25f;
    public float currentSpeed;
    public float targetedSpeed;

    public Rigidbody myBody;
    public Animator anim;

    public CapsuleCollider beltCollider;

    public GameObject objectToActivateOnRidden;

    public AudioClip[] runFootStepClips;

    public GameObject mapIcon;

    // Start is called before the first frame update
    void Start()
    {
        nextSpeakTime = Time.unscaledTime + 1f;
        beltCollider = GetComponent<CapsuleCollider>();
        myBody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();

        // Without a horse riding skill level of at least 1, the map icon is removed.
        if (mapIcon && TheGame.instance != null && TheGame.instance.horseRidingSkillLevel < 1)
        {
            Destroy(mapIcon);
        }
    }

    public void RunningFootHit()
    {
        // Each step picks a random clip and plays it at 0.7 volume. A step also ends the rider's
        // eye mode.
        if (runFootStepClips.Length > 0)
        {
            int footStepClipIndex = Random.Range(0, runFootStepClips.Length);
            AudioClip ac = runFootStepClips[footStepClipIndex];
            if (ac)
            {
                AudioSource.PlayClipAtPoint(ac, transform.position, 0.7f);
            }
        }

        if(TPSGameController.thePlayer && TPSGameController.thePlayer.isOnEyeMode && TPSGameController.thePlayer.ridingHorse == this)
        {
            TPSGameController.thePlayer.ExitEyeMode();
        }
    }

    public void RaiseAlarm()
    {
        // The alarm has a 35-unit radius and is raised only while the player rides this horse.
        if (TPSGameController.instance && TPSGameController.thePlayer && TPSGameController.thePlayer.ridingHorse
            && TPSGameController.thePlayer.ridingHorse.gameObject == this.gameObject)
        {
            TPSGameController.instance.RaiseSoundAlarm(transform.position, 35f, TPSGameController.SOUNDALARM_TYPE_FOOTSTEP);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Enemy enemy = other.GetComponentInParent<Enemy>();
        
        
        // Trampling needs a speed above 13, this horse carrying the player, and a living hittable
        // enemy.
        if (enemy && currentSpeed > 13f
            && TPSGameController.thePlayer && TPSGameController.thePlayer.ridingHorse == this
            && enemy.meHittable && !enemy.meHittable.isDead)
        {
            // Distance is measured on the horizontal plane from a point 1.5 units ahead of the
            // horse, and an enemy within 0.8 of it is hit. For example, an enemy 2 units straight
            // ahead is 0.5 from that point and is hit.
            Vector3 horseBeltCenter = transform.position + transform.forward.normalized * 1.5f;
            Vector3 distToEnemy = enemy.transform.position - horseBeltCenter;
            distToEnemy.y = 0f;
            float distF = distToEnemy.magnitude;
            if (distF < trampleRadius)
            {
                if (enemy.isTrampleAble)
                {
                    enemy.meHittable.Die();
                    if (TPSGameController.thePlayer.dipcikHitClip)
                    {
                        AudioSource.PlayClipAtPoint(TPSGameController.thePlayer.dipcikHitClip, enemy.transform.position);
                    }

                }
                else
                {
                    // Enemies that cannot be trampled are instead pushed exactly one unit
                    // horizontally away from that point.
                    enemy.transform.position = enemy.transform.position + distToEnemy.normalized;
                }
            }
        }
    }

    /// <summary>
    /// A brss sound blocks all horse voices for 1 second; hirr blocks for 1.5, puff for 0.9 and
    /// neigh for 3.2.
    /// </summary>
    public void SayBrss()
    {
        if (Time.unscaledTime > nextSpeakTime)
        {
            // The cooldown starts even when no source or clip is available, so the call still uses
            // up the gap.
            nextSpeakTime = Time.unscaledTime + 1f;
            if (TPSGameController.instance && TPSGameController.instance.horseSoundsSource)
            {
                int index = Random.Range(0, TPSGameController.instance.horseBrssSounds.Length);
                AudioClip clip = TPSGameController.instance.horseBrssSounds[index];
                if (clip)
                {
                    // Swapping the clip on the shared source cuts off any horse sound that is
                    // still playing.
                    TPSGameController.instance.horseSoundsSource.clip = clip;
                    TPSGameController.instance.horseSoundsSource.Play();
                }
            }
        }
    }

    public void SayHirr()
    {
        if (Time.unscaledTime > nextSpeakTime)
        {
            nextSpeakTime = Time.unscaledTime + 1.5f;
            if (TPSGameController.instance && TPSGameController.instance.horseSoundsSource)
            {
                int index = Random.Range(0, TPSGameController.instance.horseHirrSounds.Length);
                AudioClip clip = TPSGameController.instance.horseHirrSounds[index];
                if (clip)
                {
                    TPSGameController.instance.horseSoundsSource.clip = clip;
                    TPSGameController.instance.horseSoundsSource.Play();
                }
            }
        }
    }


    public void SayPuff()
    {
        if (Time.unscaledTime > nextSpeakTime)
        {
            nextSpeakTime = Time.unscaledTime + 0.9f;
            if (TPSGameController.instance && TPSGameController.instance.horseSoundsSource)
            {
                int index = Random.Range(0, TPSGameController.instance.horsePuffSounds.Length);
                AudioClip clip = TPSGameController.instance.horsePuffSounds[index];
                if (clip)
                {
                    TPSGameController.instance.horseSoundsSource.clip = clip;
                    TPSGameController.instance.horseSoundsSource.Play();
                }
            }
        }
    }

    public void SayNeigh()
    {
        if (Time.unscaledTime > nextSpeakTime)
        {
            nextSpeakTime = Time.unscaledTime + 3.2f;
            if (TPSGameController.instance && TPSGameController.instance.horseSoundsSource)
            {
                int index = Random.Range(0, TPSGameController.instance.horseNeighSounds.Length);
                AudioClip clip = TPSGameController.instance.horseNeighSounds[index];
                if (clip)
                {
                    TPSGameController.instance.horseSoundsSource.clip = clip;
                    TPSGameController.instance.horseSoundsSource.Play();
                }
            }
        }
    }

}
