/*
 * Keeps a cart trailing an anchor point at the distance measured in Start, turning it toward the
 * anchor and spinning its wheels with the horse's speed. Start binds to a FreeHorse, registering
 * itself as that horse's followingCart, or else to a RideableHorse. Once the anchor is gone, the
 * cart destroys itself.
 */
using UnityEngine;

public class HorseFollowingCart : MonoBehaviour {
	public GameObject anchorPoint;
	public float startingDistance;
	public FreeHorse followedHorse;
	public RideableHorse followedRealHorse;
	public GameObject[] wheels; // used for rotation

	void Start () {
		if(anchorPoint!=null){
			startingDistance = (transform.position - anchorPoint.transform.position).magnitude;
			followedHorse = anchorPoint.GetComponentInParent<FreeHorse>();
			if(followedHorse){
				followedHorse.followingCart = this;
			}else{
				followedRealHorse = anchorPoint.GetComponentInParent<RideableHorse>();
			}
		}
	}
	
	void FixedUpdate () {
		if(anchorPoint!=null){
			Vector3 vector = anchorPoint.transform.position - transform.position;
			float varianceDistance = vector.magnitude - startingDistance;
			// Each step closes a sixth of the deviation from the starting distance. With a start
			// distance of 3 and a current distance of 4, the cart moves 1/6 unit toward the
			// anchor; if it is too close, it backs away.
			transform.position = transform.position + vector.normalized*varianceDistance/6.0f;
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vector), Time.fixedDeltaTime*6.0f);
			if(followedHorse && followedHorse.myAgent){
				float speed = followedHorse.myAgent.velocity.magnitude;
				if(wheels.Length>0){
					for(int i=0;i< wheels.Length; i++){
						GameObject wheel = wheels[i];
						if(wheel){
							// A wheel turns 70 degrees per second for each unit of horse speed.
							wheel.transform.Rotate(new Vector3(Time.fixedDeltaTime*speed*70.0f,0,0));
						}
					}
				}
			}else if(followedRealHorse){
				float speed = followedRealHorse.currentSpeed;
				if(wheels.Length>0){
					for(int i=0;i< wheels.Length; i++){
						GameObject wheel = wheels[i];
						if(wheel){
							wheel.transform.Rotate(new Vector3(Time.fixedDeltaTime*speed*70.0f,0,0));
						}
					}
				}
			}
		}else{
			Destroy(gameObject);
		}
	}
}
