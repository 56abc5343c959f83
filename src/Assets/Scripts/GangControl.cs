/*
 * Keeps one gang object in the scene and destroys the others, or destroys itself when no scene
 * controller with gangs exists. The gang is chosen from the controller's running index. On later
 * tours the kept gang's gunners deal more damage and enemy health-box drops become more likely.
 */
using UnityEngine;

public class GangControl : MonoBehaviour
{
    public int gangIndex;


    // Start is called before the first frame update
    void Start()
    {
        if (GangSceneController.instance && GangSceneController.instance.totalGangs > 0 && GangSceneController.instance.currentGangIndex % GangSceneController.instance.totalGangs == gangIndex)
        {
            // With 3 gangs and index 7, gang 1 survives (7 % 3) on tour 2. An increase of 0.5 then
            // doubles damage (1 + 2 × 0.5), and the drop chance rises by 0.05, capped at 0.2.
            int tourOfThisGang = GangSceneController.instance.currentGangIndex / GangSceneController.instance.totalGangs;
            Debug.Log("Tour: "+tourOfThisGang);
            if (tourOfThisGang > 0)
            {
                Gunner[] gunners = GetComponentsInChildren<Gunner>();
                for (int i =0; i<gunners.Length; i++)
                {
                    Gunner aGnr = gunners[i];
                    aGnr.gunDamage *= (1 + tourOfThisGang * GangSceneController.instance.enemyDamageIncreaseForATour);
                }
                if (TPSGameController.instance)
                {
                    TPSGameController.instance.enemyHealthBoxDropProb += 0.025f * tourOfThisGang;
                    if (TPSGameController.instance.enemyHealthBoxDropProb > 0.2f)
                    {
                        TPSGameController.instance.enemyHealthBoxDropProb = 0.2f;
                    }
                }

            }
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    
}
