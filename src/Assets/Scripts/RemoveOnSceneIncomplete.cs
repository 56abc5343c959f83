using UnityEngine;
using UnityEngine.SceneManagement;

public class RemoveOnSceneIncomplete : MonoBehaviour
{
    public string requiredScene = "someScene";
    
    // Start is called before the first frame update
    void Start()
    {
        // The object is removed unless requiredScene is completed. It is also removed when TheGame
        // is missing.
        if (TheGame.instance == null || !TheGame.instance.IsSceneCompleted(requiredScene))
        {
            Destroy(this.gameObject);
        }       
    }
}
