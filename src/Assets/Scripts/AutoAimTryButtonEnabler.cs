/*
 * Starting one second after Start and repeating every ten seconds, re-enables and shows the
 * player's auto-fire button and its image whenever both exist.
 */
using UnityEngine;

public class AutoAimTryButtonEnabler : MonoBehaviour
{
    void Start()
    {
        InvokeRepeating("Do", 1, 10);
    }

    public void Do()
    {
        if (TPSGameController.thePlayer && TPSGameController.thePlayer.autoFireButton)
        {
            TPSGameController.thePlayer.autoFireButton.enabled = true;
            TPSGameController.thePlayer.autoFireButton.gameObject.SetActive(true);
            TPSGameController.thePlayer.autoFireButton.image.enabled = true;
        }
    }
}
