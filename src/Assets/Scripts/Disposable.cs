/*
 * Plain data holder for disposal timing, readiness and minimum distance from the player.
 */
using UnityEngine;

public class Disposable : MonoBehaviour
{
    public float disposeAfterTimeSec;
    public bool isReadyToDispose = false;
    public float minDisposeDistanceFromPlayer = 40;
}
