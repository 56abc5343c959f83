/*
 * At Start, records the radius of the first SphereCollider found on this object or its children,
 * and keeps the current value, 1 by default, if none exists.
 */
using UnityEngine;

public class DynamicFingerTarget : MonoBehaviour
{
    public float sphereColliderStartingRadius = 1;

    void Start()
    {
        SphereCollider sc = GetComponentInChildren<SphereCollider>();

        if (sc)
        {
            sphereColliderStartingRadius = sc.radius;
        }
    }
}
