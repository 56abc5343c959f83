using UnityEngine;

public class RandomScaleAtStart : MonoBehaviour
{
    public float maxScaleY = 1.5f;
    public float minScaleY = 0.66f;
    public float maxScaleXZ = 1.5f;
    public float minScaleXZ = 0.66f;

    // Start is called before the first frame update
    void Start()
    {
        Vector3 ls = transform.localScale;
        // The authored scale is multiplied once, with each axis drawn separately. This changes
        // proportions as well as size, e.g. 1.5 tall and 0.66 wide.
        ls.y *= Random.Range(minScaleY, maxScaleY);
        ls.x *= Random.Range(minScaleXZ, maxScaleXZ);
        ls.z *= Random.Range(minScaleXZ, maxScaleXZ);
        transform.localScale = ls;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
