using UnityEngine;

public class HostageSavingSceneController : MonoBehaviour
{
	public static HostageSavingSceneController instance;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void TryToInsertHostageElements()
	{
	}
}
