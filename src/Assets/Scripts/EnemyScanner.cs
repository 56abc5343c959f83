/*
 * Once a second, looks for Enemy components among colliders on BulletTargetLayer inside this
 * object's sphere collider, and when none are found runs its Triggerers and destroys itself.
 */
using UnityEngine;

public class EnemyScanner : MonoBehaviour {

	float nextScanTime;
	SphereCollider sc;
	public bool triggerOnNoEnemies = true;
	// Use this for initialization
	void Start () {
		sc = GetComponent<SphereCollider> ();
		nextScanTime = Time.time + 1;
	}

	// Update is called once per frame
	void Update () {
		if (Time.time > nextScanTime) {
			Scan ();
			nextScanTime = Time.time + 1;
		}
	}

	void Scan()
	{
		if (sc == null) {
			Debug.Log ("Scan Fails no Sphere Collider");
			return;
		}
		// The collider's center is added as a plain world offset, and its radius is used as set.
		Vector3 spherePosition = transform.position + sc.center;

		Collider[] hitColliders = Physics.OverlapSphere (spherePosition, sc.radius, LayerMask.GetMask(new string[] {"BulletTargetLayer"}));

		int j = 0;
		foreach (Collider hit in hitColliders) {
			Enemy e = hit.GetComponent<Enemy> ();
			if (e != null) {
				j += 1;
			}
		}
		// j counts matching colliders, so an enemy with two colliders counts twice; only whether
		// it is zero matters.
		if (j < 1 && triggerOnNoEnemies) {
			Triggerer[] triggerers = GetComponents<Triggerer>();
			foreach (Triggerer trigger in triggerers)
			{
				trigger.Perform();
			}
			Destroy (gameObject);
		}
	}
}
