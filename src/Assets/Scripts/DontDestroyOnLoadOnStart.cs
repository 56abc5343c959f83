/*
 * Unparents the object at Start, since DontDestroyOnLoad works on root objects, so that it
 * survives scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoadOnStart : MonoBehaviour
{
    private void Start()
    {
        transform.parent = null;

        DontDestroyOnLoad(gameObject);
    }
}
