/*
 * Hides the frame-rate text unless TheGame exists and has showFrameRate set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RemoveIfFPSNotDisplayed : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (TheGame.instance != null && TheGame.instance.showFrameRate)
        {

        }
        else
        {
            Text textC = GetComponentInChildren<Text>();
            if (textC)
            {
                // The text is made fully transparent instead of removed, so the object itself
                // stays.
                textC.color = new Color(0f, 0f, 0f, 0f);
            }
        }
    }
}
