/*
 * Stores a per-object damage multiplier on a component, defaulting to 1.
 */
using UnityEngine;

public class AvatarHittablePart : MonoBehaviour
{
    public float damageMultiplier = 1;
}
