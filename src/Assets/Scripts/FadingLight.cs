/*
 * Fades a Light linearly from its starting intensity to zero over fadeTime seconds, then removes
 * the light and this component.
 */
using UnityEngine;

public class FadingLight : MonoBehaviour
{


    private Light myLight;

    public float fadeTime = 0.25f;

    private float creationTime;

    private float startingIntensity = 1.0f;
    // Start is called before the first frame update
    void Start()
    {
        myLight = GetComponent<Light>();

        if (myLight)
        {
            startingIntensity = myLight.intensity;
        }

        creationTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (myLight)
        {
            float lCurrentLifeTime = Time.time - creationTime;

            float lLifeScale = 0;

            // With fadeTime zero or less, the scale stays 0 and the light keeps its starting
            // intensity.
            if (fadeTime > 0)
            {
                lLifeScale = lCurrentLifeTime / fadeTime;
            }

            if (lLifeScale > 1.0f)
            {
                lLifeScale = 1.0f;

                Destroy(myLight);

                Destroy(this);
            }
            else
            {
                // Example: fadeTime 0.25 and 0.1 s elapsed give a scale of 0.4, leaving 60 % of
                // the starting intensity.
                float lCurrentIntensity = startingIntensity * (1 - lLifeScale);

                myLight.intensity = lCurrentIntensity;
            }
        }
    }
}
