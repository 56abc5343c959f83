using UnityEngine;

public class AidSceneController : MonoBehaviour
{
	public static AidSceneController instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}
}
