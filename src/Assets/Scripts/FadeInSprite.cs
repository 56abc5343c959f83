/*
 * Fades a sprite in from fully transparent after a delay, then removes this component once the
 * sprite is opaque.
 */
using UnityEngine;

public class FadeInSprite : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    public float fadeInStartTime = 1.0f;

    public float fadeSpeed = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        if (spriteRenderer)
        {
            Color lColor = spriteRenderer.color;
            lColor.a = 0.0f;
            spriteRenderer.color = lColor;
        }

        // The delay field is turned into an absolute start time here.
        fadeInStartTime = Time.time + fadeInStartTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (fadeInStartTime < Time.time)
        {
            if (spriteRenderer)
            {
                Color lColor = spriteRenderer.color;
                // Alpha rises by fadeSpeed per second, so fadeSpeed 1 takes one second from 0 to
                // 1. Overshoot is clamped to 1 before the component removes itself.
                lColor.a += Time.deltaTime * fadeSpeed;
                spriteRenderer.color = lColor;

                if (lColor.a > 1.0f)
                {
                    lColor.a = 1.0f;
                    spriteRenderer.color = lColor;

                    Destroy(this);
                }
            }
        }
    }
}
