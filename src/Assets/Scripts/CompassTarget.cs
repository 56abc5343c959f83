/*
 * Makes its object the player's compass target whenever it starts or is enabled, showing the
 * compass and, in map mode, marking the target on the map; disabling clears the target only if no
 * other object has claimed it since.
 */
using UnityEngine;

public class CompassTarget : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (TPSGameController.thePlayer != null) {
			if (TPSGameController.thePlayer.theCompass != null)
				TPSGameController.thePlayer.theCompass.SetActive (true);
			TPSGameController.thePlayer.compassTarget = this;
			if (TPSGameController.thePlayer.isOnMapMode) {
				TPSGameController.thePlayer.MarkCompassTargetOnMap ();
			}
		}
	}

	void OnEnable()
	{
		if (TPSGameController.thePlayer != null) {
			if (TPSGameController.thePlayer.theCompass != null)
				TPSGameController.thePlayer.theCompass.SetActive (true);
			TPSGameController.thePlayer.compassTarget = this;
			if (TPSGameController.thePlayer.isOnMapMode) {
				TPSGameController.thePlayer.MarkCompassTargetOnMap ();
			}
		}
	}

	void OnDisable()
	{
		// The identity check keeps a target that registered later from being cleared when this one
		// is disabled.
		if (TPSGameController.thePlayer != null && TPSGameController.thePlayer.compassTarget == this) {
			TPSGameController.thePlayer.compassTarget = null;
		}
	}
}
