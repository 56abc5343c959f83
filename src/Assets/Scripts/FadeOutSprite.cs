/*
 * Fades a sprite out after a delay and activates one object when the fade begins. At zero alpha
 * the game object is destroyed, which activates another object and asks the story controller to
 * load the next scene.
 */
using UnityEngine;

public class FadeOutSprite : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    public StorySceneController endingController;

    public GameObject objectToActivateOnDestroy;
    public GameObject objectToActivateOnFadeOutStart;

    /// <summary>
    /// Ensures the fade-start activation happens only on the first frame past the start time.
    /// </summary>
    public bool fadeOutStartHandled;

    public float fadeOutStartTime = 1.0f;

    public float fadeSpeed = 1.0f;
    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        // The delay field becomes an absolute start time.
        fadeOutStartTime = Time.time + fadeOutStartTime;
    }

    // Update is called once per frame
    void Update()
    {
        if(fadeOutStartTime < Time.time)
        {
            if (spriteRenderer)
            {
                Color lColor = spriteRenderer.color;
                // Alpha falls by fadeSpeed per second from its current value, so an opaque sprite
                // with fadeSpeed 1 is gone after one second.
                lColor.a -= Time.deltaTime * fadeSpeed;
                spriteRenderer.color = lColor;

                if (lColor.a < 0)
                {
                    lColor.a = 0;
                    spriteRenderer.color = lColor;

                    Destroy(gameObject);
                }
            }

            if (fadeOutStartHandled == false)
            {
                fadeOutStartHandled = true;

                if(objectToActivateOnFadeOutStart)
                {
                    objectToActivateOnFadeOutStart.SetActive(true);
                }
            }
        }


    }

    /// <summary>
    /// Runs whenever this object is destroyed, not only after the fade, so the activation and scene
    /// load follow any destruction.
    /// </summary>
    private void OnDestroy()
    {
        if(objectToActivateOnDestroy)
        {
            objectToActivateOnDestroy.SetActive(true);
        }

        if(endingController)
        {
            endingController.LoadTheNextScene();
        }
    }

}
