/*
 * Drives a Rigidbody through a loop of waypoints. Every frame it turns toward the current target
 * and steps forward along its own facing, while a roughly once-per-second check decides whether
 * the target is reached and picks the next one. The two paths share currentVisitPoint and
 * currentVisitPointIndex, and a null target stops all movement. The Animator flag isMovingNormal
 * is set true whenever a next target is chosen and false when the route ends.
 */
using UnityEngine;

public class RingHorse : MonoBehaviour
{
    public Rigidbody myBody;

    public GameObject[] visitPoints;
    public int currentVisitPointIndex;
    public GameObject currentVisitPoint;
    public float nextSecondlyUpdateTime;
    /// <summary>
    /// Compared against a squared distance, so 100 means "within 10 units" and no square root is
    /// needed.
    /// </summary>
    private float closeEnoughSqDistToVP = 100;
    private float normalMoveSpeed = 6f;
    public Animator anim;
    void Start()
    {
        nextSecondlyUpdateTime = Time.time + 1;
        myBody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        // SecondlyUpdate pushes nextSecondlyUpdateTime forward by one second itself, so the
        // arrival check runs about once a second whatever the frame rate.
        if (Time.time > nextSecondlyUpdateTime)
        {
            SecondlyUpdate();
    
        }
        if (currentVisitPoint)
        {
            Vector3 dirToCurrentVP = currentVisitPoint.transform.position - myBody.transform.position;
            // A Slerp factor of deltaTime*4 is about 0.067 at 60 fps, so each frame covers roughly
            // 7% of the remaining angle and the heading eases toward the target instead of
            // snapping.
            myBody.MoveRotation(Quaternion.Slerp(myBody.rotation, Quaternion.LookRotation(dirToCurrentVP), Time.deltaTime * 4));
            // Movement follows transform.forward, not the direction to the target, so the horse
            // arcs in while it turns; speed is normalMoveSpeed, 6 units per second.
            myBody.MovePosition(myBody.position + transform.forward.normalized * normalMoveSpeed * Time.deltaTime);
        }
    }

    void SecondlyUpdate()
    {
        Debug.Log("RingHorse su");
        nextSecondlyUpdateTime = Time.time + 1;
        if (currentVisitPoint)
        {
            if ((currentVisitPoint.transform.position - myBody.transform.position).sqrMagnitude < closeEnoughSqDistToVP)
            {
                if (visitPoints.Length > 1)
                {
                    // Wraps around: with 3 points, index 2 becomes 0, so the route loops forever.
                    currentVisitPointIndex = (currentVisitPointIndex + 1) % visitPoints.Length;
                    currentVisitPoint = visitPoints[currentVisitPointIndex];
                    if (anim)
                    {
                        anim.SetBool("isMovingNormal", true);
                    }
                }
                else
                {
                    // With a single point, reaching it clears the target and stops the horse; the
                    // next SecondlyUpdate then takes the branch below and selects point 0 again.
                    currentVisitPoint = null;
                    if (anim)
                    {
                        anim.SetBool("isMovingNormal", false);
                    }
                }
            }
        }
        else if (visitPoints.Length > 0)
        {
            // With no target yet, the route starts at the first point. The arrival check is
            // applied at once, so a horse already standing at point 0 moves on without waiting
            // another second.
            currentVisitPoint = visitPoints[0];
            currentVisitPointIndex = 0;
            if (anim)
            {
                anim.SetBool("isMovingNormal", true);
            }
            if ((currentVisitPoint.transform.position - myBody.transform.position).sqrMagnitude < closeEnoughSqDistToVP)
            {
                if (visitPoints.Length > 1)
                {
                    currentVisitPointIndex = (currentVisitPointIndex + 1) % visitPoints.Length;
                    currentVisitPoint = visitPoints[currentVisitPointIndex];
                    if (anim)
                    {
                        anim.SetBool("isMovingNormal", true);
                    }
                }
                else
                {
                    currentVisitPoint = null;
                    if (anim)
                    {
                        anim.SetBool("isMovingNormal", false);
                    }
                }
            }
        }
    }
}
