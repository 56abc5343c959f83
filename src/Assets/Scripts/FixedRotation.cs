using UnityEngine;

public class FixedRotation : MonoBehaviour
{
    Quaternion startRotation;
    // Start is called before the first frame update
    void Start()
    {
        startRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // The starting world rotation is reapplied every frame, which cancels rotation inherited
        // from a parent.
        transform.rotation = startRotation;
    }
}
