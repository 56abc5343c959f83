/*
 * Ties the player to this trigger's object while the player is inside it: entering sets the
 * player's Mover.platformedObject and flags a velocity reset, and leaving hands velocity back and
 * clears the link.
 */
using UnityEngine;

public class TouchPlatform : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (TPSGameController.thePlayer
            && other.gameObject == TPSGameController.thePlayer.gameObject)
        {
            Mover playerMover = TPSGameController.thePlayer.GetComponent<Mover>();
            if (playerMover)
            {
                // Claims the player only if no other platform holds it, so overlapping triggers
                // keep the first one.
                if (!playerMover.platformedObject)
                {
                    playerMover.platformedObject = this.gameObject;
                    playerMover.willResetVelociy = true;
                }


            }
        }
    }



    void RefusePlayer()
    {
        if (TPSGameController.thePlayer)
        {
            Mover playerMover = TPSGameController.thePlayer.GetComponent<Mover>();
            if (playerMover)
            {
                // Releases only if this platform holds the player, leaving another platform's
                // claim intact.
                if (playerMover.platformedObject == this.gameObject)
                {
                    // Runs while platformedObject still refers to this object, before it is
                    // cleared.
                    playerMover.SetVelocityFromPlatformedObject();
                    playerMover.platformedObject = null;

                }

            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (TPSGameController.thePlayer
            && other.gameObject == TPSGameController.thePlayer.gameObject)
        {
            RefusePlayer();
        }
    }
}
