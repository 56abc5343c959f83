/*
 * Runs every Triggerer on this object when the player enters and reverses them when the player
 * leaves. On exit it can also show a notification and remove itself.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SymmetricTrigger : MonoBehaviour {

    /// <summary>
    /// A localization key passed to ShowNotification on exit.
    /// </summary>
    public string exitMessage = "xyz";
    public bool willDestroyOnExit;
    public bool willShowAMessageOnExit;

    void Start()
    {
		
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == TPSGameController.thePlayer.gameObject)
        {
            Triggerer[] targs = GetComponents<Triggerer>();
            foreach (Triggerer targ in targs)
            {
                targ.Perform();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Exit undoes the entry effects through ReversePerform before any message or removal.
        if (other.gameObject == TPSGameController.thePlayer.gameObject)
        {
            Triggerer[] targs = GetComponents<Triggerer>();
            foreach (Triggerer targ in targs)
            {
                targ.ReversePerform();
            }
            
            // The message is skipped until localization reports ready.
            if (willShowAMessageOnExit && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
            {
                TPSGameController.thePlayer.ShowNotification(null, exitMessage);
            }
            if (willDestroyOnExit)
            {
                Destroy(gameObject);
            }
        }
    }
}
