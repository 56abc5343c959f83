/*
 * Spawns one unit per production interval at its own position, cycling through the assigned enemy
 * prefabs or falling back to an ally prefab, and optionally sends each unit to a rally point or
 * has it follow the player. Start works out how many enemy prefabs are usable. Update schedules
 * production and, once countToProduce units are counted, runs this object's Triggerers and
 * destroys itself.
 */
using UnityEngine;

public class Ghost : MonoBehaviour {

	public bool producedFollowsPlayer;
	public float productionRate = 5;
	public float firstProductionTime = 2;
	public int countToProduce = 10;
	public GameObject producedEnemyPrefab1;
	public GameObject producedEnemyPrefab2;
	public GameObject producedEnemyPrefab3;
	public GameObject producedEnemyPrefab4;
	/// <summary>
	/// Number of enemy prefabs set in unbroken order from the first, worked out in Start.
	/// </summary>
	int enemyDiversity;
	public GameObject producedAllyPrefab;
	public GameObject rallyPoint;
	int unitsProduced;
	float nextProduceTime;
	// Use this for initialization
	void Start () {
		nextProduceTime = Time.time + firstProductionTime;
		// Counting stops at the first empty slot: with prefabs 1 and 3 set but 2 empty,
		// enemyDiversity is 1 and prefab 3 is never used.
		if (producedEnemyPrefab1 != null) {
			enemyDiversity = 1;
			if (producedEnemyPrefab2 != null) {
				enemyDiversity = 2;
				if (producedEnemyPrefab3 != null) {
					enemyDiversity = 3;
					if (producedEnemyPrefab4 != null) {
						enemyDiversity = 4;
					}
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// With countToProduce 0 this runs on the first frame, before anything is produced.
		if (unitsProduced >= countToProduce) {
			Triggerer[] triggerers = GetComponents<Triggerer>();
			foreach (Triggerer trigger in triggerers)
			{
				trigger.Perform();
			}
			Destroy (gameObject);
		}
		else if (Time.time > nextProduceTime) {
			//Produce Something
			GameObject g = null;
			if (enemyDiversity > 0) {
				// Prefabs rotate in order: with three set, units 0 to 5 use prefabs 1, 2, 3, 1, 2,
				// 3.
				int r = unitsProduced % enemyDiversity;
				if (r == 0) {
					g = producedEnemyPrefab1;
				} else if (r == 1) {
					g = producedEnemyPrefab2;
				} else if (r == 2) {
					g = producedEnemyPrefab3;
				} else if (r == 3) {
					g = producedEnemyPrefab4;
				}
			}
			if (g != null) {
				GameObject newG = Instantiate (g, transform.position, transform.rotation);
				if (rallyPoint != null) {
					Enemy e = newG.GetComponent<Enemy> ();
					if (e != null) {
						e.navmeshAgentStaysActive = true;
						if (e.myAgent == null) {
							e.myAgent = e.GetComponent<UnityEngine.AI.NavMeshAgent> ();
						}
						if (e.myAgent != null) {
							// Warp places the agent at the spawner before a path to the rally
							// point is requested.
							e.myAgent.Warp (transform.position);
							e.myAgent.SetDestination (rallyPoint.transform.position);
							if (e.anim != null) {
								e.anim.SetBool ("isMoving", true);
							} else {
								// Falls back to looking up the Animator when the Enemy has none
								// assigned yet.
								Animator tempAnim = e.GetComponent<Animator> ();
								if (tempAnim != null) {
									tempAnim.SetBool ("isMoving", true);
								} else {
									Debug.Log ("Ene Enim not found");
								}
							}
						} else {
							Debug.Log("Enemy NMA not found");
						}
					}
				}
				if (producedFollowsPlayer) {
					if (TPSGameController.thePlayer != null) {
						Enemy e = newG.GetComponent<Enemy> ();
						if (e != null) {
							// For enemies this is only set when the player exists; the ally branch
							// below sets it even without a player.
							e.neverDeactivate = true;
							if (e.myAgent == null) {
								e.myAgent = e.GetComponent<UnityEngine.AI.NavMeshAgent> ();
							}
							if (e.myAgent != null) {
								e.followedObject = TPSGameController.thePlayer.gameObject;
							} else {
								Debug.Log("Enemy NMA not found");
							}
						}
					}
				}
			} else if (producedAllyPrefab != null) {
				GameObject newG = Instantiate (producedAllyPrefab, transform.position, transform.rotation);
				if (rallyPoint != null) {
					Ally a = newG.GetComponent<Ally> ();
					if (a != null) {
						a.navmeshAgentStaysActive = true;
						if (a.myAgent == null) {
							a.myAgent = a.GetComponent<UnityEngine.AI.NavMeshAgent> ();
						}
						if (a.myAgent != null) {
							a.myAgent.Warp (transform.position);
							a.myAgent.SetDestination (rallyPoint.transform.position);
							if (a.anim != null) {
								a.anim.SetBool ("isMoving", true);
							} else {
								Animator tempAnim = a.GetComponent<Animator> ();
								if (tempAnim != null) {
									tempAnim.SetBool ("isMoving", true);
								} else {
									Debug.Log ("Ally Enim not found");
								}
							}
						}
					}
				}
				if (producedFollowsPlayer) {
					Ally a = newG.GetComponent<Ally> ();
					if (a != null) {
						a.neverDeactivate = true;
						if (a.myAgent == null) {
							a.myAgent = a.GetComponent<UnityEngine.AI.NavMeshAgent> ();
						}
						if (a.myAgent != null && TPSGameController.thePlayer != null) {
							a.followedObject = TPSGameController.thePlayer.gameObject;
						}
					}
				}
			} else {
				Debug.Log ("Ghost is missing prefab enemy");
			}
			// A failed spawn still counts, so a Ghost with no prefabs still ends after
			// countToProduce intervals.
			unitsProduced++;
			// The first unit comes firstProductionTime after Start, and later ones come every
			// productionRate seconds.
			nextProduceTime = Time.time + productionRate;

		}
	}
}
