/*
 * A trigger zone that routes free horses. A horse entering it with no followed object gets
 * routingPoint as its agent destination, which is also stored as its lastDestPoint.
 */
using UnityEngine;

public class FreeHorseRouter : MonoBehaviour
{
    public GameObject routingPoint; // type horse router

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (routingPoint)
        {
            // The FreeHorse must sit on the same object as the entering collider, since only that
            // object is searched.
            FreeHorse lFH = other.GetComponent<FreeHorse>();

            if (lFH)
            {
                if(lFH.followedObject == false)
                {
                    if (lFH.myAgent)
                    {
                        lFH.myAgent.SetDestination(routingPoint.transform.position);

                        lFH.lastDestPoint = routingPoint.transform.position;
                    }
                }
            }
        }
    }
}
