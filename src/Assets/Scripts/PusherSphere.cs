/*
 * Grows its object linearly from startingScale to targetScale over lifeTime seconds, then destroys
 * it.
 */
using UnityEngine;

public class PusherSphere : MonoBehaviour
{
    public float destroyTime;
    public float lifeTime = 0.1f;

    public float targetScale = 1f;
    public float startingScale = 0.1f;

    // Start is called before the first frame update
    void Start()
    {
        destroyTime = Time.time + lifeTime;
        transform.localScale = new Vector3(startingScale, startingScale, startingScale);
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time > destroyTime)
        {
            Destroy(this.gameObject);
        }
        else
        {
            // deltaT is the time since Start. For example, with lifeTime 0.1 and 0.05 seconds
            // gone, the scale is 0.1 + 0.9 × 0.5 = 0.55.
            float deltaT = lifeTime - (destroyTime - Time.time);
            float scale = startingScale + (targetScale - startingScale) * (deltaT / lifeTime);
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
