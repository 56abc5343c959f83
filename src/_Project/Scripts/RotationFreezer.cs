/*
 * Holds the object's world rotation, and optionally its world position, at the values captured in
 * Awake. It rewrites them every frame, so changes from parent movement or other scripts are undone
 * each frame.
 */
using UnityEngine;

public class RotationFreezer : MonoBehaviour {

	private Quaternion startingRotation;
  private Vector3 startingPosition;

	public bool freezePosition;


	void Awake () {
    startingRotation = transform.rotation;
  	startingPosition = transform.position;
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.rotation = startingRotation;
		if (freezePosition)
		{
			transform.position = startingPosition;
		}
	}
}
