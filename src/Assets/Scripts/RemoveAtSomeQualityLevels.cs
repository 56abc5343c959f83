using UnityEngine;
using UnityEngine.SceneManagement;

public class RemoveAtSomeQualityLevels : MonoBehaviour
{
    public int minQuality;
    public int maxQuality = 2;

    // Start is called before the first frame update
    void Start()
    {
        int q = QualitySettings.GetQualityLevel();
        // The object is kept only for quality indices from minQuality to maxQuality inclusive.
        // This is checked once at Start.
        if(q < minQuality || q > maxQuality)
        {
            Destroy(this.gameObject);
        }
    }
}
