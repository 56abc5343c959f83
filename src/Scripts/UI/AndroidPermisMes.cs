using UnityEngine;
using UnityEngine.UI;

public class AndroidPermisMes : MonoBehaviour
{
    public Text perText;
    void Start()
    {
        if(Application.platform == RuntimePlatform.Android)
            Invoke("ShowPermissionsDialog", 10f);

        if (perText)
            perText.gameObject.SetActive(false);
    }

    public void ShowPermissionsDialog()
    {
        if (perText)
        {
            if (LocalizationManager.instance != null && LocalizationManager.instance.GetIsReady())
            {
                perText.text = LocalizationManager.instance.GetLocalizedValue("permissions_warning");
                perText.gameObject.SetActive(true);
            }
            else
            {
                Invoke("ShowPermissionsDialog", 10f);
            }
                
        }
    }
}
