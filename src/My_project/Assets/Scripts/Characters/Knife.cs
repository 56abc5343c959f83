using UnityEngine;

public class Knife : MonoBehaviour
{
	public float damage = 100f;
	public float lifeTime = 2f;
	public Quaternion targetRotation;
	public float turnSpeed = 10f;
	public float flyTime = 0.5f;
	public Hittable targetHittable;

	float thrownTime;
	bool hasHit;

	void Start ()
	{
		thrownTime = Time.time;
		Destroy (gameObject, lifeTime);
	}

	void Update ()
	{
		if (hasHit) {
			return;
		}
		transform.rotation = Quaternion.Slerp (transform.rotation, targetRotation, Mathf.Clamp01 (turnSpeed * Time.deltaTime));

		if (Time.time - thrownTime >= flyTime) {
			hasHit = true;
			if (targetHittable && !targetHittable.isDead) {
				Rigidbody rb = GetComponent<Rigidbody> ();
				if (rb) {
					rb.velocity = Vector3.zero;
					rb.isKinematic = true;
				}
				transform.parent = targetHittable.transform;
				targetHittable.stabbedKnives++;
				targetHittable.ReceiveDamage (damage);
			}
		}
	}
}
