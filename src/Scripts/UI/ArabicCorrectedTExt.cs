using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

public class ArabicCorrectedTExt : MonoBehaviour
{

    void Start()
    {
        Text myText = GetComponent<Text>();
        if (myText)
        {
            myText.text = ArabicFixer.Fix(myText.text);
        }
    }

}
