/*
 * Shows a localized message and runs every Triggerer on this object when the player, or an object
 * with exactly expectedObjectName, enters the trigger.
 */
using UnityEngine;

public class TriggeredPauserMessage : MonoBehaviour
{
    public bool willShowAMessage = true;
    public string messageTextKey = "default_key";
    public string pcMessageTextKey = "def_pc_key";
    public bool isDifferentMsgOnPc;
    public bool willPauseTheScreen;
    public Sprite imageSprite;
    /// <summary>
    /// When false, the effect repeats on every qualifying entry.
    /// </summary>
    public bool willDestroyAfterTrigger = true;

    public bool isTriggeredByPlayer = true;
    public bool isTriggeredByOtherObjects;
    public string expectedObjectName = "xyzdf";
    public bool willDestroyTriggeringObjects;

    // Use this for initialization
    void Start()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // The player test comes first, so the player never counts as a named object.
        if (isTriggeredByPlayer && other.gameObject == TPSGameController.thePlayer.gameObject)
        {
            DoTrigger();
        } else if (isTriggeredByOtherObjects && other.gameObject.name.Equals(expectedObjectName))
        {
            if (willDestroyTriggeringObjects)
            {
                // The triggering object is destroyed before the message and Triggerers run.
                Destroy(other.gameObject);
            }
            DoTrigger();
        }
    }

    void DoTrigger()
    {
        if (willShowAMessage)
        {
            string messageKey = messageTextKey;
            // On PC, the PC-specific key replaces the default key when isDifferentMsgOnPc is set.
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
        Triggerer[] targs = GetComponents<Triggerer>();
        foreach (Triggerer targ in targs)
        {
            targ.Perform();
        }
        if (willDestroyAfterTrigger)
        {
            Destroy(gameObject);
        }
    }
}
