/*
 * Rotates its object to match the camera's rotation each frame, using Camera.main or the player's
 * camera, and destroys itself if neither exists.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
        if (!mainCamera && TPSGameController.thePlayer)
        {
            mainCamera = TPSGameController.thePlayer.mainCamera;
        }

        if (!mainCamera)
        {
            Debug.Log("MainCamera not found");
            Destroy(gameObject);
        }
    }

    void Update()
    {
        transform.rotation = mainCamera.transform.rotation;
    }
}
