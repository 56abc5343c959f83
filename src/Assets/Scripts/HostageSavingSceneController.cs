using UnityEngine;

public class HostageSavingSceneController : MonoBehaviour
{
	public static HostageSavingSceneController instance;

	public float elementsMaxDist = 150;
	public float elementsMinDist = 30;

	public GameObject[] hostageElements;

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
		if(TPSGameController.thePlayer && hostageElements.Length > 0) {
			bool ok = false;
			int trialIndex = 0;
			GameObject elements = null;
			while (! ok && trialIndex < 100) {
				trialIndex++;
				elements = hostageElements[Random.Range(0, hostageElements.Length)];
				if(elements) {
					float dist = (elements.transform.position - TPSGameController.thePlayer.transform.position).magnitude;
					if(dist < elementsMaxDist && dist > elementsMinDist) {
						ok = true;
					}
				}
			}
			Debug.Log("TRIALS: " + trialIndex);

			if(ok) {
				for(int i=0;i<hostageElements.Length;i++) {
					if(hostageElements[i] && hostageElements[i] != elements) {
						Destroy(hostageElements[i]);
					}
				}
				elements.SetActive(true);
			}
		}
	}
}
