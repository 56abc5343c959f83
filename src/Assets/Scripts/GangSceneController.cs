/*
 * Tracks one gang fight. It decides whether clearing this gang completes the chapter's gang scene,
 * keeps a marker at the living enemies' average position, and ends the mission once every enemy is
 * dead. Runners, meaning grounded NavMesh enemies, are sampled shortly after start; as the fight
 * thins out they are told to flee, and later half of them surrender. A once-a-second check drives
 * all of this, so the work is not done every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GangSceneController : MonoBehaviour
{
	/// <summary>
	/// One-shot latches so fleeing, surrender and scene completion each trigger at most once.
	/// </summary>
	private bool runnersMarkedOnce;
	private bool surrenderedOnce;
	/// <summary>
	/// Both stay 0 until PopulateRunners runs at 2.9 seconds. With startingPop 0, the flee check
	/// cannot fire while enemies are alive.
	/// </summary>
	private int startingPop;
	private int runnersPop;

	public static GangSceneController instance;

	public int currentGangIndex = 0;
	public int totalGangs = 0;

	float nextSecondlyUpdateTime;

	bool endedTheSceneOnce;
	public bool willCompleteTheGangScene;

	public GameObject gangMarkPrefab;
	public GameObject gangMark;

	public float enemyDamageIncreaseForATour = 0.2f;

	public List<Enemy> runners;

	void Awake()
	{
		instance = this;

		//get gang number
		if (TheGame.instance != null && SceneLoader.instance) {
			// The number of gangs already cleared in this chapter is used as the index of the
			// current gang.
			currentGangIndex = TheGame.instance.chapterGangsCleared [SceneLoader.instance.countingChapter];
		}

		GangControl[] gangs = UnityEngine.Object.FindObjectsOfType<GangControl> ();
		totalGangs = gangs.Length;
		int maximumGangIndex = -1;
		for (int i = 0; i < gangs.Length; i++) {
			if (gangs [i].gangIndex > maximumGangIndex) {
				maximumGangIndex = gangs [i].gangIndex;
			}
		}
		// With no GangControl objects the maximum stays -1, so the scene is never flagged for
		// completion.
		if (currentGangIndex == maximumGangIndex) {
			willCompleteTheGangScene = true;
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	// Use this for initialization
	void Start ()
	{
		nextSecondlyUpdateTime = Time.time + 1; 
		// The marker and the runner sampling are delayed, so both run after other objects' Start
		// calls.
		Invoke ("CreateGangMark", 1.9f);
		Invoke ("PopulateRunners", 2.9f);
	}

	void PopulateRunners()
	{
		Debug.Log ("Populating runners");
		if (TPSGameController.instance) {
			startingPop = TPSGameController.instance.enemies.Count;
			for (int i = 0; i < TPSGameController.instance.enemies.Count; i++) {
				Enemy en = TPSGameController.instance.enemies [i];
				if (en) {
					//its not jumpin enemy
					UnityEngine.AI.NavMeshAgent ag = en.GetComponent<UnityEngine.AI.NavMeshAgent> ();
					if (ag) {
						//its on the ground
						if (Physics.Raycast (en.transform.position + Vector3.up * 0.5f, Vector3.down, 1, LayerMask.GetMask ("FloorLayer"))) {
							runners.Add (en);
						}

					}
				}
			}
			runnersPop = runners.Count;
			Debug.Log ("Runner count: " + runnersPop + "/" + startingPop);
		}
	}

	void CreateGangMark()
	{
		if (gangMarkPrefab) {
			gangMark = UnityEngine.Object.Instantiate (gangMarkPrefab);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (nextSecondlyUpdateTime < Time.time) {
			SecondlyUpdate ();
		}
	}

	void SecondlyUpdate()
	{
		// The next check is scheduled first, so the method runs about once per second.
		nextSecondlyUpdateTime = Time.time + 1; 

		if (TPSGameController.instance) {
			bool noEnemyAlive = true;
			//calculate position for gang mark
			int numberOfEnemies = 0;
			Vector3 newPosForGangMark = Vector3.zero;
			for (int i = 0; i < TPSGameController.instance.enemies.Count; i++) {
				Enemy en = TPSGameController.instance.enemies [i];
				if (!en || en.died) {
					continue;
				}
				newPosForGangMark += en.transform.position;
				numberOfEnemies++;
				noEnemyAlive = false;
			}

			if (noEnemyAlive) {
				//all enemies died. Destroy gang mark & complete the mission
				if (!endedTheSceneOnce) {
					endedTheSceneOnce = true;
					if (TheGame.instance != null && SceneLoader.instance) {
						// Counted only once, so the next visit to this scene uses the next gang
						// index.
						TheGame.instance.chapterGangsCleared [SceneLoader.instance.countingChapter]++;
					}
					
					//player may have been dead in the meantime
					if (TPSGameController.thePlayer && !TPSGameController.thePlayer.isMissionFailed) {
						TPSGameController.thePlayer.ShowNotification (null, "mission_completed");
						TPSGameController.instance.GetToSlowMoForSomeTime (0.2f, 2);
						TPSGameController.instance.CompleteTheSceneIn (1.1f);
					}
					
				}
				
				if (gangMark) {
					Destroy (gangMark);
				}
			} else {
				if (gangMark) {
					// numberOfEnemies is at least 1 here, so the division is safe.
					newPosForGangMark /= (float)numberOfEnemies;
					gangMark.transform.position = newPosForGangMark;

					if (TPSGameController.thePlayer) {
						TPSGameController.thePlayer.MarkCompassTargetOnMap ();
					}
				}


				if (!runnersMarkedOnce) {
					// Integer division: with 10 starting enemies, runners flee once 3 or fewer
					// remain alive.
					if (numberOfEnemies <= startingPop / 3) {
						runnersMarkedOnce = true;
						for (int i = 0; i < runners.Count; i++) {
							Enemy en = runners [i];
							if (en && !en.died) {
								en.willRunAwayFromPlayer = true;
							}
						}
					}
				}

				if (!surrenderedOnce) {
					if (runnersPop > 3) {
						//find currently alive amount
						int aliveRunnersCount = 0;
						for (int i = 0; i < runners.Count; i++) {
							Enemy en = runners [i];
							if (en && !en.died) {
								aliveRunnersCount++;
							}
						}
						// Example: with 8 runners the limit is 3.2, so the surrender happens when
						// 3 or fewer are still alive.
						if (aliveRunnersCount <= runnersPop / 2.5) {
							surrenderedOnce = true;
							for (int i = 0; i < runners.Count; i++) {
								Enemy en = runners [i];
								if (en && !en.died) {
									// Alternates by list position: odd indices flee, even indices
									// surrender.
									if (i % 2 == 1) {
										en.willRunAwayFromPlayer = true;
									} else {
										en.Surrender ();
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
