/*
 * Keeps one of the scene's parkour groups, chosen from how many parkours of the current chapter
 * are done, and destroys the rest. Each full cycle through all the groups cuts five from that
 * group's countdown period. For example, with 3 groups and 7 done, group 1 is kept and its period
 * drops by 10.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ParkourSceneController : MonoBehaviour
{
    public static ParkourSceneController instance;

    public GameObject[] parkourObjectGroups;
    public int currentParkourIndex;
    public int parkoursSize;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Start is called before the first frame update
    void Start()
    {
        // With no groups, or without TheGame or SceneLoader, every group stays as placed in the
        // scene.
        parkoursSize = parkourObjectGroups.Length;
        if (parkoursSize > 0 && TheGame.instance != null && SceneLoader.instance)
        {
            currentParkourIndex = TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] % parkoursSize;
            int tourCount = TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] / parkoursSize;

            for (int i = 0; i < parkoursSize; i++)
            {
                if (i == currentParkourIndex)
                {
                    parkourObjectGroups[i].SetActive(true);

                    CountDowner cDowner = parkourObjectGroups[i].GetComponentInChildren<CountDowner>();
                    if (cDowner)
                    {
                        cDowner.period -= tourCount * 5;
                        Debug.Log("Decreased time to: " + cDowner.period + " (-" + tourCount * 5 + ")");
                    }
                }
                else
                {
                    if (parkourObjectGroups[i])
                    {
                        Destroy(parkourObjectGroups[i]);
                    }
                }
            }
        }
    }
}
