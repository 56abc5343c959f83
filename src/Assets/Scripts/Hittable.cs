/*
 * Tracks an object's hit points and applies incoming damage, turning a hit into health-bar
 * updates, a red overlay for the player, slow motion at low player health, retargeting, and death
 * at zero health. Start snapshots the initial hit points as startingHitPoints, the divisor for
 * every health ratio here, and caches the role components. Death takes one of two paths: objects
 * with a MultiplayerCharacter get FakeDie, a reversible ragdoll that ReviveFromFakeDeath undoes.
 * Everything else gets Die, which destroys components and, for enemies, drops loot, pays rewards
 * and clears the player's targets. OnDestroy saves the player's remaining health ratio.
 */
using UnityEngine;

public class Hittable : MonoBehaviour {
	public bool willActAnObjWhenHit;
	public GameObject objToActWhenHit;
	public bool targetsSomeoneWhenDamaged;
	public Hittable targetWhenDamaged;
	public GameObject hitCenter;
	public UnityEngine.GameObject upperVisiblePoint;
	public float hitPoints = 10f;
	public bool isBloody = true;
	public float dodgeMultiplier = 1.0f;
	public bool isDead;
	private Animator anim;
	public int stabbedKnives;
	public GameObject healthBarImage;
	public float startingHitPoints;
	MultiplayerCharacter meMPC;
	public bool isAlly;
	public bool isEnemy;
	public bool isPlayer;
	public Enemy meEnemy;
	public Ally meAlly;
	public ThirPersonCharacter mePlayer;

	/// <summary>
	/// Looks for the Animator on this object first and falls back to children. The role flags are
	/// only ever set true here, from whichever Enemy, Ally or ThirPersonCharacter components exist.
	/// </summary>
	void  Start(){
		anim = GetComponent<Animator>();
		
		startingHitPoints = hitPoints;
		if(!anim){
			anim = GetComponentInChildren<Animator>();
		}
		meMPC = GetComponent<MultiplayerCharacter>();
		meEnemy = GetComponent<Enemy>();
		meAlly = GetComponent<Ally>();
		mePlayer = GetComponent<ThirPersonCharacter>();

		if(meEnemy){
			isEnemy = true;
		}
		if(meAlly){
			isAlly = true;
		}
		if(mePlayer){
			isPlayer = true;
		}
	}

	/// <summary>
	/// Only a player object records its health when destroyed. The ratio is clamped up to 0.1, so
	/// 0.5 of 10 hit points (0.05) is saved as 0.1. When discardLastHealthRatio is set the ratio is
	/// left alone, but the game is still saved.
	/// </summary>
	void OnDestroy(){
		if (mePlayer && TheGame.instance != null) {
			if(!mePlayer.discardLastHealthRatio){
				TheGame.instance.lastHealthRatio = hitPoints/startingHitPoints;
				Debug.Log("LHR: "+TheGame.instance.lastHealthRatio);
				if(TheGame.instance.lastHealthRatio < 0.1f){
					TheGame.instance.lastHealthRatio = 0.1f;
				}
			}
			TheGame.instance.SaveTheGame(true);
		}
	}

	/// <summary>
	/// Returns true when the object is dead, whether it already was or this hit killed it, and
	/// false when it survives. The object to activate is switched on before damage is subtracted,
	/// so a killing hit activates it too.
	/// </summary>
	public bool ReceiveDamage(float damage){
		if(isDead){
			return true;
		}	

		if(willActAnObjWhenHit && objToActWhenHit){
			objToActWhenHit.SetActive(true);
		}
			


		hitPoints -= damage;
		HealthUpdated ();
		if(isPlayer && mePlayer){
			mePlayer.hurtImage.enabled = true;
			Color hurtImageColor = mePlayer.hurtImage.color;
			// Overlay alpha grows by the damage measured against 10% of starting health. With 100
			// starting points a 5-point hit adds 0.5, and a 10-point hit saturates at 1.
			hurtImageColor.a += damage/(startingHitPoints*0.1f);
			if(hurtImageColor.a>1.0f){
				hurtImageColor.a = 1.0f;
			}
			mePlayer.hurtImage.color = hurtImageColor;
		}

		if(hitPoints <= 0){
			if(meMPC){
				FakeDie();
			}else{
				Die();
			}
			return true;
		}

		// Slow motion applies only to PlayerLayer objects below 20% health, and not while
		// timeScale is already near zero.
		if(gameObject.layer == LayerMask.NameToLayer("PlayerLayer")){
			float lowHealthFactor = hitPoints/startingHitPoints;
			if(lowHealthFactor<0.2f){
				if(Time.timeScale > 0.01f && TPSGameController.instance){
					TPSGameController.instance.GetToSlowMoForSomeTime(0.3f, 2.0f);
				}
			}
		}

		// An enemy is retargeted through targetInMind; any other object falls back to its Gunner's
		// targetHittable.
		if(targetsSomeoneWhenDamaged && targetWhenDamaged){
			if(isEnemy && meEnemy){
				meEnemy.targetInMind = targetWhenDamaged;
			}else{
				Gunner meGunner = GetComponent<Gunner>();
				if(meGunner){
					meGunner.targetHittable = targetWhenDamaged;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Reverses FakeDie by restoring full hit points and the animator, then switching the ragdoll
	/// parts back off.
	/// </summary>
	public void ReviveFromFakeDeath(){
		isDead = false;
		bool isPlayer = false;
		bool isMP = false;
		hitPoints = startingHitPoints;
		HealthUpdated();
		if(anim){
			anim.enabled = true;
		}
		ThirPersonCharacter myPlayer = GetComponent<ThirPersonCharacter>();
		if(myPlayer){
			isPlayer = true;
		}else{
			MultiplayerCharacter myMPC = GetComponent<MultiplayerCharacter>();
			if(myMPC){
				isMP = true;
			}
		}
		// The true flag also reaches inactive children. PlayerLayer colliders stay untouched.
		Collider[] childCols =  GetComponentsInChildren<Collider>(true);
		foreach (Collider col in childCols) {
			if(col.gameObject.layer == LayerMask.NameToLayer("PlayerLayer")){
				continue;
			}
			col.enabled = false;
		}
		// GetComponentsInChildren includes the object's own components, so the root rigidbody and
		// collider are switched off in these loops. Both are restored below, which makes that
		// later order necessary.
		Rigidbody[] bods = GetComponentsInChildren<Rigidbody>(true);
		foreach (Rigidbody bod in bods) {
			bod.isKinematic = true;
			bod.useGravity = false;
		}
		Mover movem = GetComponent<Mover>();
		if(movem){
			movem.enabled = true;
		}
		Rigidbody meRB = GetComponent<Rigidbody>();
		if(meRB){
			meRB.isKinematic = false;
			meRB.useGravity = true;
			meRB.detectCollisions = true;
		}
		Collider meCol = GetComponent<Collider>();
		if(meCol){
			meCol.enabled = true;
		}
		Gunner gunem = GetComponent<Gunner>();
		if (gunem) {
			gunem.enabled = true;
		} 
		ChildDestroyedOnDeath[] childDesOnDeath = GetComponentsInChildren<ChildDestroyedOnDeath>(true);
		foreach(ChildDestroyedOnDeath disablee in childDesOnDeath){
			disablee.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Ragdolls the body without destroying anything so it can be revived. Only a non-player
	/// MultiplayerCharacter is told PlayerDied.
	/// </summary>
	public void FakeDie(){
		isDead = true;
		bool isPlayer = false;
		bool isMP = false;
		if(anim){
			anim.enabled = false;
		}
		ThirPersonCharacter myPlayer = GetComponent<ThirPersonCharacter>();
		if(myPlayer){
			isPlayer = true;
		}else{
			MultiplayerCharacter myMPC = GetComponent<MultiplayerCharacter>();
			if(myMPC){
				isMP = true;
				myMPC.PlayerDied();
			}
		}
		// The root collider and rigidbody are caught by these loops as well. They are turned off
		// again afterwards, so only the child bones simulate.
		Collider[] childCols =  GetComponentsInChildren<Collider>(true);
		foreach (Collider col in childCols) {
			col.enabled = true;
		}
		Rigidbody[] bods = GetComponentsInChildren<Rigidbody>(true);
		foreach (Rigidbody bod in bods) {
			bod.isKinematic = false;
			bod.useGravity = true;
		}
		Mover movem = GetComponent<Mover>();
		if(movem){
			movem.enabled = false;
		}
		Rigidbody meRB = GetComponent<Rigidbody>();
		if(meRB){
			meRB.isKinematic = true;
			meRB.useGravity = false;
			meRB.detectCollisions = false;
		}
		Collider meCol = GetComponent<Collider>();
		if(meCol){
			meCol.enabled = false;
		}
		Gunner gunem = GetComponent<Gunner>();
		if (gunem) {
			gunem.enabled = false;
		} 
		// Children are only deactivated here, which lets ReviveFromFakeDeath reactivate them.
		ChildDestroyedOnDeath[] childDesOnDeath = GetComponentsInChildren<ChildDestroyedOnDeath>(true);
		foreach(ChildDestroyedOnDeath destroyee in childDesOnDeath){
			destroyee.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Permanent death. Destroying the Animator leaves the child rigidbodies, freed below, to fall
	/// as a ragdoll.
	/// </summary>
	public void Die(){
		isDead = true;
		bool isPlayer = false;
		if(anim){
			Destroy(anim);
		}
		ThirPersonCharacter myPlayer = GetComponent<ThirPersonCharacter>();
		if(myPlayer){
			isPlayer = true;
			myPlayer.PlayerDied();
		}
		Collider[] childCols =  GetComponentsInChildren<Collider>(true);
		foreach (Collider col in childCols) {
			col.enabled = true;
		}
		Rigidbody[] bods = GetComponentsInChildren<Rigidbody>(true);
		foreach (Rigidbody bod in bods) {
			bod.isKinematic = false;
			bod.useGravity = true;
		}
		// The NavMeshAgent, Mover, root rigidbody, root collider and Gunner are removed so nothing
		// drives the body any longer.
		UnityEngine.AI.NavMeshAgent nmAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		if(nmAgent){
			Destroy(nmAgent);
		}
		Mover movem = GetComponent<Mover>();
		if(movem){
			Destroy(movem);
		}
		Rigidbody meRB = GetComponent<Rigidbody>();
		if(meRB){
			Destroy(meRB);
		}
		Collider meCol = GetComponent<Collider>();
		if(meCol){
			Destroy(meCol);
		}
		Gunner gunem = GetComponent<Gunner>();
		if (gunem) {
			Destroy(gunem);
		} 

		Enemy deadEnemy = GetComponent<Enemy>();
		if(deadEnemy){

			if(TPSGameController.instance){
				TPSGameController.instance.enemies.Remove(deadEnemy);
			}

			deadEnemy.died = true;
			deadEnemy.SeeMyDeadBody();
			if(EnemySoundsManager.instance){
				int geberCount = EnemySoundsManager.instance.enemyGeberSounds.Length;
				if(geberCount > 0){
					int pickedEnemyGeberIndex = Random.Range(0,geberCount);
					AudioClip pickedGeber = EnemySoundsManager.instance.enemyGeberSounds[pickedEnemyGeberIndex];
					if(pickedGeber && TPSGameController.thePlayer && TPSGameController.thePlayer.mainCamera){
						// The clip plays at head height, 1.7 above the body. When the body is
						// farther than 20 units from the player camera, the point is pulled along
						// that line to 20 units, so a death 50 units away sounds from 20 units in
						// the same direction.
						Vector3 soundPosition = transform.position+(Vector3.up*1.7f);
						Vector3 soundPositionMax = soundPosition;
						Vector3 distanceAtoB = soundPosition - TPSGameController.thePlayer.mainCamera.transform.position;
						float distance = distanceAtoB.magnitude;
						if(distance>20.0f){
							distance = 20.0f;
							distanceAtoB = distanceAtoB.normalized*distance;
							soundPositionMax = TPSGameController.thePlayer.mainCamera.transform.position + distanceAtoB;
						}
						AudioSource.PlayClipAtPoint(pickedGeber, soundPositionMax);
					}
				}
			}

			// after an enemy dies, drop bullets and knives (if you may collect)
			if(TPSGameController.instance){
				if(TPSGameController.instance.enemiesDropBulletsMax > 0){
					// The integer Random.Range excludes its upper bound, so the +1 makes the
					// maximum reachable: min 2 and max 5 picks 2 to 5. A box spawns only if it
					// would carry bullets or stabbed knives.
					int bulletCountInABox = Random.Range(TPSGameController.instance.enemiesDropBulletsMin,TPSGameController.instance.enemiesDropBulletsMax+1);
					if(bulletCountInABox>0 || stabbedKnives>0){
						Vector3 dropPoint = transform.position;
						if(hitCenter){
							dropPoint = hitCenter.transform.position;
						}
						if(TPSGameController.instance.enemyDeathDropBox){
							GameObject bulletContainer = Instantiate (TPSGameController.instance.enemyDeathDropBox, dropPoint, new Quaternion());
							Collectable meColl = bulletContainer.GetComponent<Collectable>();
							if(meColl){
								meColl.bulletCount = bulletCountInABox;
								meColl.knifeCount = stabbedKnives;
							}
						}
					}
				}
				if(TPSGameController.instance.enemyHealthBoxDropProb>0.001f){
					// randomly decide on drop health pack
					float randomHealthProb = Random.Range(0.0f,1.0f);
					// A drop probability of 0.25 spawns a health pack on roughly one kill in four,
					// placed 1.8 units above the body.
					if(randomHealthProb<TPSGameController.instance.enemyHealthBoxDropProb){
						Vector3 dropPointHealth = transform.position+ new Vector3 (0.0f,1.8f,0.0f);
						if(TPSGameController.instance.enemyDropHealthBoxPrefab){
							GameObject healthContainer = Instantiate (TPSGameController.instance.enemyDropHealthBoxPrefab, dropPointHealth, new Quaternion());
							Collectable meHealthColl = healthContainer.GetComponent<Collectable>();
							if(meHealthColl){
								meHealthColl.bulletCount = 0;
								meHealthColl.knifeCount = 0;
								meHealthColl.healRate = TPSGameController.instance.enemyHealthBoxHealings;
							}
						}
					}
				}
				// earnings on Akce and Exper on kill
				if(TPSGameController.instance.akcePerKilledEnemy>0 || TPSGameController.instance.experPerKilledEnemy>0){
					if(SceneLoader.instance && SceneLoader.instance.isOnMainMap){
						if(TheGame.instance!=null){
							int earnedAkceOnKill = TPSGameController.instance.akcePerKilledEnemy;
							int earnedExperOnKill = TPSGameController.instance.experPerKilledEnemy;
							
							// if at the last GPG status request there was an ad failure then add less akce...
							if(GPGController.instance && GPGController.instance.isThereAnAdFailure){
								// The int cast truncates: 10 akce with a 0.3 reduction gives 7,
								// and 3 akce gives (int)2.1 = 2.
								earnedAkceOnKill = (int)((float)(earnedAkceOnKill)*(1.0f-TPSGameController.instance.adFailureAkceReductionRate));
								earnedExperOnKill = (int)((float)(earnedExperOnKill)*(1.0f-TPSGameController.instance.adFailureAkceReductionRate));
							}
							
							TheGame.instance.rewardedAkce+=earnedAkceOnKill;
							TheGame.instance.experience+=earnedExperOnKill;
							
							if(TPSGameController.thePlayer){
								TPSGameController.thePlayer.UpdateAkceText();
								TPSGameController.thePlayer.UpdateExperText();
								if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
									string informative = LocalizationManager.instance.GetLocalizedValue("assassin_killed")+"\n";
									if(earnedAkceOnKill>0){
										informative+="\n+"+TheGame.IntegerToString(earnedAkceOnKill)+" "+LocalizationManager.instance.GetLocalizedValue("akce_plural");
									}
									if(earnedExperOnKill>0){
										informative+="\n+"+TheGame.IntegerToString(earnedExperOnKill)+" "+LocalizationManager.instance.GetLocalizedValue("exper_plural");
									}
									TPSGameController.thePlayer.ShowRawText(informative);
								}
							}
						}
					}else{
						// in mission you earn Akce like the old times
						TPSGameController.instance.akceToEarnOnCompletion+=TPSGameController.instance.akcePerKilledEnemy;
						if(TPSGameController.thePlayer){
							TPSGameController.thePlayer.UpdateAkceText();
						}
					}
				}
			}
			// Each enemy death adds one to the score. If the player was aiming or throwing at this
			// object, the target is cleared and the matching animation flag is reset.
			if(TPSGameController.thePlayer){
				TPSGameController.thePlayer.score+=1;
				TPSGameController.thePlayer.ScoreUpdated();
				if(TPSGameController.thePlayer.knifeThrowTarget==this){
					// enemy died and it was a knife throw target, so I switch the target target to other stuff
					TPSGameController.thePlayer.knifeThrowTarget = null;
					if(TPSGameController.thePlayer.anim){
						TPSGameController.thePlayer.anim.SetBool("isThrowing", false);
					}
				}
				if(TPSGameController.thePlayer.meGunner && TPSGameController.thePlayer.meGunner.targetHittable == this){
					// enemy died and it was a gunner target, so I switch the target target to other stuff
					TPSGameController.thePlayer.meGunner.targetHittable = null;
					if(TPSGameController.thePlayer.anim){
						TPSGameController.thePlayer.anim.SetBool("isShooting", false);
					}
				}
			}
			Disposable disposeMe = GetComponent<Disposable>();
			if(disposeMe){
				disposeMe.isReadyToDispose = true;
				// disposeAfterTimeSec holds an absolute time, ten seconds from now, while the
				// Enemy component itself goes after five.
				disposeMe.disposeAfterTimeSec = Time.time+10.0f;
				if(TPSGameController.instance){
					TPSGameController.instance.disposables.Add(disposeMe);
				}
			}
			Destroy(deadEnemy, 5.0f);
		}else{
			Ally meAlly = GetComponent<Ally>();
			if(meAlly){
				if(TPSGameController.instance){
					TPSGameController.instance.allies.Remove(meAlly);
				}
				Destroy(meAlly, 5.0f);
				// Ally billboards are removed immediately, while the Ally component lingers for
				// five seconds.
				Billboard[] billboards = GetComponentsInChildren<Billboard>();
				for(int i=0;i<billboards.Length;i++){
					Destroy(billboards[i].gameObject);
				}
			}else if(!isPlayer){
				// Objects that are neither enemy, ally nor player are removed entirely.
				Destroy(gameObject);
			}
		}

		// During these five seconds isDead stays true, so further ReceiveDamage calls return true
		// without effect.
		Destroy(this, 5.0f);
		// any critical act at death
		ChildDestroyedOnDeath[] childDesOnDeath = GetComponentsInChildren<ChildDestroyedOnDeath>(true);
		foreach(ChildDestroyedOnDeath destroyee in childDesOnDeath){
			Destroy(destroyee.gameObject);
		}
		ChildEnabledOnDeath[] childEnOnDeath = GetComponentsInChildren<ChildEnabledOnDeath>(true);
		foreach(ChildEnabledOnDeath activee in childEnOnDeath){
			activee.gameObject.SetActive(true);
		}
		// any critical non-deadly act like opening the nest
		Triggerer[] allTrs = GetComponents<Triggerer>();
		foreach(Triggerer tr in allTrs){
			tr.Perform();
		}

		// Detaching keeps the corpse in place if its former parent moves or is destroyed.
		gameObject.transform.parent = null;
	}

	/// <summary>
	/// Scales the bar's x by the health ratio, clamping negatives to 0, and tints it from green to
	/// red. A ratio of 0.25 gives color (0.75, 0.25, 0).
	/// </summary>
	public void HealthUpdated(){
		float healthRatio = hitPoints/startingHitPoints;
		if(healthBarImage){
			RectTransform rectTr = healthBarImage.GetComponent<RectTransform>();
			if(rectTr){
				Vector3 healthLocalScale = rectTr.localScale;
				healthLocalScale.x = (healthRatio);
				if(healthLocalScale.x <0){
					healthLocalScale.x = 0;
				}
				rectTr.localScale = healthLocalScale;
			}else{
				Vector3 healthLocalScale = healthBarImage.transform.localScale;
				healthLocalScale.x = (healthRatio);
				if(healthLocalScale.x <0){
					healthLocalScale.x = 0;
				}
				healthBarImage.transform.localScale = healthLocalScale;
			}

			UnityEngine.UI.Image uiImage = healthBarImage.GetComponent<UnityEngine.UI.Image>();
			if(uiImage){
				uiImage.color = new Color (1.0f - healthRatio, healthRatio, 0);
			}else{
				SpriteRenderer spriteRend = healthBarImage.GetComponent<SpriteRenderer>();
				if(spriteRend){
					spriteRend.color = new Color (1.0f - healthRatio, healthRatio, 0);
				}
			}
		}
	}
}
