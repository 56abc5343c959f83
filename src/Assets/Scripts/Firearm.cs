/*
 * Holds a reference to the gun's barrel tip object and nothing else.
 */
using UnityEngine;

public class Firearm : MonoBehaviour
{
    public GameObject barrelTip;
}
