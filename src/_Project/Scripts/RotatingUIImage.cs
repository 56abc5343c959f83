/*
 * Spins the object about its z axis at 160 degrees per second in the negative direction. It starts
 * from the rotation held at Start and rebuilds the rotation each frame from the accumulated Euler
 * angles.
 */
using UnityEngine;

public class RotatingUIImage : MonoBehaviour {

	private Vector3 startingRotationEuler;
	
	void Start () {
		startingRotationEuler = transform.rotation.eulerAngles;
	}
	
	void Update () {
		startingRotationEuler.z = startingRotationEuler.z + (-Time.deltaTime * 160);
		transform.rotation = Quaternion.Euler(startingRotationEuler);
	}
}
