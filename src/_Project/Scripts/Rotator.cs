/*
 * Spins the object about its vertical axis. With a Rigidbody it sets the angular velocity to
 * rotationSpeed radians per second on each physics step; otherwise it turns the transform by
 * rotationSpeed times 30 degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

	private Rigidbody myBody;
	public float rotationSpeed = 1;


	void Start () {
		myBody = GetComponent<Rigidbody> ();
	}
	
	void FixedUpdate () {
		if (myBody) {
			myBody.angularVelocity = new Vector3 (0, 1 * rotationSpeed, 0);
		} else {
			transform.Rotate (new Vector3 (0, rotationSpeed * 30 * Time.fixedDeltaTime, 0));
		}
	}
}
