/*
 * Fires once, appearTime seconds after Start. It shows a localized message (as a pausing message
 * or a notification), runs every Triggerer on this object, then deactivates or destroys itself.
 */
using UnityEngine;

public class TimedPauserMessage : MonoBehaviour
{
    public bool willShowAMessage = true;
    public string messageTextKey = "default_key";
    public string pcMessageTextKey = "def_pc_key";
    public bool isDifferentMsgOnPc;
    /// <summary>
    /// Delay in seconds measured from Start.
    /// </summary>
    public float appearTime;
    private float startTime;
    public bool willPauseTheScreen;
    public bool willDeactivateNotDestroy;
    public Sprite imageSprite;

    // Use this for initialization
    void Start()
    {
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Start runs only once per component, so a deactivated instance that is re-enabled fires
        // again on its first Update.
        if (Time.time > startTime + appearTime)
        {

            if (TPSGameController.thePlayer)
            {
                if (willShowAMessage)
                {
                    string messageKey = messageTextKey;
                    // On PC, the PC-specific key replaces the default key when isDifferentMsgOnPc
                    // is set.
                    if (isDifferentMsgOnPc && StartupManager.isPC)
                        messageKey = pcMessageTextKey;
                    if (willPauseTheScreen)
                    {
                        TPSGameController.thePlayer.ShowPauserMessage(imageSprite, messageKey);
                    }
                    else
                    {
                        TPSGameController.thePlayer.ShowNotification(imageSprite, messageKey);
                    }
                }

            } else {
                Debug.Log("The Player doesn't exist");
            }
            // Triggerers run even when no player exists and no message was shown.
            Triggerer[] targs = GetComponents<Triggerer>();
            foreach (Triggerer targ in targs)
            {
                targ.Perform();
            }
            if (willDeactivateNotDestroy)
                gameObject.SetActive(false);
            else
                Destroy(gameObject);
        }
    }
}
