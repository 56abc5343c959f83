/*
 * While the player is inside this trigger the referenced object is active; entering activates it
 * and runs every Triggerer on this object, and leaving deactivates it.
 */
using UnityEngine;

public class ContinuousDeActivator : MonoBehaviour {

	public GameObject objectToDeActivate;

	// Use this for initialization
	void Start () {
		
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject == TPSGameController.thePlayer.gameObject) {
			if (objectToDeActivate != null) {
				objectToDeActivate.SetActive (true);
			}

			// The Triggerers run on every entry, not just the first.
			Triggerer[] triggerers = GetComponents<Triggerer>();
			foreach (Triggerer trigger in triggerers)
			{
				trigger.Perform();
			}
		}
	}
	void OnTriggerExit(Collider other){
		if (other.gameObject == TPSGameController.thePlayer.gameObject) {
			if (objectToDeActivate != null) {
				objectToDeActivate.SetActive (false);
			}
		}
	}
}
