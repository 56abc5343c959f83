using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shooting is driven through Animator bools. ZUpdate only raises or clears "isShooting" and
/// "isReloading". The shot itself happens in BulletFired, and each reload step in OneReloadEnded.
/// </summary>
public class Gunner : MonoBehaviour {

	private Animator anim;				// Reference to the Animator component.
	public Firearm myGunAH;				// Reference to the gun.

	public GameObject gunBlow;			// The game object spawned when gun is fired.

	public Hittable targetHittable;	// Reference to Hittable to shoot.

	private float gunDamageReductionRateMax = 0.75f; // Maximum damage reduction rate passed on with each bullet.

	private Mover meMover;

	public float gunDamage = 10f;		// How much damage the gun inflicts on the target.
	public float gunRange = 10f;		// Maximum distance to look for an enemy.
	public float gunSoundRange = 80f;	// How far the gun sound goes

	public AudioClip fireSound;			// Sound of the gun being fired.
	public AudioClip reloadSound;			// Sound of a bullet being loaded.
	public AudioClip dryFireSound;		// Sound of the gun clicking with empty clip
	public AudioClip emptyClipSound;	// Sound of the gun clip fully empty

	public float fireRate = 1.5f;		// Delay after last fire for the next fire.
	/// <summary>
	/// Starts at 0, so the first shot waits until Time.time reaches fireRate. With fireRate 1.5,
	/// that is 1.5 s of game time.
	/// </summary>
	public float lastFireTime;			// For calculating the fire time from last fire

	private Hittable meHittable;		// Reference to own hittibility.
	private Ally meAlly;				// Reference to ally script

	private Enemy meEnemy;				// Reference to enemy script

	private ThirPersonCharacter meTPC;	// Reference to the player character, if I am the player

	public int clipSize = 6;			// The gun's clip size.
	public int bulletsInClip = 6;		// How many bullets has been loaded

	/// <summary>
	/// Values below 2 still load exactly one bullet per reload step, because the extra-bullet loop
	/// only runs above 1.
	/// </summary>
	public int bulletAddInAReload = 1;	// How many bullets are loaded in one reload step.

	/// <summary>
	/// Only values above zero add spread, and only for non-player gunners.
	/// </summary>
	public float missPerMeter = 0;		// Zero accuracy fires at exact angle towards the player object

	public float runningMissMultiplier = 3; // How much more a running character misses the target

	public int extraBulletCount = 12;	// How many more bullets there are to reload
	public int extraBulletCountMax = 12;	// Maximum number of extra bullets
	public GameObject extraBulletIndicator;	// Shows how many more bullets there are to reload
	public GameObject clipBulletIndicator;	// Shows how many bullets there are in the clip

	public bool amIThePlayer;		// Am I the player object

	void Start () {
		// Setting up the references.
		anim = GetComponent<Animator>();
		meHittable = GetComponent<Hittable>();      // Taking (my) hittable in case my target dies first

		ExtraBulletCountUpdated();
		ClipBulletCountUpdated();

		if(!anim){
			// if my my gun didn't have the anim
			anim = GetComponentInChildren<Animator> ();
		}

		meTPC = GetComponent<ThirPersonCharacter>();	// Am I the player
		if(meTPC){
			amIThePlayer = true;        // If I am the player, I have a TPC
		}

		meAlly = GetComponent<Ally>();	// Am I an ally
		meEnemy = GetComponent<Enemy>(); // Am I an enemy

		meMover = GetComponent<Mover>();    // My Hittable's Mover 

		// Start runs once per component, so these changes never compound. With the defaults, range
		// goes from 10 to 15 and fireRate from 1.5 to 0.75.
		if (meEnemy && StartupManager.isPC) {
			gunRange *= 1.5f;  // In PC, enemies can see better
			fireRate /= 2.0f;  // Enemies reload faster	
		}

	}

	/// <summary>
	/// ZUpdate is not a Unity message name, so it runs only when other code calls it.
	/// </summary>
	public void ZUpdate () {
		if (!meHittable) {
			return;
		}
		if (meHittable.isDead) {
			return;
		}

		// If the Gunner has a target...
		if (targetHittable) {
			
			Vector3 targetDir = (targetHittable.transform.position - transform.position);
			targetDir.y = 0;

			// Set the animator's isShooting parameter to the value.
			if (anim) {
				// With an empty clip, reloading is requested only while spare bullets remain, but
				// shooting is always turned off.
				if (bulletsInClip < 1) {
					if (extraBulletCount > 0) {
						anim.SetBool("isReloading", true);
					}
					anim.SetBool("isShooting", false);
				} else {
					// Example: lastFireTime 10 with fireRate 1.5 allows "isShooting" again from
					// Time.time 11.5.
					if (Time.time >= lastFireTime + fireRate) {
						// Only the player is held back by "isDipciking"; other gunners ignore it.
						if (!amIThePlayer || !anim.GetBool("isDipciking")) {
							// Sniper guy is busy getting our back
							if (myGunAH.gameObject.activeSelf) {
								anim.SetBool("isShooting", true); // Filthy Gunner is Shooting
							}
						}
						// Non-player gunners drop out of reloading as soon as they can fire with
						// bullets in the clip.
						if (!amIThePlayer) {
							anim.SetBool("isReloading", false);
						}

					}
					else {
						anim.SetBool("isShooting", false);
					}
				}
			}

		}
		else
		{
			// If I don't have a target, and the player clicked on the screen...
			if (amIThePlayer) {
				if (StartupManager.isPC || StartupManager.pcModeFiring) {
					// In PC, player fires only after single clicks
					if (meTPC && meTPC.clickedAPoint) {
						Vector3 targetDir = meTPC.lastClickedPoint - transform.position;
						targetDir.y = 0;

						// Set the animator's isShooting parameter to the value.
						if (anim) {
							if (bulletsInClip < 1 && !StartupManager.isPC && !StartupManager.pcModeFiring) {
								if (extraBulletCount > 0) {
									anim.SetBool("isReloading", true);
								}
								anim.SetBool("isShooting", false);
							} else {
								if (Time.time >= lastFireTime + fireRate) {
									if (!anim.GetBool("isDipciking") && !anim.GetBool("isReloading") && myGunAH.gameObject.activeSelf) {
										anim.SetBool("isShooting", true);
									}
								} else {
									anim.SetBool("isShooting", false);
								}
							}
						}
					}
				}
			}
			// A gunner without a target hands rotation back to its NavMesh agent.
			if (!amIThePlayer) {
				if (meEnemy && meEnemy.myAgent) {
					meEnemy.myAgent.updateRotation = true;
				}
			}

		}

	}


	/// <summary>
	/// The actual shot, including the timing gate, aim, line-of-sight checks, ammo, sound and
	/// animator reset. Whatever happens, targetHittable is cleared on exit, so each shot needs a
	/// fresh target.
	/// </summary>
	public void BulletFired () {
		if (!meHittable) {
			return;
		}
		if (meHittable.isDead) {
			return;
		}

		if (amIThePlayer) {
			if (meMover) {
				meMover.isCrippled = false; // Shot. Out with the crippling
				meMover.ClimbEnded ();
			}

			// The player uses a fixed 0.2 s guard here instead of fireRate.
			if (Time.time < lastFireTime + 0.2f) {
				return;   // Player might run directly to the enemy who will stop and fire before the gun is even shown
			}

			if (anim) {
				anim.SetBool ("isPullingGun", false); // Gun drawing animation should have been ended by now.
			}

			// Clearing targetHittable and clickedAPoint here makes the firing condition below
			// false. Only the "isShooting" reset and the end-of-method cleanup still run.
			if (myGunAH && !myGunAH.gameObject.activeSelf) {
				Debug.Log ("OOPS");			// Player canceled aiming right when shooting. Cancel the shooting.
				meTPC.clickedAPoint = false;
				targetHittable = null;
				meTPC.ClearEnemyLeftRight ();
				if (meMover) {
					meMover.StopTurningToTargetHittable ();
				}
				if (anim) {
					anim.SetBool ("isShooting", false);
				}
				meTPC.ShowNotification2 (null, "B_F gun n_a");
			}

		} else {
			if (Time.time < lastFireTime + fireRate) {
				return;  // Enemy didn't wait fire rate to fire again
			}
		}

		if (meMover) {
			meMover.StopTurningToTargetHittable ();
			meMover.isJumping = false;
		}

		// An empty clip still runs the whole sequence: facing the target, checking line of sight
		// and requesting a reload. It just fires nothing, plays the dry-fire sound and leaves the
		// clip count alone.
		bool isMuzzleFlashSuppressed = false;   // Fire pressed too fast when no bullets at the clip

		if (myGunAH && anim) {

			if (bulletsInClip < 1) {
				isMuzzleFlashSuppressed = true;
			}
			bool isPlayerFiringInPC = amIThePlayer && (StartupManager.isPC || StartupManager.pcModeFiring);

			// A non-player can never satisfy the second half, so past this point targetHittable is
			// non-null for non-players.
			if ((targetHittable != null && !targetHittable.isDead) || (isPlayerFiringInPC && meTPC && meTPC.clickedAPoint)) {

				Vector3 muzzle;

				// Decision to Fire variables
				bool canFireAtHittablePos = false;
				bool shotWillHit = false;
				// The default of 200 keeps the "closer than 1 m" overrides below from applying.
				// Only the enemy-body ray lowers it.
				float distanceTo = 200f; // Zero for harmless misses. Muzzle and char might collide.

				if (myGunAH.barrelTip) {
					muzzle = myGunAH.barrelTip.transform.position;
				} else {
					muzzle = myGunAH.transform.position;
				}

				Vector3 fireTargetAsVector;

				if (isPlayerFiringInPC && (targetHittable == null)) {
					// Player didn't aim at an enemy directly. 
					// Fire at where the click ray hits on the next collider (either the floor or wall)
					fireTargetAsVector = transform.position + Vector3.up * 2.2f;
					if (TPSGameController.thePlayer && TPSGameController.thePlayer.mainCamera) {
						// Player handles TPC camera, if any.
						fireTargetAsVector = TPSGameController.thePlayer.mainCamera.transform.position
						+ TPSGameController.thePlayer.mainCamera.transform.forward * 1000f;
					
						if (TPSGameController.thePlayer.crosshairImage) {
							Ray ray = TPSGameController.thePlayer.mainCamera.ScreenPointToRay (TPSGameController.thePlayer.crosshairImage.transform.position);
							RaycastHit hit;

							// Rays reach 1.4 times the gun range; with the default range of 10
							// that is 14 m.
							if (Physics.Raycast (ray, out hit, gunRange * 1.4f, LayerMask.GetMask ("EnemyBodiesLayer"))) {
								fireTargetAsVector = hit.point;

								canFireAtHittablePos = true; // Player clicked at a target, fire at it
								TPSGameController.thePlayer.lastClickedPoint = hit.point;

								// Gunner must look towards the fireTarget.
								if (meMover) {
									Vector3 targetDir = fireTargetAsVector - transform.position;
									targetDir.y = 0;
									meMover.SetLastLookRotation (Quaternion.LookRotation (targetDir));

									// Let's find the actual distance to the target game object's center
									Hittable hitHim = hit.collider.gameObject.GetComponentInParent<Hittable> ();
									if (hitHim && hitHim.hitCenter) {
										// Measured from the muzzle to the hit centre when there is
										// one. Otherwise it is measured from this object to the
										// hit collider's object origin.
										distanceTo = (muzzle - hitHim.hitCenter.transform.position).magnitude;
									} else {
										distanceTo = (transform.position - hit.collider.gameObject.transform.position).magnitude;
									}
									Debug.Log ("DİST: " + distanceTo);
								}
							}
							// If above ray didn't hit an enemy character, try the floor and walls.
							else if (Physics.Raycast (ray, out hit, gunRange * 1.4f, LayerMask.GetMask ("FloorLayer") | LayerMask.GetMask ("WallsLayer"))) {
								fireTargetAsVector = hit.point; // Fire at the floor or wall position.
								TPSGameController.thePlayer.lastClickedPoint = hit.point;

								// Gunner must look towards the fireTarget.
								if (meMover) {
									Vector3 targetDir = fireTargetAsVector - transform.position;
									targetDir.y = 0;
									meMover.SetLastLookRotation (Quaternion.LookRotation (targetDir));
								}
							}
						}
					}
				}
				// An enemy targeted, Gunner is shooting 
				else {
					fireTargetAsVector = targetHittable.transform.position;
					if (targetHittable.hitCenter) {
						// If the target has a key point, aim at that key point.
						fireTargetAsVector = targetHittable.hitCenter.transform.position;
					} 
					// Gunner must look towards the fireTarget.
					if (meMover) {
						Vector3 targetDir = fireTargetAsVector - transform.position;
						targetDir.y = 0;
						meMover.SetLastLookRotation (Quaternion.LookRotation (targetDir));
					}
				}


				if (amIThePlayer) {

					if (meTPC.eyeCenter) {
						// Also check if the line between fireTarg and Eye are both empty (will not accidentally kill innocents)
						if (isPlayerFiringInPC) {

							// Firing at the bullet target. Wall / floor / hittable target layer
							RaycastHit hit1;
							if (Physics.Raycast (meTPC.eyeCenter.transform.position, fireTargetAsVector - meTPC.eyeCenter.transform.position
								, out hit1, gunRange * 1.4f, LayerMask.GetMask ("FloorLayer") | LayerMask.GetMask ("WallsLayer")
								| LayerMask.GetMask ("EnemyBodiesLayer"))) {
								// The eye ray counts as reaching the target only if its first hit
								// lies within 0.1 m of the aim point. Any nearer hit means
								// something is in the way.
								Vector3 offFromTheTarg1 = hit1.point - fireTargetAsVector;
								float mag1 = offFromTheTarg1.magnitude;
								if (mag1 < 0.1f) {
									// Player attempts to shoot at the target
									if (canFireAtHittablePos) {
										// Also check the line from the muzzle to the target.
										RaycastHit hit2;
										if (Physics.Raycast (muzzle, fireTargetAsVector - muzzle
											, out hit2, gunRange * 1.4f, LayerMask.GetMask ("FloorLayer") | LayerMask.GetMask ("WallsLayer")
											| LayerMask.GetMask ("EnemyBodiesLayer"))) {
											Vector3 offFromTheTarg2 = hit2.point - fireTargetAsVector;
											float mag2 = offFromTheTarg2.magnitude;
											// Closer than 1 m, the muzzle ray can start inside the
											// enemy, so its result is overridden.
											if (mag2 < 0.1f || distanceTo < 1f) {
												// If player is shooting DEEP INTO the enemy, that is too close to be checked.
												shotWillHit = true;
												anim.SetBool ("isReloading", false);
											} else {
												// Line from the muzzle to the target is blocked.
												shotWillHit = false;
											}
										} else {
											shotWillHit = true; // Player doesn't care if the target allows his gun to be there.
										}
									} else {
										shotWillHit = true; // Can fire at ground
									}
								} else {
									// A blocked eye ray is still accepted when the clicked enemy
									// is within 1 m, or when the aim was at floor or wall.
									if (canFireAtHittablePos && distanceTo > 1f) {
										shotWillHit = false; // Something blocks the view to the target
									} else {
										// Player is shooting DEEP INTO the enemy, that is too close to be checked. Allow.
										shotWillHit = true;
									}
								}
							} else {
								shotWillHit = true;
							}
						} else {
							// Let's check if the target will be hit.
							RaycastHit hit1;
							if (Physics.Raycast (meTPC.eyeCenter.transform.position, fireTargetAsVector - meTPC.eyeCenter.transform.position
								, out hit1, gunRange * 1.4f, LayerMask.GetMask ("FloorLayer") | LayerMask.GetMask ("WallsLayer") 
								| LayerMask.GetMask ("BulletTargetLayer"))) {
								// Without PC-style firing, the player hits only if the first thing
								// the eye ray meets is on BulletTargetLayer.
								if (hit1.collider.gameObject.layer == LayerMask.NameToLayer ("BulletTargetLayer")) {
									shotWillHit = true;
									anim.SetBool ("isReloading", false);
								}
								else {
									// Bullet target blocked by ... 
								}
							} else {
								// Bullet target blocked by ...
							}

						}

						// If the target's key point can't be seen, try its upper visible point instead
						if (!shotWillHit) {
							// The upper-visible-point retry only applies to non-PC firing, and it
							// needs an enemy body to be the first thing hit.
							if (!isPlayerFiringInPC) {
								if (targetHittable && targetHittable.upperVisiblePoint) {
									fireTargetAsVector = targetHittable.upperVisiblePoint.transform.position;
									RaycastHit hit3;
									if (Physics.Raycast (meTPC.eyeCenter.transform.position, fireTargetAsVector - meTPC.eyeCenter.transform.position
										, out hit3, gunRange * 1.4f, LayerMask.GetMask ("FloorLayer") | LayerMask.GetMask ("WallsLayer")
										| LayerMask.GetMask ("EnemyBodiesLayer"))
										&& hit3.collider.gameObject.layer == LayerMask.NameToLayer ("EnemyBodiesLayer")) {
										shotWillHit = true;
										anim.SetBool ("isReloading", false);
									}
								} else {
									Debug.Log ("Target has no UpperVisiblePoint");
								}
							}
						}
					}

					anim.SetBool ("isJumping", false);

					// Show that there is no line of sight.
					if (!shotWillHit) {
						if (isPlayerFiringInPC) {
							if (meTPC.noSightImage) {
								meTPC.noSightImage.enabled = true;
							}
						} else {
							if (meTPC.noSightImage) {
								meTPC.noSightImage.enabled = true;
							}
						}
					}
				} else {
					shotWillHit = true;
					if (meEnemy && meEnemy.myAgent) {
						meEnemy.myAgent.updateRotation = true;   // Make sure enemy keeps facing the target
					}
				}

				// Ready to fire.
				if (shotWillHit) {
					if (!isMuzzleFlashSuppressed) {
						// The clip is decremented only when a bullet is really fired, so this path
						// never takes it below zero.
						bulletsInClip--;
					}
					if (amIThePlayer) {
						ClipBulletCountUpdated ();
					} else {
						// Non-players snap to face the target horizontally before firing.
						Vector3 targDir = targetHittable.transform.position - transform.position;
						targDir.y = 0;
						transform.forward = targDir;
					}
					// Enemy's accuracy
					if (missPerMeter > 0.0f && !amIThePlayer) {
						// Miss grows with the distance to the target
						float dist = (fireTargetAsVector - muzzle).magnitude;
						// Example: missPerMeter 0.02, distance 10 m and dodgeMultiplier 1 give
						// maxMiss 0.2. Each axis is then offset by up to ±0.2 m.
						float maxMiss = missPerMeter * dist * targetHittable.dodgeMultiplier;
						fireTargetAsVector += new Vector3 (UnityEngine.Random.Range (-maxMiss, maxMiss),
							UnityEngine.Random.Range (-maxMiss, maxMiss),	// Accuracy spreads to y as well (up and down)
							UnityEngine.Random.Range (-maxMiss, maxMiss));
						// This rescales the offset to exactly 1 m in the same direction. Example:
						// an aim point 0.5 m from the player centre, which is 1.5 m above the
						// player's position, moves out to 1 m.
						if (StartupManager.isNamazVar && meEnemy && TPSGameController.thePlayer) {
							// Keep the shot at least 1 meter from the center of the player.
							Vector3 playerCenter = TPSGameController.thePlayer.transform.position + Vector3.up * 1.5f;
							// If the shot passes too close to the player
							Vector3 towardsEnemyPath = fireTargetAsVector - playerCenter;
							float mag1 = towardsEnemyPath.magnitude;
							if (mag1 < 1.0f) {
								towardsEnemyPath /= mag1;
								fireTargetAsVector = playerCenter + towardsEnemyPath;
							}
						}
					}

					// Fire the bullet
					if (TPSGameController.instance) {
						if (isMuzzleFlashSuppressed) {
							// No bullets in the clip, nothing is fired.
						} else {
							TPSGameController.FireBullet (amIThePlayer, meAlly, meEnemy, muzzle, fireTargetAsVector
								, gunDamage, gunRange, gunDamageReductionRateMax, gunBlow, gunSoundRange);

							// Only real shots restart the fire-rate timer, so dry fires do not
							// delay the next attempt.
							lastFireTime = Time.time;

							if (amIThePlayer) {
								// Noise gathers enemys attention
								TPSGameController.instance.RaiseSoundAlarm (muzzle, gunSoundRange, 
									TPSGameController.SOUNDALARM_TYPE_GUNFIRE);
								// Played right after the last bullet leaves the clip.
								if (bulletsInClip < 1 && emptyClipSound) {
									// No more bullets in the clip
									AudioSource.PlayClipAtPoint (emptyClipSound, muzzle);
								}

							}
						}
						// Shooting ended
						if (amIThePlayer && anim) {
							anim.SetBool ("isJumping", false);
						}
					} else {
						Debug.Log ("TPSGameController instance is missing");
					}


					if (meMover) {
						meMover.enemyToTheLeft = false;
						meMover.enemyToTheRight = false;
						anim.SetBool ("enemyToTheRight", false);
						anim.SetBool ("enemyToTheLeft", false);
					}
					if (isMuzzleFlashSuppressed) {
						if (dryFireSound) {
							if (myGunAH) {
								AudioSource.PlayClipAtPoint (dryFireSound, myGunAH.transform.position);
							} else {
								AudioSource.PlayClipAtPoint (dryFireSound, transform.position);								
							}
						}
						if (extraBulletCount > 0) {
							anim.SetBool ("isReloading", true);
						}
					} else {
						if (fireSound) {
							float mVol = 1.0f;

							if (amIThePlayer) {
								// Player's gun plays through its own audio source
								if (meTPC.gunAudioSource) {
									// The player's shot is played at 0.2 volume through the
									// character's own source. Other gunners use full volume at the
									// muzzle.
									meTPC.gunAudioSource.PlayOneShot (fireSound, 0.2f);
								}
							} else {
								// Play the gun shot clip at the muzzle.
								AudioSource.PlayClipAtPoint (fireSound, muzzle, mVol);
							}
						}
					}
				}
			}
			// Shot ended, stop shooting
			if (anim) {
				// This always clears the flag, so the animation cannot keep firing without a new
				// request.
				anim.SetBool ("isShooting", false); // to prevent infinite shooting
			}
		} 
		targetHittable = null;  // Shooting ended, reset the aim.
		if (amIThePlayer) {
			if (StartupManager.isPC || StartupManager.pcModeFiring) {
				if (meTPC) {
					meTPC.clickedAPoint = false;
				}
			}
		}
	}


	// After a shot animation has ended
	public void OneShotEnded () {
		
	}

	// After a reload animation has ended by animation event
	public void OneReloadEnded () {
		if (!anim) {
			return;
		}

		// This only clears the flag; the bullet below is still loaded on this step.
		if (amIThePlayer && myGunAH && !myGunAH.gameObject.activeSelf) {
			// To prevent not able to shoot after a long reload.
			anim.SetBool ("isReloading", false);
		}

		if (bulletsInClip < clipSize) {
			if (extraBulletCount > 0) {
				// One bullet is always loaded first. Extra bullets per step then follow, each one
				// limited by the spare count and the clip size. Example: with 3 per step, a clip
				// of 4/6 and 5 spare, the result is 6/6 with 3 spare.
				bulletsInClip += 1;
				if (reloadSound) {
					if (myGunAH) {
						AudioSource.PlayClipAtPoint (reloadSound, myGunAH.transform.position);
					} else {
						AudioSource.PlayClipAtPoint (reloadSound, transform.position);						
					}
				}

				if (bulletsInClip > clipSize) {
					bulletsInClip = clipSize;
				}
				extraBulletCount -= 1;

				if (bulletAddInAReload > 1) {
					// 2 or 3
					for (int i = 2; i <= bulletAddInAReload; i++) {
						if (extraBulletCount > 0 && bulletsInClip < clipSize) {
							bulletsInClip++;
							extraBulletCount -= 1;
						}
					}
				}

				if (amIThePlayer) {
					if (StartupManager.isPC || StartupManager.pcModeFiring) {
						// Player should press fire again to aim after reloading
						anim.SetBool("isShooting", false);
						if (meTPC) {
							meTPC.clickedAPoint = false;
						}
					}

					// Example: at 2/6 with 3 spare, 3 are moved at once, giving 5/6 with 0 spare.
					if (Time.timeScale < 0.9f) {
						// Slow motion: fill clip after the animation has ended.
						int bulletsInClipNeeds = clipSize - bulletsInClip;
						if (bulletsInClipNeeds > 0) {
							int bulletsToDeposit = bulletsInClipNeeds;
							if (extraBulletCount < bulletsToDeposit) {
								bulletsToDeposit = extraBulletCount;
							}
							bulletsInClip += bulletsToDeposit;
							extraBulletCount -= bulletsToDeposit;
						}
					}

					// The on-screen counters are refreshed here only for the player.
					if (extraBulletIndicator) {
						Text textie = extraBulletIndicator.GetComponent<Text>();
						if (textie) {
							textie.text = TheGame.IntegerToString(extraBulletCount);
						}
					}
					if (clipBulletIndicator) {
						Text textie = clipBulletIndicator.GetComponent<Text>();
						if (textie) {
							textie.text = TheGame.IntegerToString(bulletsInClip);
						}
					}
					if (meTPC) {
						if ((targetHittable != null) || meTPC.clickedAPoint) {
							// Reloading stops the player, must rebuild his left-right animations.
							meTPC.SetTheTurnSide ();
						}
					}
				}
			}
		}
		// Reloading stops when the clip is full, when spares run out, or when the player has a
		// target.
		if (bulletsInClip >= clipSize) {
			anim.SetBool("isReloading", false);
		}
		if (extraBulletCount < 1) {
			anim.SetBool("isReloading", false);
		}
		if (amIThePlayer) {
			if (targetHittable) {
				anim.SetBool("isReloading", false);
			}
		}

	}

	// Update extra bullet count on the UI
	public void ExtraBulletCountUpdated() {
		if (extraBulletIndicator) {
			Text textie = extraBulletIndicator.GetComponent<Text>();
			if (textie) {
				textie.text = TheGame.IntegerToString(extraBulletCount);
			}
		}
	}

	// Update clip bullet count on the UI
	public void ClipBulletCountUpdated() {
		if (clipBulletIndicator) {
			Text textie = clipBulletIndicator.GetComponent<Text>();
			if (textie) {
				textie.text = TheGame.IntegerToString(bulletsInClip);
			}
		}

	}


}
