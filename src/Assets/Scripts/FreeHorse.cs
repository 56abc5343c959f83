/*
 * Represents a riderless horse moved by a NavMeshAgent. It adds itself to the controller's
 * freeHorses list on Start and removes itself on destroy. When ZUpdate is called, it feeds agent
 * speed to the animator, and it plays a random running footstep clip on each foot hit.
 * lastDestPoint starts at the spawn position and is overwritten by FreeHorseRouter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class FreeHorse : MonoBehaviour
{
    public GameObject followedObject;

    public float followCloseEnoughDistance;

    public bool neverDeactivate = false;

    public HorseFollowingCart followingCart;

    public Vector3 lastDestPoint;

    public NavMeshAgent myAgent;
    public Animator anim;

    public AudioClip[] runFootStepClips;

    // Start is called before the first frame update
    void Start()
    {
        myAgent = GetComponent<NavMeshAgent>();

        anim = GetComponent<Animator>();

        if (TPSGameController.instance)
        {
            TPSGameController.instance.freeHorses.Add(this);
        }

        lastDestPoint = transform.position;
    }

    private void OnDestroy()
    {
        if (TPSGameController.instance)
        {
            TPSGameController.instance.freeHorses.Remove(this);
        }
    }

    public void ZUpdate()
    {
        if(anim == false)
        {
            return;
        }

        if(myAgent == false)
        {
            return;
        }

        // The animator's currentSpeed float receives the agent's speed in units per second.
        anim.SetFloat("currentSpeed", myAgent.velocity.magnitude);
    }

    public void RunningFootHit()
    {
        // An empty clip array plays nothing, and a null entry drawn at random is skipped.
        if(runFootStepClips.Length > 0)
        {
            int lRandIndex = Random.Range(0, runFootStepClips.Length);

            AudioClip lFSClip = runFootStepClips[lRandIndex];

            if (lFSClip)
            {
                AudioSource.PlayClipAtPoint(lFSClip, transform.position);
            }
        }
    }

    public void RaiseAlarm()
    {

    }
}
