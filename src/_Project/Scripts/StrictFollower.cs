/*
 * Keeps the object at the offset from followedObject that it had in Awake, and destroys itself
 * once the followed object is gone.
 */
using UnityEngine;

public class StrictFollower : MonoBehaviour {

	public GameObject followedObject;

	private Vector3 startngDifference;

	void Awake () 
	{

		if (followedObject) 
		{
			startngDifference = followedObject.transform.position - transform.position;
		} 

	}

	void Update () 
	{		
		if (followedObject) 
		{
			// Subtracting the stored difference keeps the original world offset; the followed
			// object's rotation is not applied.
			transform.position = followedObject.transform.position - startngDifference;
		} 
		else 
		{
			Destroy (this.gameObject);
		}

	}
}
