/*
 * Drives a non-player character on a NavMesh. Start registers the character in the single-player
 * controller's civilian list, or the multiplayer character's list if there is no single player,
 * and OnDestroy removes it the same way. Random walks pick destinations around the recorded
 * starting position, running under civilian chaos. RunAwayFromPoint sends the character away from
 * a source until it is 50 units from it. willTakeAnotherWalkIn is reset by each walk, and the code
 * that counts it down is not in this class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Civilian : MonoBehaviour
{
    public bool canHaveRandomMissions = true;
    public bool neverFear;
    public bool canHaveHaracMission;
    public bool isRandomWalker = true;
    public bool turnsToPlayer = false;
    public int randomWalkTimePeriod = 30;
    public float randomWalkDistanceOneD = 50;
    public int willTakeAnotherWalkIn = 1;
    public float walkSpeed = 1.3f;
    public float runSpeed = 3.5f;

    public bool neverDeactivate = false;
    public NavMeshAgent myAgent;
    public Animator anim;
    public bool isNeverDisabled;
    public float deactivationDistanceMultiplier = 1;

    public bool isSitter = false;
    public Vector3 startingPosition;
    public int hasFearFor;
    public Quaternion startingRotation;

    void Start()
    {
        // The start position is the centre of every later random walk, so it is taken before
        // anything moves the character.
        startingPosition = transform.position;
        if (TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.civilians.Add(this);
        }
        else if (MultiplayerCharacter.instance)
        {
            MultiplayerCharacter.instance.civilians.Add(this);
        }

        myAgent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();

        if (myAgent)
        {
            // Warp snaps the agent onto the current transform position before any path is
            // requested.
            myAgent.Warp(transform.position);
        }

        if (isRandomWalker)
        {
            // Faces a random horizontal direction. The zero y component keeps the character
            // upright. startingRotation is recorded after this, so it holds the randomized facing.
            transform.rotation = Quaternion.LookRotation(new Vector3(Random.Range(-100f, 100f), 0, Random.Range(-100f, 100f)));
        }

        startingRotation = transform.rotation;

        if (isSitter && anim)
        {
            anim.SetBool("isSitting", true);
        }
    }

    public void TurnToPlayer()
    {
        if (TPSGameController.thePlayer)
        {
            // Turns only when the character has no agent or is standing still (speed under 0.01),
            // so a walking character is not twisted off its path.
            if (!myAgent || myAgent.velocity.magnitude < 0.01f)
            {
                Vector3 directionToPlayer = TPSGameController.thePlayer.transform.position - transform.position;
                directionToPlayer.y = 0;
                transform.rotation = Quaternion.LookRotation(directionToPlayer);
            }
        }
    }

    void OnDestroy()
    {
        if (TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.civilians.Remove(this);
        }
        else if (MultiplayerCharacter.instance)
        {
            MultiplayerCharacter.instance.civilians.Remove(this);
        }
    }

    public void WalkToARandomPosition()
    {
        if (myAgent)
        {
            if (TPSGameController.instance && TPSGameController.instance.isChaosForCivilians)
            {
                myAgent.speed = runSpeed;
                myAgent.acceleration = runSpeed * 1.3f;
            }
            else
            {
                myAgent.speed = walkSpeed;
                myAgent.acceleration = walkSpeed * 1.3f;
            }

            // The destination lies in a square of half-width randomWalkDistanceOneD around the
            // start position, at the start height. For example, with 50 the x and z offsets each
            // fall in -50..50.
            myAgent.SetDestination(new Vector3(startingPosition.x + Random.Range(-randomWalkDistanceOneD, randomWalkDistanceOneD), startingPosition.y, startingPosition.z + Random.Range(-randomWalkDistanceOneD, randomWalkDistanceOneD)));
        }

        // Under chaos the wait before the next walk is 5. Otherwise it is randomWalkTimePeriod.
        if (TPSGameController.instance && TPSGameController.instance.isChaosForCivilians)
        {
            willTakeAnotherWalkIn = 5;
        }
        else
        {
            willTakeAnotherWalkIn = randomWalkTimePeriod;
        }
    }

    public void RunAwayFromPoint(Vector3 fearSource)
    {
        if (neverFear)
        {
            return;
        }

        Vector3 runAwayVector = transform.position - fearSource;
        float distance = runAwayVector.magnitude;
        float fearDistance = 50;
        // Example: a civilian 20 units from the source gets escapeDistance 30 along the same
        // direction and ends 50 units away. At 50 or more units nothing happens. The y coordinate
        // is kept at the current height.
        float escapeDistance = fearDistance - distance;
        if (escapeDistance > 0)
        {
            Vector3 escapePoint = transform.position + runAwayVector.normalized * escapeDistance;
            escapePoint.y = transform.position.y;
            if (myAgent)
            {
                myAgent.speed = runSpeed;
                myAgent.acceleration = runSpeed * 1.4f;
                myAgent.SetDestination(escapePoint);
            }
        }
    }

    /// <summary>
    /// Has an empty body, so calling it does nothing.
    /// </summary>
    public void WalkingFootHit()
    {

    }

    public void RunningFootHit()
    {

    }

    public void RaiseAlarm()
    {

    }
}
