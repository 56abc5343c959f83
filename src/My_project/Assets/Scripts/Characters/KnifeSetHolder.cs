using UnityEngine;

public class KnifeSetHolder : MonoBehaviour
{
	public GameObject[] knifeModels;
}
