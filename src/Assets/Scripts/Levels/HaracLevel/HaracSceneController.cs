/*
 * Spawns a group of enemies from the game controller's prefab list at a random spawn point whose
 * distance from haracCenter falls inside a distance band. After a three-second delay, a
 * once-per-second callback sends them one at a time toward spots around that center. The same
 * callback scans the controller's enemy list. It forces one surrender when no enemy without
 * willRunAwayFromPlayer is alive, forces another when fewer than four are alive, and completes the
 * scene once none are alive. haracCenter is static and is read by both the spawn distance check
 * and the walk targets, so it needs its value before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class HaracSceneController : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it points at the most recently awoken controller.
	/// </summary>
	public static HaracSceneController instance = null;


	/// <summary>
	/// A spawn point qualifies only if its distance to haracCenter is strictly between the min and
	/// max. If no point qualifies within 100 random tries, no enemies spawn and SecondlyUpdate is
	/// never scheduled.
	/// </summary>
	public float haracersMaxStartDist = 200;
	public float haracersMinStartDist = 100;

	public static Vector3 haracCenter;
	public static Vector3 haracCenterForward;

	public GameObject[] haracerPoints;

	/// <summary>
	/// Filled by Start in prefab order. SecondlyUpdate uses the position in this list to decide
	/// which enemy starts walking next.
	/// </summary>
	public List<Enemy> haracers;

	/// <summary>
	/// These flags let each forced surrender happen at most once per scene.
	/// </summary>
	private bool noBraveSurrenderHappened = false;
	private bool lastSurrenderHappened = false;

	private bool completed = false;

	/// <summary>
	/// Counts SecondlyUpdate calls. The walk schedule below is derived from it.
	/// </summary>
	private int seconds = 0;

	void Awake () {
		
		instance = this;

	}

	void OnDestroy () {
		
		instance = null;

	}

	void SecondlyUpdate() {
		
		if(! completed && TPSGameController.instance) {

			bool allDied = true;

			int aliveEnemiesCount = 0;
			int aliveNotRunAwayEnemiesCount = 0;

			for(int i=0;i<TPSGameController.instance.enemies.Count;i++) {
				
				Enemy enemy = TPSGameController.instance.enemies[i];

				if( enemy && ! enemy.died) {
					allDied = false;

					aliveEnemiesCount ++;

					if(! enemy.willRunAwayFromPlayer) {
						aliveNotRunAwayEnemiesCount ++;
					}
				}
			}
			// With no living enemy left that lacks willRunAwayFromPlayer, the first living enemy
			// in list order is told to surrender.
			if(! noBraveSurrenderHappened && aliveNotRunAwayEnemiesCount < 1) {

				noBraveSurrenderHappened = true;

				for(int i=0;i<TPSGameController.instance.enemies.Count;i++) {

					Enemy enemy = TPSGameController.instance.enemies[i];

					if( enemy && ! enemy.died) {
						enemy.Surrender ();
						break;
					}
				}
			}
			// Fires once the living count drops to three or fewer. It picks the first living enemy
			// that has not already surrendered.
			if(! lastSurrenderHappened && aliveEnemiesCount < 4) {

				lastSurrenderHappened = true;

				for(int i=0;i<TPSGameController.instance.enemies.Count;i++) {

					Enemy enemy = TPSGameController.instance.enemies[i];

					if( enemy && ! enemy.died && ! enemy.isSurrendered) {
						enemy.Surrender ();
						break;
					}
				}
			}
			// An empty list also counts as completion. Setting completed stops these checks, but
			// the walking schedule below keeps running.
			if(TPSGameController.instance.enemies.Count == 0 || allDied) {
				completed = true;
				TPSGameController.instance.CompleteTheSceneIn (1);
				TPSGameController.instance.GetToSlowMoForSomeTime (0.3f, 2);

				if(TPSGameController.thePlayer) {
					TPSGameController.thePlayer.ShowNotification (null, "mission_completed");
				}
			}
		}
		// Only odd counts move an enemy, and index is seconds / 2. So counts 1, 3 and 5 move
		// haracers 0, 1 and 2, which starts a new walker every two calls.
		if(seconds % 2 == 1) {

			int haracersIndex = seconds / 2;
			if(haracers.Count > haracersIndex) {

				Vector3 dest = haracCenter;
				Enemy enemy = haracers [haracersIndex];

				if(enemy) {
				
					UnityEngine.AI.NavMeshAgent agent = enemy.GetComponent <UnityEngine.AI.NavMeshAgent>();
				
					if(agent) {
						// Index 0 and any index above 8 head to the exact center. Indexes 1 to 8
						// get offsets of 2 units along an axis, or 1.5 on each diagonal, so they
						// do not all converge on one point.
						if(haracersIndex == 1) {
							dest = dest + new Vector3 (2, 0, 0);
						} else if(haracersIndex == 2) {
							dest = dest + new Vector3 (-2, 0, 0);
						} else if(haracersIndex == 3) {
							dest = dest + new Vector3 (0, 0, 2);
						} else if(haracersIndex == 4) {
							dest = dest + new Vector3 (0, 0, -2);
						} else if(haracersIndex == 5) {
							dest = dest + new Vector3 (1.5f, 0, 1.5f);
						} else if(haracersIndex == 6) {
							dest = dest + new Vector3 (1.5f, 0, -1.5f);
						} else if(haracersIndex == 7) {
							dest = dest + new Vector3 (-1.5f, 0, 1.5f);
						} else if(haracersIndex == 8) {
							dest = dest + new Vector3 (-1.5f, 0, -1.5f);
						}
						agent.SetDestination (dest);//set him to go at the center
						Debug.Log(haracersIndex + ": " + enemy.gameObject.name); 
					}
				}
			}
		}
		seconds ++;
	}

	// Use this for initialization
	void Start () {
		
		// Places an empty marker object at haracCenter.
		GameObject temp = new GameObject ("HaracCenter");
		temp.transform.position = haracCenter;



		if(TPSGameController.instance 
			&& TPSGameController.instance.producedEnemyPrefabs.Length > 0
			&& haracerPoints.Length > 0	
		) {
			
			bool ok = false;

			int trialIndex = 0;

			GameObject pointOfEnemies = null;

			// Each try picks a random entry. A null entry or one outside the distance band counts
			// as a failed try.
			while (! ok && trialIndex < 100) {
			
				trialIndex++;

				pointOfEnemies = haracerPoints[Random.Range(0, haracerPoints.Length)];

				if(pointOfEnemies) {
				
					float dist = (pointOfEnemies.transform.position - haracCenter).magnitude;

					if(dist < haracersMaxStartDist && dist > haracersMinStartDist) {
						ok = true;
					}
				}

			}
			Debug.Log("TRIALS: " + trialIndex);

			if(ok) {
				for(int i=0;i<TPSGameController.instance.producedEnemyPrefabs.Length;i ++) {

					if(TPSGameController.instance.producedEnemyPrefabs[i]) {

						Vector3 pos = pointOfEnemies.transform.position;

						// Spawn offsets of 1 unit for prefab indexes 1 to 8 keep spawned enemies
						// from overlapping. Index 0 and any index above 8 spawn on the point
						// itself.
						if(i == 1) {
							pos = pos + new Vector3 (1, 0, 0);
						} else if(i == 2) {
							pos = pos + new Vector3 (-1, 0, 0);
						} else if(i == 3) {
							pos = pos + new Vector3 (0, 0, 1);
						} else if(i == 4) {
							pos = pos + new Vector3 (0, 0, -1);
						} else if(i == 5) {
							pos = pos + new Vector3 (1, 0, 1);
						} else if(i == 6) {
							pos = pos + new Vector3 (1, 0, -1);
						} else if(i == 7) {
							pos = pos + new Vector3 (-1, 0, 1);
						} else if(i == 8) {
							pos = pos + new Vector3 (-1, 0, -1);
						}
						GameObject createdEnemy = Instantiate (TPSGameController.instance.producedEnemyPrefabs [i]);
						createdEnemy.transform.position = pos;

						Enemy enemy = createdEnemy.GetComponent <Enemy>();

						if(enemy) {
							haracers.Add (enemy);

							// Prefabs 2 to 5 are marked to run away, so they never count toward
							// the alive-not-run-away tally in SecondlyUpdate.
							if(i >= 2 && i <= 5) {
								enemy.willRunAwayFromPlayer = true;
							}

							enemy.neverDeactivate = true;

							UnityEngine.AI.NavMeshAgent agent = enemy.GetComponent <UnityEngine.AI.NavMeshAgent>();

							if(agent) {
								// Warp places the navmesh agent at the spawn position, matching
								// the transform position set above.
								agent.Warp (pos);
							}

							enemy.isOnWalkMode = true;
						}
					}
				}
				// First call after 3 seconds, then every second.
				InvokeRepeating("SecondlyUpdate", 3, 1);
			}
		}
	}
}
