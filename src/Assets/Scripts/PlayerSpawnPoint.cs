using UnityEngine;

/// <summary>
/// Carries no logic. Other code can only use its presence and its transform.
/// </summary>
public class PlayerSpawnPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
