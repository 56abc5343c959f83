/*
 * Drives the player character: it turns keyboard, mouse, touch and on-screen button input into
 * movement destinations, aiming, gun targets, knife throws and melee swings for the Mover, Gunner
 * and Animator found on this GameObject, and keeps HUD buttons, notifications, the map camera and
 * the pause panels in step. Awake registers the instance as TPSGameController.thePlayer and sets
 * the StartupManager platform flags. Start applies TheGame.instance progress and schedules Spawn,
 * and Update then runs the per-frame input paths. On-screen button handlers set
 * willCancelASingleTap so the press that hit a button is swallowed by the next SingleTap; keyboard
 * shortcuts clear it again after calling the same handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class ThirPersonCharacter : MonoBehaviour {
	/// <summary>
	/// Screen position and unscaled time of the last left mouse press on PC; the release in Update
	/// compares against both to decide whether the click was a short, nearly still tap.
	/// </summary>
	Vector3 lastMouseLeftDownPos;
	float lastMouseDownTime;
	
	/// <summary>
	/// Holder of the knife models for the pouch matching TheGame.instance.knifePouchLevel, picked
	/// in Start; UpdateKnifeSet shows one model per knife not in hand. Stays null when no pouch
	/// entry matches the level.
	/// </summary>
	KnifeSetHolder knifeSetHolder;
	
	public AudioSource gunAudioSource;
	
	/// <summary>
	/// Cleared in Awake when the map button starts inactive, and by DisableMapButton and
	/// PlayerDied; the PC Map key toggles map mode only while this is true.
	/// </summary>
	private bool isMapEnabled = true;
	
	/// <summary>
	/// World point hit by the crosshair ray on the last PC-style click that had ammo;
	/// SetTheTurnSide turns toward it when the Gunner has no targetHittable.
	/// </summary>
	public Vector3 lastClickedPoint = Vector3.zero;
	
	/// <summary>
	/// Added to enemyClosenessTreshold once per quick-sighting level in Start, e.g. level 2 gives 2
	/// + 2 * 5 = 12 units.
	/// </summary>
	public static float quickSightingRangePerLevel = 5f;
	
	/// <summary>
	/// Slow-motion tuning: uses per minute and duration in seconds are base plus level times the
	/// per-level value, set in Start. Level 2 gives 0.25 + 2 * 0.5 = 1.25 uses per minute, a 48
	/// second lock in SlowButtonClicked, and 3 + 2 * 1 = 5 seconds of slow motion.
	/// </summary>
	public static float concentrationBaseUPM = 0.25f;
	public static float concentrationUPMPerLevel = 0.5f;
	public static float concentrationBaseDuration = 3f;
	public static float concentrationDurationPerLevel = 1f;
	
	/// <summary>
	/// isGunDisabled is checked by the PC aim path and GunSelectButtonClicked, isKnifeDisabled by
	/// KnifeSelectButtonClicked; isJumpDisabled is only written here, by DisableJumpButton and
	/// EnableJumpButton.
	/// </summary>
	public bool isGunDisabled;
	public bool isKnifeDisabled;
	public bool isJumpDisabled;
	
	/// <summary>
	/// Fog setting captured in Start so ExitMapMode can restore it after EnterMapMode turned fog
	/// off.
	/// </summary>
	private bool isFogEnabledOnStart;
	
	/// <summary>
	/// True after a PC-style click on a point within gun range while ammo remains; it turns the
	/// crosshair red in Update and lets SetTheTurnSide use lastClickedPoint. Cleared on switching
	/// to the knife, on a cancelled empty-clip click, and when riding forces a dismount.
	/// </summary>
	public bool clickedAPoint = false;
	
	/// <summary>
	/// mayScrollCam lets Update feed mouse axes into the follower camera on PC; StartScroll sets it
	/// and StopScroll clears it. willCancelAScroll is re-armed by StartScroll: while set, deltas
	/// under 10 on both axes pass, the first larger delta is dropped and the flag cleared, after
	/// which every delta passes.
	/// </summary>
	private bool mayScrollCam;
	private bool willCancelAScroll = true;
	
	/// <summary>
	/// When set, Spawn keeps full hit points and records 1 as the starting ratio instead of
	/// applying TheGame.instance.lastHealthRatio.
	/// </summary>
	public bool discardLastHealthRatio = false;
	
	public GameObject namazIndicator;
	
	public AudioClip abdestSoundClip;
	
	public bool willFillHealth;
	
	/// <summary>
	/// Health ratio the player entered the scene with, written by Spawn; RestartSureButtonClicked
	/// restores it so a restart does not keep damage taken since spawning. Keeps 0.1 if Spawn had
	/// no Hittable or no TheGame.instance.
	/// </summary>
	private float startingHealthRatio = 0.1f;
	
	public Text subtitleText;
	
	/// <summary>
	/// Copied from TheGame.instance.rewardedAkce in Start when positive; ShowRewardText builds its
	/// notification from it.
	/// </summary>
	private int akceFromLastRewardedVideo;
	
	/// <summary>
	/// Set by GetToLoadingMode and never cleared in this class; once set, GoToMissionButtonClicked
	/// returns at once, so a second scene load cannot start from that button.
	/// </summary>
	private bool loadingModeInitiated;
	
	/// <summary>
	/// Moved to eyeCenter each FixedUpdate and destroyed in PlayerDied.
	/// </summary>
	public GameObject gafa;
	
	/// <summary>
	/// Pouch models indexed by level minus one: Start activates only the entry at TheGame.instance
	/// level - 1, so level 0 shows none.
	/// </summary>
	public GameObject    [] bulletPouches;
	public GameObject    [] knifePouches;
	/// <summary>
	/// While false, Update re-enables the sprint button every frame.
	/// </summary>
	public bool isSprinting;
	
	/// <summary>
	/// Destroyed by Spawn when the scene starts at a recorded position.
	/// </summary>
	public GameObject objectToRemoveIfPositionRecorded;
	/// <summary>
	/// Points along the current move direction, or the body forward when idle; SetTheTurnSide
	/// measures target angles from it when it exists.
	/// </summary>
	public GameObject movementIndicator;
	
	/// <summary>
	/// lastRidingHorse is the horse ridden or recorded before; horseToDestroyOnDestroy is the horse
	/// brought in by Spawn or GoToRecordedPosition, which OnDestroy destroys unless it is carried
	/// into the next scene.
	/// </summary>
	public RideableHorse lastRidingHorse;
	
	public RideableHorse horseToDestroyOnDestroy;
	/// <summary>
	/// Field of view Update eases the main camera toward; while riding Update sets it to 60 plus
	/// the capped horse speed.
	/// </summary>
	public float targetedCameraAngle = 60f;
	
	/// <summary>
	/// Seconds until slow motion may be used again, set by SlowButtonClicked; the PC Slow key needs
	/// it below 1.
	/// </summary>
	public int timeToUnlockSlowButton;
	private float slowUsagePerMinute = concentrationBaseUPM;
	private float slowDuration = concentrationBaseDuration;
	
	public Text slowTimeText;
	
	public RideableHorse ridingHorse;
	/// <summary>
	/// Distance under which a target counts as close and sets the enemyClose animator bool; starts
	/// at 2 and grows with quick-sighting level.
	/// </summary>
	private float enemyClosenessTreshold = 2f;
	
	/// <summary>
	/// Knife throw tuning: range grows by 5 per knife skill level in Start; damage and speed are
	/// handed to the spawned Knife in ThrowSwingEnded.
	/// </summary>
	private float knifeThrowRange = 15f;
	private float knifeThrowDamage = 1551f;
	private float knifeThrowVelocity = 80f;
	
	/// <summary>
	/// Knives carried and the cap; Start adds knifePouchLevel * knifeIncreasePerPouchLevel to both.
	/// </summary>
	public int knifeCount = 6;
	public int knifeCountMax = 6;
	
	/// <summary>
	/// Input magnitude from which movement switches from walk to run and the horse from rahvanSpeed
	/// to maxSpeed; e.g. a stick at (0.5, 0.5) has magnitude about 0.71 and walks.
	/// </summary>
	private float joystickRunLimit = 0.75f;
	
	public GameObject mapTargetPrefab;
	
	public GameObject [] pistols;
	public GameObject [] pistolsAtHolster;
	
	public GameObject myGunAtHolster;
	
	/// <summary>
	/// Length of the screen rays SingleTap uses to pick targets.
	/// </summary>
	private float camRayLength = 200f;
	
	/// <summary>
	/// Longest press, in seconds, that still counts as a tap for both mouse and touch.
	/// </summary>
	private float singleTapTimeMax = 0.25f;
	
	public GameObject akceUI;
	public Text akceText;
	public Text akceToGetText;
	public Text akcePenaltyText;
	
	public GameObject experUI;
	public Text experText;
	public Text experToGetText;
	public Text experPenaltyText;
	
	public GameObject intelUI;
	public Text intelText;
	
	public bool isMissionFailed;
	
	public List<Civilian> civilians;
	
	public GameObject armature;
	public GameObject skin;
	
	public MissionStarter lastActivatedMissionStarter;
	
	public GameObject compassTargetMapMark;
	
	public Camera mapCamera;
	public Button mapButton;
	public Camera mainCamera;
	
	public GameObject playerControlPanel;
	
	/// <summary>
	/// View modes: map mode swaps to mapCamera and routes taps and drags to the map; eye mode zooms
	/// to 15 degrees, hides the body and quarters every look delta.
	/// </summary>
	public bool isOnMapMode;
	public bool isOnEyeMode;
	
	public Sprite crouchButtonSprite;
	public Sprite standButtonSprite;
	public Button crouchButton;
	
	public Button slowButton;
	
	
	public bool disableDipcikOnStart;
	
	/// <summary>
	/// Set in Start when the last entered scene path is exactly the tutorial scene.
	/// </summary>
	private bool isTutorial;
	
	/// <summary>
	/// Set by PlayerDied; keeps the horse at rahvanSpeed and caps the riding field of view as for
	/// walking.
	/// </summary>
	public bool runDisabled;
	
	/// <summary>
	/// One-shot flag: button handlers set it so the next SingleTap, caused by the same press,
	/// returns without acting and clears it.
	/// </summary>
	public bool willCancelASingleTap = false;
	
	public GameObject theCompass;
	
	/// <summary>
	/// While set, Update shows theCompass and points it at this target; MarkCompassTargetOnMap
	/// places the map mark over it.
	/// </summary>
	public CompassTarget compassTarget;
	
	/// <summary>
	/// Hittable chosen for the pending knife throw; set when the isThrowing animation starts and
	/// cleared at the end of ThrowSwingEnded.
	/// </summary>
	public Hittable knifeThrowTarget;
	
	/// <summary>
	/// isOnKnifeMode makes taps throw instead of shoot and lets Weapon Switch toggle back to the
	/// gun.
	/// </summary>
	public bool isOnCrouchMode;
	public bool isOnKnifeMode;
	
	public GameObject pauserMainPanel;
	public GameObject exitSurePanel;
	public GameObject restartSurePanel;
	
	public GameObject pauserMessagePanel;
	
	public GameObject timeUpPanel;
	
	public GameObject myKnife;
	
	public GameObject thrownKnife;
	
	public GameObject eyeCenter;
	
	/// <summary>
	/// Melee hit: every living dipcikable enemy whose hitCenter is within dipcikHitRange of the gun
	/// when DipcikSwingEnded runs takes dipcikDamage.
	/// </summary>
	public float dipcikHitRange = 1f;
	public float dipcikDamage = 100f;
	
	public Joystick joystick;
	
	public Animator anim;
	private Rigidbody playerRigidBody;
	public Gunner meGunner;
	private Hittable meHittable;
	
	public Image crosshairImage;
	
	public Button eyeButton;
	
	public Button sprintButton;
	
	public Button goToMissionButton;
	public Button knifeButton;
	public Button gunButton;
	public Button dipcikButton;
	public Button reloadButton;
	public Button jumpButton;
	public Button pauserButton;
	
	public Image knivesImage;
	public Image outOfRangeImage;
	public Image noSightImage;
	public Image hurtImage;
	public Image reloadWarnerImage;
	public Image barnahImage;
	public Text knifeCountText;
	public Button stabButton;
	public Image aimImage;
	public Button runButton;
	public Button walkButton;
	public Button autoFireButton;
	public Image pauserMessageImage;
	
	/// <summary>
	/// While set, Update keeps barnahImage over TPSGameController.instance.closestEnemyForBarnah.
	/// </summary>
	public bool isShowingClosestEnemyWithBarnah;
	
	public GameObject scoreUIObject;
	public Text scoreText;
	public int score = 0;
	public Text pauserMessageText;
	public Text notificationText;
	public Text notificationText2;

	public Mover meMover;
	/// <summary>
	/// Drag distance of touch 0 and touch 1 since each began, summed in screen widths; a release
	/// under 0.025 counts as a tap.
	/// </summary>
	float totalMove = 0f;
	float totalMove1 = 0f;
	
	/// <summary>
	/// Time.time when each touch began, used by the tap test when that finger lifts.
	/// </summary>
	float touch0startTime;
	float touch1startTime;
	
	Touch firstTouch;
	Touch secondTouch;
	
	public AudioClip dipcikSwingClip;
	public AudioClip dipcikHitClip;
	public AudioClip knifeStabClip;
	public ThirdPersonFollowerCam followerCam;
	
	/// <summary>
	/// Last pointer position and whether a drag is in progress; the first frame of a drag only sets
	/// scrolling so a delta is never taken from a stale position.
	/// </summary>
	Vector3 previousMousePos = new Vector3();
	bool scrolling = false;
	
	Vector3 previousMousePos1 = new Vector3();
	bool scrolling1 = false;
	/// <summary>
	/// Finger spacing from the previous pinch frame, or -2 when no pinch is running, so the first
	/// pinch frame only records a distance.
	/// </summary>
	float previousDistOfTwoFingers = -2f;
	
	public GameObject loadingWheel;
	
	/// <summary>
	/// Runs before Start: registers this instance as TPSGameController.thePlayer, works out the
	/// StartupManager platform flags, sizes the joystick and adapts the HUD to PC or touch.
	/// </summary>
	void Awake(){
		TPSGameController.thePlayer = this;
		if(Application.platform == RuntimePlatform.OSXEditor ||
		   Application.platform == RuntimePlatform.LinuxEditor  ||
		   Application.platform == RuntimePlatform.WindowsEditor
		){
			// Editor builds are flagged so the mouse and key paths in Update also run in the
			// editor.
			StartupManager.isEditor = true;
		}
		
		// Desktop and WSA players count as PC, except in the editor with noPC set, which keeps the
		// editor on the touch layout.
		if(!StartupManager.isPC){
			if(Application.platform == RuntimePlatform.OSXEditor ||
		    Application.platform == RuntimePlatform.OSXPlayer ||
		    Application.platform == RuntimePlatform.WindowsEditor ||
		    Application.platform == RuntimePlatform.WindowsPlayer ||
		    Application.platform == RuntimePlatform.LinuxPlayer ||
		    Application.platform == RuntimePlatform.LinuxEditor ||
		    Application.platform == RuntimePlatform.WSAPlayerARM ||
		    Application.platform == RuntimePlatform.WSAPlayerX64 ||
		    Application.platform == RuntimePlatform.WSAPlayerX86	
			){
				if(StartupManager.noPC && StartupManager.isEditor){
				}else{
				StartupManager.isPC = true;
				}
			}
		}
		
		if(joystick){
			// Joystick range scales with screen height from 120 at 720 pixels, e.g. a 1080 pixel
			// height gives 180.
			joystick.MovementRange = (int)((float)120*((float)Screen.currentResolution.height/720f));
		}
		
		if(myGunAtHolster){
			myGunAtHolster.gameObject.SetActive(false);
		}
		// A map button that starts inactive in the scene disables map mode for the PC Map key as
		// well.
		if(mapButton && !mapButton.isActiveAndEnabled){
			isMapEnabled = false;
		}
		
		// PC uses keys for these actions, so their on-screen buttons are hidden.
		if(StartupManager.isPC){
			if(mapButton){
				mapButton.gameObject.SetActive(false);
			}
			if(pauserButton){
				pauserButton.gameObject.SetActive(false);
			}if(jumpButton){
				jumpButton.gameObject.SetActive(false);
			}
			
			if(eyeButton){
				eyeButton.gameObject.SetActive(false);
			}
			
			if(sprintButton){
				sprintButton.gameObject.SetActive(false);
			}
			
			if(crouchButton){
				crouchButton.gameObject.SetActive(false);
			}
			
			if(dipcikButton){
				dipcikButton.gameObject.SetActive(false);
			}
			
			// On PC the sprites of the gun and knife select buttons are swapped.
			if(knifeButton && gunButton && knifeButton.image && gunButton.image){
				var gkImg = gunButton.image.sprite;
				gunButton.image.sprite = knifeButton.image.sprite;
				knifeButton.image.sprite = gkImg;
			}
		}else{
			if(!crosshairImage){
				
			}else{
				// On touch without pcModeFiring the crosshair is hidden; Update shows it again
				// only when pcModeFiring is on.
				if(StartupManager.pcModeFiring){
					
				}else{
				crosshairImage.gameObject.SetActive(false);
				}
			}
		}
		
	}

	// Use this for initialization
	void Start () {
	
		// Start hides HUD pieces, caches components, applies TheGame.instance progress (pouches,
		// skills, toggles) to counts and buttons, and schedules Spawn; the PC cursor locked here
		// is released by StopScroll and OnDestroy.
		if(StartupManager.isPC){
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
			
		}
		
		if(intelUI && !StartupManager.isIntellingActive && !StartupManager.isTester){
			intelUI.SetActive(false);
		}
		isFogEnabledOnStart = RenderSettings.fog;
		
		// mayScrollCam stays false until this runs half a second later, so no mouse delta turns
		// the camera during scene start.
		Invoke("StartScroll",0.5f);
		mainCamera = Camera.main;
		
		if(TheGame.instance != null 
		&& TheGame.instance.lastEnteredSceneFileName != null
		&& TheGame.instance.lastEnteredSceneFileName.Equals("Scenes/TutorialScene")
		){
			isTutorial = true;
		}
		
		if(pauserMainPanel){
			pauserMainPanel.SetActive(false);
		}
		
		if(exitSurePanel){
			exitSurePanel.SetActive(false);
		}
		if(restartSurePanel){
			restartSurePanel.SetActive(false);
		}
		
		if(pauserMessagePanel){
			pauserMessagePanel.SetActive(false);
		}
		if(StartupManager.isNamazVar){
			if(namazIndicator){
				namazIndicator.SetActive(true);
			}
		}else{
			if(namazIndicator){
				namazIndicator.SetActive(false);
			}
		}
		if(subtitleText){
			subtitleText.text = string.Empty;
			// When a waiting room controller exists it writes its console lines to this subtitle
			// text, starting with its last message.
			if(WaitingRoomController.instance){
				WaitingRoomController.instance.lobbyOutput = subtitleText;
				subtitleText.text = WaitingRoomController.instance.lastConsoleMessage;
			}
		}
		if(loadingWheel){
			loadingWheel.SetActive(false);
		}
		playerRigidBody = GetComponent<Rigidbody>();
		meMover = GetComponent<Mover>();
		// The Animator may sit on a child model; it is looked up there when the root has none.
		anim = GetComponent<Animator>();
		if(!anim){
			anim = GetComponentInChildren<Animator>();
		}
		if(!anim){
			Debug.Log("No Animator");
		}
		meGunner = GetComponent<Gunner>();
		meHittable = GetComponent<Hittable>();
		
		if(!followerCam){
			// Needs mainCamera set when no followerCam was assigned in the scene.
			followerCam = mainCamera.GetComponent<ThirdPersonFollowerCam>();
		}
		
		// The gun starts selected, so its select button is hidden until the knife is chosen.
		if(gunButton){
			gunButton.enabled = false;
			if(gunButton.image){
				
				gunButton.image.enabled = false;
			}
		}
		
		if(knivesImage){
			knivesImage.enabled = false;
		}
		if(outOfRangeImage){
			outOfRangeImage.enabled = false;
		}
		if(noSightImage){
			noSightImage.enabled = false;
		}
		
		if(reloadWarnerImage){
			reloadWarnerImage.enabled = false;
		}
		
		if(hurtImage){
			hurtImage.enabled = false;
		}
		
		if(barnahImage){
			barnahImage.enabled = false;
		}
		
		if(knifeCountText){
			knifeCountText.enabled = false;
			knifeCountText.text = TheGame.IntegerToString(knifeCount);
		}
		
		if(myKnife){
			myKnife.SetActive(false);
		}else{
			Debug.Log("No MYKNifE");
		}
		
		if(TheGame.instance != null){
			
			// Kept for ShowRewardText.
			if(TheGame.instance.rewardedAkce > 0){
				akceFromLastRewardedVideo = TheGame.instance.rewardedAkce;
				
				
			}
			
			// runWalkToggle off hides both run and walk buttons; on, play starts in run-only mode
			// with the walk button shown to switch to walking.
			if(!TheGame.instance.runWalkToggle){
				if(runButton){
					runButton.enabled = false;
					if(runButton.image){
						runButton.image.enabled = false;
					}
				}
				
				if(walkButton){
					walkButton.enabled = false;
					if(walkButton.image){
						
						walkButton.image.enabled = false;
					}
				}
			}else{
				if(runButton){
					runButton.enabled = false;
					if(runButton.image){
						runButton.image.enabled = false;
					}
				}
				
				if(walkButton){
					walkButton.enabled = true;
					if(walkButton.image){
						
						walkButton.image.enabled = true;
					}
				}
				
				if(meMover){
					meMover.runOnly = true;
					meMover.walkOnly = false;
				}
			}
			
			if(!TheGame.instance.autoAim){
				if(autoFireButton){
					autoFireButton.enabled = false;
					if(autoFireButton.image){
						
						autoFireButton.image.enabled = false;
					}
				}
			}
			
			// Pouch entries are indexed from level 1: level 2 activates knifePouches[1] and takes
			// its KnifeSetHolder, every other entry is hidden.
			for(int i = 0;i<knifePouches.Length;i++){
				if(knifePouches[i]){
					if(TheGame.instance.knifePouchLevel == i+1){
						knifePouches[i].SetActive(true);
						knifeSetHolder = knifePouches[i].GetComponent<KnifeSetHolder>();
					}else{
						knifePouches[i].SetActive(false);
					}
				}
			}
			
			for(int i = 0;i<bulletPouches.Length;i++){
				if(bulletPouches[i]){
					if(TheGame.instance.bulletPouchLevel == i+1){
						bulletPouches[i].SetActive(true);
					}else{
						bulletPouches[i].SetActive(false);
					}
				}
			}
			
			// Each pouch level adds knifeIncreasePerPouchLevel to both count and cap, e.g. at 3
			// per level, level 2 turns 6 into 12.
			knifeCount += TheGame.instance.knifePouchLevel*StartupManager.knifeIncreasePerPouchLevel;
			knifeCountMax += TheGame.instance.knifePouchLevel*StartupManager.knifeIncreasePerPouchLevel;
			
			// Refreshes the count text and enables the knife button now that the count is final.
			KnifeCountUpdated();
			
			if(meGunner){
				meGunner.extraBulletCount += TheGame.instance.bulletPouchLevel*StartupManager.bulletIncreasePerPouchLevel;
				meGunner.extraBulletCountMax += TheGame.instance.bulletPouchLevel*StartupManager.bulletIncreasePerPouchLevel;
				
				if(StartupManager.isPC){
					// On PC the bullet reserve, pouch bonus included, is multiplied by
					// pcAmmoMultiplier.
					meGunner.extraBulletCount *= StartupManager.pcAmmoMultiplier; 
					meGunner.extraBulletCountMax *= StartupManager.pcAmmoMultiplier;
				}
				
				meGunner.ExtraBulletCountUpdated();
			}
			
			// Knife skill adds 5 units of throw range per level, e.g. level 3 gives 15 + 15 = 30.
			knifeThrowRange += (float)TheGame.instance.knifeSkillLevel*5f;
			
			if(TheGame.instance.quickSightingSkillLevel > 0){
				enemyClosenessTreshold += (float)TheGame.instance.quickSightingSkillLevel * quickSightingRangePerLevel;
			}
			
			if(TheGame.instance.concentrationSkillLevel > 0){
				slowUsagePerMinute = concentrationBaseUPM + ((float)TheGame.instance.concentrationSkillLevel) * concentrationUPMPerLevel;
				slowDuration = concentrationBaseDuration + ((float)TheGame.instance.concentrationSkillLevel) * concentrationDurationPerLevel; // one more sec per skill level
			}else{
				// Without concentration skill the slow button is disabled and the PC Slow key is
				// ignored in Update.
				DisableSlowButton();
			}
			
			// Eye mode needs zoom skill level 1 or more.
			if(TheGame.instance.zoomSkillLevel < 1){
				DisableEyeButton();
			}else{
				EnableEyeButton();
			}
			
			if(TheGame.instance.fastReloadSkillLevel > 0 && meGunner){
				
				// Each fast-reload level adds one to the Gunner's bulletAddInAReload.
				meGunner.bulletAddInAReload += TheGame.instance.fastReloadSkillLevel;
				
			}
			
			// The sprint button is hidden without sprint skill; the PC Sprint key still calls
			// SprintButtonClicked.
			if(TheGame.instance.sprintSkillLevel < 1){
				if(sprintButton){
					sprintButton.gameObject.SetActive(false);
				}
			}
		}
		
		// The compass starts hidden without a target; Update toggles it from then on.
		if(theCompass && !compassTarget){
			theCompass.SetActive(false);
		}
		
		// The knife button stays hidden when no knives remain after the pouch bonus.
		if(knifeButton && knifeCount < 1){
			knifeButton.enabled = false;
			if(knifeButton.image){
			
				knifeButton.image.enabled = false;
			}
		}
		
		
			if(disableDipcikOnStart){
				if(dipcikButton){
					dipcikButton.enabled = false;
					if(dipcikButton.image){
			
						dipcikButton.image.enabled = false;
					}
				}
			}
		
		
		if(notificationText){
			notificationText.enabled = false;
		}
		
		if(notificationText2){
			notificationText2.enabled = false;
		}
		
		if(slowTimeText){
			slowTimeText.gameObject.SetActive(false);
		}
		
		if(mapCamera){
			mapCamera.enabled = false;
		}
		
		if(compassTargetMapMark){
			compassTargetMapMark.SetActive(false);
		}
		
		if(goToMissionButton){
			goToMissionButton.gameObject.SetActive(false);
		}
		
		// Spawn is deferred by 0.01 seconds through Invoke, so it runs after Start returns and
		// after the horse attach below.
		Invoke("Spawn",0.01f);
		//Eğer geri dönülüyorsa, binekte spawn ol
		if(ridingHorse
		&& meMover
		&& anim
		){
			// Re-attaching to a horse assigned in the scene: climbing state is held during the
			// attach and cleared after, and the Fall trigger and crippled state are cleared first.
			meMover.isInClimbingState = true;
			anim.ResetTrigger("Fall");
			meMover.isCrippled = false;
			if(ridingHorse.manPoint){
				// The player is moved to the horse's rider point before attaching.
				transform.position = ridingHorse.manPoint.transform.position;
				anim.SetBool("isOnHorse",true);
			}
			meMover.AttachToRideableHorse(ridingHorse);
			meMover.isInClimbingState = false;
			
		}
	}//start finish
	
	// Update is called once per frame
	void Update () {
		// Update runs in a fixed order each frame: submit key, recoil, field of view, movement
		// axes, PC mouse and keys, touch tracking, camera drags, taps on release, auto camera
		// turn, aim marker, compass and crosshair. Submit starts the mission only while the
		// go-to-mission button image is showing.
		if(Input.GetButtonDown("Submit")
		&& goToMissionButton
		&& goToMissionButton.image.isActiveAndEnabled
		){
			GoToMissionButtonClicked();
		}
		
		if(anim && meGunner){
			// The recoil bool stays on for a quarter second after the Gunner's last shot.
			if(meGunner.lastFireTime > Time.time - 0.25f){
				anim.SetBool("isRecoiling",true);
			}else{
				anim.SetBool("isRecoiling",false);
			}
		}
		
		if(!isOnMapMode && ! isOnEyeMode){
			// On horseback the target field of view is 60 plus the horse speed, capped 2 below
			// rahvanSpeed when walking and 2 below maxSpeed otherwise; e.g. speed 10 with maxSpeed
			// 14 gives 70 degrees.
			if(ridingHorse){
				float hc = ridingHorse.currentSpeed;
				
				if(meMover.movemode == Mover.MOVEMODE_WALK 
				|| runDisabled
				|| meMover.walkOnly
				){
					if(hc > ridingHorse.rahvanSpeed - 2f){
						hc =   ridingHorse.rahvanSpeed - 2f;
					}
				}else if(hc > ridingHorse.maxSpeed - 2f){
					hc =   ridingHorse.maxSpeed - 2f;
				}
				targetedCameraAngle = 60f + hc;
				
			}
			
			if(mainCamera){
				
				// Aiming narrows the view to 30 degrees.
				float tempTargetedFov = targetedCameraAngle;
				if(meMover && meMover.isAiming){
					tempTargetedFov = 30f;
				}
				
				float diff = tempTargetedFov - mainCamera.fieldOfView;
				float speed = 10f;
				// Easing speed grows with the gap, 10 * (1 + |diff| / 2) degrees per second, e.g.
				// 30 degrees away moves at 160 per second; each step is clamped so it never passes
				// the target.
				speed *= 1f + Mathf.Abs(diff)/2f;
				
				if(diff > 0f){
					mainCamera.fieldOfView += speed * Time.deltaTime;
				
					if(mainCamera.fieldOfView > tempTargetedFov){
						mainCamera.fieldOfView = tempTargetedFov;
					}
				}else if(diff < 0f){
					mainCamera.fieldOfView -= speed * Time.deltaTime;
				
					if(mainCamera.fieldOfView < tempTargetedFov){
						mainCamera.fieldOfView = tempTargetedFov;
					}
				}
			}
		}
		
		
		
			// Axes come from the cross-platform input; when both are inside plus or minus 0.001,
			// the Forward, Back, Left and Right buttons stand in with near-full values.
			var x1 = CrossPlatformInputManager.GetAxis("Horizontal");
			var z1 = CrossPlatformInputManager.GetAxis("Vertical");
			bool isMoving = false;
			bool isTouchingAJoystick = false;
			bool willScrollCam = false;
			
			if(x1 < 0.001f && z1 < 0.001f && x1 > -0.001f && z1 > -0.001f){
				
				if(Input.GetButton("Forward")){
					z1 = 0.99f;
				}
				
				if(Input.GetButton("Back")){
					z1 = -0.999f;
				}
				
				if(Input.GetButton("Left")){
					x1 = -0.999f;
					
				}
				
				if(Input.GetButton("Right")){
					x1 = 0.999f;
				}
			}
		
			if(x1 != 0 || z1 != 0){
				
				// AlterMove scales input to 30 percent, so even a full diagonal (about 0.42) stays
				// under joystickRunLimit and walks.
				if(Input.GetButton("AlterMove")){
					x1 *= 0.3f;
					z1 *= 0.3f;
				}
				
				if(meMover && meHittable && !meHittable.isDead && followerCam){
					
				
					//WSAD StyleMovement
						Vector3 camUnit = (transform.position - followerCam.transform.position);
						camUnit.y = transform.position.y;
						
						Vector3 m_Move = new Vector3();
						m_Move.x = x1;
						m_Move.y = 0;
						m_Move.z = z1;
						
						if(meMover){
							// Below joystickRunLimit the mover walks, at or above it runs.
							if(m_Move.magnitude < joystickRunLimit){
								meMover.movemode = Mover.MOVEMODE_WALK;
							}else{
								meMover.movemode = Mover.MOVEMODE_RUN;
							}
							
							// Horse target speed in order of priority: leaving the horse stops it,
							// then runDisabled, runOnly, walkOnly or aiming, and last the stick
							// magnitude choose between rahvanSpeed and maxSpeed.
							if(ridingHorse){
								if(meMover.willExitHorse){
									ridingHorse.targetedSpeed = 0f;
							
								}else if(runDisabled){
									ridingHorse.targetedSpeed = ridingHorse.rahvanSpeed;
								
								}else if(meMover.runOnly){
									ridingHorse.targetedSpeed = ridingHorse.maxSpeed;
								}else if(meMover.walkOnly || meMover.isAiming){
									ridingHorse.targetedSpeed = ridingHorse.rahvanSpeed;
								}else if(m_Move.magnitude < joystickRunLimit){
									ridingHorse.targetedSpeed = ridingHorse.rahvanSpeed;
								}else{
									ridingHorse.targetedSpeed = ridingHorse.maxSpeed;
								}
								
							
							}
						}
						
						float forwardMove = 1f + z1/2f;
						
						camUnit *= forwardMove;
						camUnit = Quaternion.Euler(0,x1*22f * (1f/forwardMove),0) * camUnit;
						
						Vector3 dest = followerCam.transform.position + camUnit;
						dest.y = transform.position.y;
						meMover.destinationPoint = dest;
						
						Vector3 indicatorUnit = dest - transform.position;
						
						if(movementIndicator){
							movementIndicator.transform.forward = indicatorUnit.normalized;
						}
					//End Wsad movement
					
				}else{
					if(movementIndicator){
						movementIndicator.transform.forward = transform.forward;
					}
				}
				
					// isMoving feeds the finger hand-off on touch release and the auto camera turn
					// below; a single touch while moving is taken as the joystick finger.
					isMoving = true;
					
					if(Input.touchCount == 1){
						isTouchingAJoystick = true;
					}
			
			}else{
				// No input: the mover stops and any ridden horse is asked to halt.
				meMover.movemode = Mover.MOVEMODE_NONE;
				if(ridingHorse){
					ridingHorse.targetedSpeed = 0f;
				}
				if(movementIndicator){
					movementIndicator.transform.forward = transform.forward;
				}
			}
		
		
		//Mouse ctrl for tablet and pc
		if(StartupManager.isPC){
			
			// PC left click: position and time are saved for the release test, then a visible
			// go-to-mission button takes the click; otherwise the click goes through SingleTap at
			// the crosshair centre rather than at the mouse.
			if(Input.GetMouseButtonDown(0)){
				lastMouseLeftDownPos = Input.mousePosition;
				lastMouseDownTime = Time.unscaledTime;
				
				if(!crosshairImage){
				}else{
					if(!isOnMapMode){
				
						if(goToMissionButton
						&& goToMissionButton.image
						&& goToMissionButton.image.isActiveAndEnabled
						){
							GoToMissionButtonClicked();
							willCancelASingleTap = false;
						}else{
				
							SingleTap(crosshairImage.rectTransform.position);
						}
					}
				}
			}
			
			if(Input.GetMouseButtonUp(0)){
				Vector3 v1 = Input.mousePosition;
				Vector3 diffV = lastMouseLeftDownPos - v1;
				float diff = diffV.magnitude;
				
				// The release counts as a tap when the mouse moved under 1/50 of the screen width
				// within singleTapTimeMax, e.g. under 38.4 pixels on a 1920 wide screen; only map
				// mode acts on it, as the press already acted elsewhere.
				if(diff < Screen.width/50f
				&& lastMouseDownTime > Time.unscaledTime - singleTapTimeMax
				){
					
					if(isOnMapMode){//Sadece map modunda ise. Fareye yapışık scroll hissiyatı olduğu için cancel ediyoruz
						SingleTap(Input.mousePosition);
					}
				}
				
				
				
			}
			// Right mouse or Aim holds aiming only while grounded, not jumping, crippled, climbing
			// or abdesting, outside map mode, with the gun enabled and not in knife mode;
			// otherwise aiming is dropped every frame.
			if(Input.GetMouseButton(1) || Input.GetButton("Aim")){
				if(meMover
				&& meMover.isOnGround
				&& !meMover.isJumping
				&& !meMover.isCrippled
				&& !meMover.isInClimbingState
				&& !meMover.isAbdesting
				&& !isOnMapMode
				&& !isGunDisabled
				&& !isOnKnifeMode
				&& meGunner
				){
					if(anim){
						anim.SetBool("isAiming",true);
					}
					if(meMover){
						meMover.isAiming = true;
					}
				}else{
					if(anim){
						anim.SetBool("isAiming",false);
					}
					if(meMover){
						meMover.isAiming = false;
					}
				}
			}else{
				if(anim){
					anim.SetBool("isAiming",false);
				}
				if(meMover){
					meMover.isAiming = false;
				}
			}
			
			if(isOnMapMode && mapCamera){
				// The mouse wheel zooms the orthographic map camera, never below size 60.
				mapCamera.orthographicSize -= Input.mouseScrollDelta.y;
				if(mapCamera.orthographicSize < 60f){
					mapCamera.orthographicSize = 60f;
				}
			
			}
			
		}else if(StartupManager.isEditor){
			// Editor without the PC flag: each left press is a tap at the mouse position, in and
			// out of map mode.
			if(Input.GetMouseButtonDown(0)){
				if(!isOnMapMode){
					SingleTap(Input.mousePosition);
				}else{
					SingleTap(Input.mousePosition);
				}
			}
		}
		
		//pause test
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Escape toggles the pause panel through the same handler as the pause button.
			PauserButtonClicked();
			willCancelASingleTap = false;
		}
		
		if(StartupManager.isPC || StartupManager.isEditor){
			// Keys are ignored while time is nearly stopped. Each handler sets
			// willCancelASingleTap, so it is cleared right after to keep the next mouse click
			// working.
			if(Time.timeScale > 0.1f){
			if(Input.GetButtonDown("Jump")){
				if(meMover){
					meMover.JumpButtonClicked();
					willCancelASingleTap = false;
				}
			}
			
			if(Input.GetButtonDown("Sprint")){
				
				SprintButtonClicked();
				willCancelASingleTap = false;
			}
			
			if(Input.GetButtonDown("Crouch")){
				
				CrouchButtonClicked();
				willCancelASingleTap = false;
			}
			
			if(Input.GetButtonDown("Slow")){
				// The Slow key works only with concentration skill and once the lock time is below
				// 1.
				if(TheGame.instance != null
				&& TheGame.instance.concentrationSkillLevel > 0
				&& timeToUnlockSlowButton < 1
				){
					SlowButtonClicked();
					willCancelASingleTap = false;
				}
			}
			
			if(Input.GetButtonDown("Map")){
				
				if(isMapEnabled){
					MapButtonClicked();
				}
				
				willCancelASingleTap = false;
			}
			
			if(Input.GetButtonDown("Pistol")){
				
				GunSelectButtonClicked();
				
				willCancelASingleTap = false;
			}
			
			if(Input.GetButtonDown("Reload")){
				
				ReloadButtonClicked();
				
				willCancelASingleTap = false;
			}
			
			if(Input.GetButtonDown("Melee")){
				
				DipcikButtonClicked();
				
				willCancelASingleTap = false;
			}
			
			if(Input.GetButtonDown("Auto Aim")){
				
				AutoFireButtonClicked();
				
				willCancelASingleTap = false;
			}
			
			if(Input.GetButtonDown("Knife")){
				
				KnifeSelectButtonClicked();
				
				willCancelASingleTap = false;
			}
			
			// Weapon Switch toggles between gun and knife.
			if(Input.GetButtonDown("Weapon Switch")){
				
				if(isOnKnifeMode){
					GunSelectButtonClicked();
				}else{
					KnifeSelectButtonClicked();
				}
				
				willCancelASingleTap = false;
			}
			}
		}
		
		
		//Mobil dokunmalar
		if(Application.platform == RuntimePlatform.Android ||
		   Application.platform == RuntimePlatform.IPhonePlayer ){
			// Touch start: resets the drag distance and start time of each finger, which the tap
			// test reads when that finger ends.
			if(Input.touchCount > 0){
				firstTouch = Input.GetTouch(0);
				if(firstTouch.phase == TouchPhase.Began){
					totalMove = 0f;
					touch0startTime = Time.time;
					
				}
			
			}
			
			if(Input.touchCount > 1){
				secondTouch = Input.GetTouch(1);
				if(secondTouch.phase == TouchPhase.Began){
					totalMove1 = 0f;
					touch1startTime = Time.time;
				}
			}
		}
		
		if(StartupManager.isPC ||StartupManager.isEditor ){
			
			// PC and editor drag: while the left button is held, movement since the last frame
			// pans the map camera by diff * size / 250 * 1000 / screen width, e.g. 10 pixels at
			// size 250 on a 1000 wide screen moves 10 units. Outside map mode a drag turns the
			// camera only when noPC is set.
			Vector3 diff = Input.mousePosition - previousMousePos;
			if(isOnEyeMode){
				diff /=4f;
			}
			
			if(Input.GetMouseButton(0)){
				
				
				if(scrolling){
					if(isOnMapMode){
						if(mapCamera){
							Vector3 pos = mapCamera.transform.position;
							pos.x -= diff.x * (mapCamera.orthographicSize/250f )*(1000f/Screen.width);
							pos.z -= diff.y * (mapCamera.orthographicSize/250f )*(1000f/Screen.width);
							mapCamera.transform.position = pos;
						}
						
					}else{
						if(StartupManager.noPC){
							followerCam.ScrollTheCamWithDiff(diff);
						}
					}
					
					float moveDist = Mathf.Sqrt(diff.x*diff.x + diff.y * diff.y);
					moveDist /= Screen.width;
					totalMove += moveDist;
				}else{
					// The first held frame only starts the drag.
					scrolling = true;
				}
				
			}else{
				scrolling = false;
			}
			
			
			// Mouse axes turn the follower camera while cursor look is on; deltas are quartered in
			// eye mode and divided by 60 / fov while aiming, e.g. at 30 degrees they are halved.
			if(followerCam && mayScrollCam){
				
					willScrollCam = true;
					
					Vector3 camScrollDiff = new Vector3();
					camScrollDiff.x = Input.GetAxis("Mouse X");
					camScrollDiff.y = Input.GetAxis("Mouse Y");
					if(isOnEyeMode){
						camScrollDiff /=4f;
					}
					if(meMover.isAiming && mainCamera){
						camScrollDiff /= (60f/mainCamera.fieldOfView);
					}
					
					// Only while the cursor is hidden, that is, between StartScroll and
					// StopScroll.
					if(!Cursor.visible){
						//Noise on button click
						float maxAllowedCamScroll = 10f;
						if(willCancelAScroll){
							if(camScrollDiff.x < maxAllowedCamScroll && camScrollDiff.y < maxAllowedCamScroll 
							&& camScrollDiff.x > -maxAllowedCamScroll && camScrollDiff.y > -maxAllowedCamScroll
							){
								followerCam.ScrollTheCamWithDiff(camScrollDiff);
							}else{
								Debug.Log("Canceled..");
								willCancelAScroll = false;
							}
						}else{
							followerCam.ScrollTheCamWithDiff(camScrollDiff);
						}
					}
			}
			
				// Saved every frame, even without a drag, so the next drag delta starts from the
				// current position.
				previousMousePos = Input.mousePosition;
		
			
		}else if(Application.platform == RuntimePlatform.Android ||
		   Application.platform == RuntimePlatform.IPhonePlayer  ){
			//Mobil kamera dokunus
			if(Input.touchCount > 0){
				firstTouch = Input.GetTouch(0);
				if(firstTouch.phase == TouchPhase.Moved){
					Vector3 touch0Pos = new Vector3();
					touch0Pos.x = firstTouch.position.x;
					touch0Pos.y = firstTouch.position.y;
					touch0Pos.z = 0;
					
					if(scrolling){
						Vector3 diff = touch0Pos - previousMousePos;
						if(isOnEyeMode){
							diff /=4f;
						}
						
						if(followerCam){
							if(!joystick || !joystick.touch0MovesMe){
								if(isOnMapMode){
									if(Input.touchCount == 1 && mapCamera){
										Vector3 pos = mapCamera.transform.position;
										pos.x -= firstTouch.deltaPosition.x * (mapCamera.orthographicSize/250f )*(1000f/Screen.width);
										pos.z -= firstTouch.deltaPosition.y * (mapCamera.orthographicSize/250f )*(1000f/Screen.width);
										mapCamera.transform.position = pos;
									}
								}else{
									if(!isTouchingAJoystick){
										willScrollCam = true;
										followerCam.ScrollTheCamWithDiff(diff);
									}
								}
							}
						}
						
						
						
						float moveDist = Mathf.Sqrt(diff.x*diff.x + diff.y * diff.y);
						moveDist /= Screen.width;
						totalMove += moveDist;
						
					}else{
						scrolling = true;
					}
					previousMousePos = touch0Pos;
				}else{
					scrolling = false;
				}
			}
			
			// Touch 1 drag mirrors touch 0 but never pans the map, leaving two-finger map gestures
			// to the pinch code below.
			if(Input.touchCount > 1){
				secondTouch = Input.GetTouch(1);
				if(secondTouch.phase == TouchPhase.Moved){
					Vector3 touch1Pos = new Vector3();
					touch1Pos.x = secondTouch.position.x;
					touch1Pos.y = secondTouch.position.y;
					touch1Pos.z = 0;
					
					if(scrolling1 ){
						Vector3 diff = touch1Pos - previousMousePos1;
						if(isOnEyeMode){
							diff /=4f;
						}
						
						if(followerCam){
							if(!joystick || !joystick.touch1MovesMe){
								if(!isTouchingAJoystick ){
									if(isOnMapMode){
										//pinch zoom farlı ifte cancel et
									}else{
										willScrollCam = true;
										followerCam.ScrollTheCamWithDiff(diff);
									}
								}
							}
						}
						
						
						
						float moveDist = Mathf.Sqrt(diff.x*diff.x + diff.y * diff.y);
						moveDist /= Screen.width;
						totalMove1 += moveDist;
						
					}else{
						scrolling1 = true;
					}
					previousMousePos1 = touch1Pos;
				}else{
					scrolling1 = false;
				}
				
				// Map pinch zoom: the orthographic size is divided by the ratio of finger spacing
				// to the previous frame's, e.g. spacing 200 then 250 divides it by 1.25; it never
				// goes below 60.
				if(Input.touchCount == 2
				&& scrolling && scrolling1
				&& isOnMapMode
				){
					
					Vector3 myVector = firstTouch.position -  secondTouch.position;//touchPos is screen position
					float dist =  myVector.magnitude;
					
					if(previousDistOfTwoFingers > 0f){
						float diff = dist / previousDistOfTwoFingers;
						
						if(mapCamera){
							mapCamera.orthographicSize /= diff;
							if(mapCamera.orthographicSize < 60f){
								mapCamera.orthographicSize = 60f;
							}
						}
					}
					
					previousDistOfTwoFingers = dist;

				}else{
					previousDistOfTwoFingers = -2f;
				}
			}
		}
		
		
		// Touch release: a finger is a tap when it lasted under singleTapTimeMax and dragged under
		// 0.025 screen widths. When one finger lifts while moving, joystick control passes to the
		// other finger.
		if(Application.platform == RuntimePlatform.Android ||
		   Application.platform == RuntimePlatform.IPhonePlayer  ){
			if(Input.touchCount > 0){
				firstTouch = Input.GetTouch(0);
				if(firstTouch.phase == TouchPhase.Ended){
					Vector3 touch0Pos = new Vector3();
					touch0Pos.x = firstTouch.position.x;
					touch0Pos.y = firstTouch.position.y;
					touch0Pos.z = 0;
					
					float diffTime = Time.time - touch0startTime;
					
					if(diffTime < singleTapTimeMax
					&& totalMove < 0.025f
					){
						SingleTap(touch0Pos);
					}
					
					totalMove = 0f;
					if(joystick){
						joystick.touch0MovesMe = false;
					}
					
					if(Input.touchCount > 1
					&& isMoving
					&& joystick
					){
						joystick.touch1MovesMe = true;
					}
				}
			}
			
			if(Input.touchCount > 1){
				secondTouch = Input.GetTouch(1);
				if(secondTouch.phase == TouchPhase.Ended){
					Vector3 touch1Pos = new Vector3();
					touch1Pos.x = secondTouch.position.x;
					touch1Pos.y = secondTouch.position.y;
					touch1Pos.z = 0;
					
					float diffTime = Time.time - touch1startTime;
					
					if(diffTime < singleTapTimeMax
					&& totalMove1 < 0.025f
					){
						SingleTap(touch1Pos);
					}
					
					totalMove1 = 0f;
					if(joystick){
						joystick.touch1MovesMe = false;
					}
					if(isMoving && joystick){
						joystick.touch0MovesMe = true;
					}
				}
			}
		}
		
		// Auto camera turn while moving: a quarter screen width per second per unit of x input,
		// skipped when a look drag already turned the camera this frame.
		if(isMoving && TheGame.instance != null){
			if(!willScrollCam && 
			TheGame.instance.cameraAutoRotate
			){
				Vector3 camScrollDiff = new Vector3();
				camScrollDiff.x = x1*Screen.width * 0.25f * Time.deltaTime;
				if(isOnEyeMode){
					camScrollDiff /=4f;
				}
				
				if(followerCam){
					followerCam.ScrollTheCamWithDiff(camScrollDiff);
				}
			}	
		}
		
		if(aimImage && meGunner){
			// ZUpdate is called from here, so it runs only while both aimImage and meGunner exist.
			meGunner.ZUpdate();
			// Outside PC the marker follows the Gunner's target and hides once the player is dead;
			// otherwise it follows a pending knife target on any platform, and it hides when
			// neither exists.
			if(meGunner.targetHittable
			&& !StartupManager.isPC
			){
				if(meHittable && !meHittable.isDead){
					aimImage.enabled = true;
				}else{
					aimImage.enabled = false;
				}
				Vector3 tempTargetPos;
				
				if(meGunner.targetHittable.hitCenter){
					tempTargetPos = meGunner.targetHittable.hitCenter.transform.position;
				}else{
					tempTargetPos = meGunner.targetHittable.transform.position;
				}
				
				aimImage.transform.position = mainCamera.WorldToScreenPoint(tempTargetPos);
				
			}else
			if(knifeThrowTarget){
				aimImage.enabled = true;
				Vector3 tempTargetPos;
				
				if(knifeThrowTarget.hitCenter){
					tempTargetPos = knifeThrowTarget.hitCenter.transform.position;
				}else{
					tempTargetPos = knifeThrowTarget.transform.position;
				}
				aimImage.transform.position = mainCamera.WorldToScreenPoint(tempTargetPos);
			
			}else{
				aimImage.enabled = false;
			}
			
		}//if aim image final
		
		// barnahImage follows the enemy TPSGameController reports, converted to screen space each
		// frame.
		if(isShowingClosestEnemyWithBarnah
		&& TPSGameController.instance
		&& TPSGameController.instance.closestEnemyForBarnah
		&& barnahImage
		){
			barnahImage.transform.position = mainCamera.WorldToScreenPoint(TPSGameController.instance.closestEnemyForBarnah.transform.position);
		}
		
		if(compassTarget){
			if(theCompass){
				theCompass.SetActive(true);
				// The compass forward is the raw vector to the target, so it tilts with any height
				// difference.
				Vector3 compassDiff = compassTarget.transform.position - theCompass.transform.position;
				theCompass.transform.forward = compassDiff;
			}
		}else{
			if(theCompass){
				theCompass.SetActive(false);
			}
		}
		
		if(!isSprinting){
		EnableSprintButton();
		}
		
		if(crosshairImage){
			// Red crosshair while a clicked point is active in PC-style firing.
			if((StartupManager.isPC || StartupManager.pcModeFiring) && clickedAPoint){
				crosshairImage.color = new Color(1f,0f,0f,0.8f);
			}else{
				crosshairImage.color = new Color(1f,1f,1f,1f);
			}
			
			// Touch with pcModeFiring hides the crosshair in knife mode and shows it with the gun.
			if(!StartupManager.isPC 
			&& StartupManager.pcModeFiring){
				if(isOnKnifeMode){
					crosshairImage.gameObject.SetActive(false);
				}else{
					crosshairImage.gameObject.SetActive(true);
				}
			}
		}
		
	}//Update finish

	/// <summary>
	/// Fades HUD overlays each physics step and blends the aim animation layer. Fades are per step,
	/// not per second: at a 0.02 second step, outOfRangeImage goes from alpha 1 to 0 in 40 steps,
	/// about 0.8 seconds.
	/// </summary>
	void FixedUpdate(){
		if(gafa && eyeCenter){
			gafa.transform.position = eyeCenter.transform.position;
		}
		// Alpha falls by 0.001 a step, by 0.003 below 0.75 and by 0.007 below 0.25, so the text
		// lingers then drops off; at zero it is disabled and reset to opaque white, ready for
		// ShowRawText.
		if(notificationText && notificationText.enabled){
			Color col = notificationText.color;
			col.a -= 0.001f;
			
			if(col.a < 0.75f){
				col.a -= 0.002f;
			}
			
			if(col.a < 0.25f){
				col.a -= 0.004f;
			}
			
			if(col.a <= 0f){
				notificationText.enabled = false;
				notificationText.color = new Color(1f,1f,1f);
			}else{
				notificationText.color = col;
			}
		}
		
		if(notificationText2 && notificationText2.enabled){
			Color col = notificationText2.color;
			col.a -= 0.001f;
			
			if(col.a < 0.75f){
				col.a -= 0.002f;
			}
			
			if(col.a < 0.25f){
				col.a -= 0.004f;
			}
			
			if(col.a <= 0f){
				notificationText2.enabled = false;
				notificationText2.color = new Color(1f,1f,1f);
			}else{
				notificationText2.color = col;
			}
		}
		if(outOfRangeImage && outOfRangeImage.enabled){
			Color col = outOfRangeImage.color;
			col.a -= 0.025f;
			
			if(col.a <= 0f){
				outOfRangeImage.enabled = false;
				outOfRangeImage.color = new Color(1f,1f,1f);
			}else{
				outOfRangeImage.color = col;
			}
		}
		
		if(noSightImage && noSightImage.enabled){
			Color col = noSightImage.color;
			col.a -= 0.025f;
			
			if(col.a <= 0f){
				noSightImage.enabled = false;
				noSightImage.color = new Color(1f,1f,1f);
			}else{
				noSightImage.color = col;
			}
		}
		
		// The hurt overlay resets with zero alpha, unlike the other overlays, which reset to
		// opaque white.
		if(hurtImage && hurtImage.enabled){
			Color col = hurtImage.color;
			col.a -= 0.015f;
			
			if(col.a <= 0f){
				hurtImage.enabled = false;
				hurtImage.color = new Color(1f,1f,1f,0f);
			}else{
				hurtImage.color = col;
			}
		}
		
		if(reloadWarnerImage && reloadWarnerImage.enabled){
			Color col = reloadWarnerImage.color;
			col.a -= 0.025f;
			
			if(col.a <= 0f){
				reloadWarnerImage.enabled = false;
				reloadWarnerImage.color = new Color(1f,1f,1f);
			}else{
				reloadWarnerImage.color = col;
			}
		}
		
		// Falls by 0.005 a step, and by 0.03 once below 0.75.
		if(barnahImage && barnahImage.enabled){
			Color col = barnahImage.color;
			col.a -= 0.005f;
			
			if(col.a < 0.75f){
				col.a -= 0.025f;
			}
			
			if(col.a <= 0f){
				barnahImage.enabled = false;
				barnahImage.color = new Color(1f,1f,1f);
			}else{
				barnahImage.color = col;
			}
		}
		
		if(anim){
			// Layer 1 weight rises by the physics step while riding (up to 1) or while aiming and
			// moving (capped at 0.2), and falls twice as fast otherwise; riding also clears the
			// walk and move bools.
			float aimWeight = anim.GetLayerWeight(1);
			if(ridingHorse && meMover){
				//Eğer bindiysen gun-head palet maksimum väht
				aimWeight += Time.fixedDeltaTime;
				anim.SetBool("isMoving",false);
				anim.SetBool("isWalking",false);
			}else if(meMover
			&& meMover.isAiming
			&& meMover.movemode != Mover.MOVEMODE_NONE
			){
				aimWeight += Time.fixedDeltaTime;
				if(aimWeight > 0.2f){
					aimWeight = 0.2f;
				}
			}else{
				aimWeight -= Time.fixedDeltaTime*2;
			}
			
			if(aimWeight < 0){
				aimWeight = 0;
			}else if(aimWeight > 1){
				aimWeight = 1;
			}
			
			anim.SetLayerWeight(1,aimWeight);
			
		}
	}//FIXEDUPDATE FINISH
	/// <summary>
	/// Places the player, then the follower camera 5 units off along the facing and 2.4 up, and
	/// calls Settle. With willSpawnBackRotated the player is turned around first and the camera is
	/// put along the new forward instead of against it; the flag is consumed at the end.
	/// </summary>
	public void GetToPositionAndRotation(Vector3    posit,Quaternion rotat){
		transform.position = posit;
		transform.rotation = rotat;
		if(StartupManager.willSpawnBackRotated){
			transform.rotation = 	Quaternion.LookRotation(-transform.forward);
			if(meMover){
				meMover.SetLastLookRotation(transform.rotation);
			}
		}else{
			if(meMover){
				meMover.SetLastLookRotation(rotat);
			}
		}
					
		if(followerCam){
			Vector3 followerCamPosit = posit;
			if(StartupManager.willSpawnBackRotated){
				followerCamPosit += transform.forward.normalized*5f;
			}else{
				followerCamPosit -= transform.forward.normalized*5f;
			}
			followerCamPosit.y += 2.4f;
			followerCam.transform.position = followerCamPosit;
			followerCam.Settle();
						//Rotation aynı olursa, uzak komşuya ışınlanmada cam bug yapıyor.
							
		}
		
		StartupManager.willSpawnBackRotated = false;
	}
	
	public void Spawn(){
		if(meHittable && TheGame.instance != null){
			if(TheGame.instance.armorLevel > 0){
				// Armor multiplies hit points by 1 + protectionPerArmorLevel * level, e.g. 0.1 per
				// level at level 3 gives 1.3 times.
				meHittable.hitPoints *= 1f + StartupManager.protectionPerArmorLevel* TheGame.instance.armorLevel;
			}
			
			// After the named scene is completed, PC players get half and free-game players three
			// quarters of their hit points.
			if(TheGame.instance.IsSceneCompleted("Scenes/RamiThrowScene")){
				if(StartupManager.isPC){
					meHittable.hitPoints /= 2f;
				}else if(StartupManager.isFreeGame){
					meHittable.hitPoints *= 0.75f;
				}
			}
			
			// startingHitPoints becomes this scene's full value before the ratio is applied;
			// RestartSureButtonClicked and FallDetected measure against it.
			meHittable.startingHitPoints = meHittable.hitPoints;
			
			if(!discardLastHealthRatio){
				Debug.Log("Spawn LHR: " + TheGame.instance.lastHealthRatio);
				// e.g. 200 hit points with lastHealthRatio 0.5 spawns at 100.
				meHittable.hitPoints = meHittable.startingHitPoints * TheGame.instance.lastHealthRatio;
				meHittable.HealthUpdated();
				startingHealthRatio = TheGame.instance.lastHealthRatio;
			}else{
				startingHealthRatio = 1f;
			}
		}
		
		
		if(SceneLoader.instance && SceneLoader.instance.willSpawnNearMultiStarter){
			MissionStarter [] mss = FindObjectsOfType<MissionStarter>();
			for(int i = 0;i<mss.Length;i++){
				if(mss[i].isMultiplayer){
					// Only the first multiplayer starter found is used, with the player 4 units
					// back on z; this path sets neither rotation nor camera.
					transform.position = mss[i].transform.position + new Vector3(0f,0f,-4f);
					break;
				}
			}
			
			SceneLoader.instance.willSpawnNearMultiStarter = false;
			
		}else if(SceneLoader.instance && SceneLoader.instance.willStartAtMarkedSpawnPoint){
			Debug.Log("Spawn marked point");
			if(TPSGameController.instance){
				for(int i = 0;i<TPSGameController.instance.markedSpawnPoints.Length;i++){
					GameObject mss = TPSGameController.instance.markedSpawnPoints[i];
					// Marked points are matched by GameObject name, and the matched point is
					// activated.
					if(mss && mss.name.Equals(SceneLoader.instance.markedSpawnPointName)){
						GetToPositionAndRotation(mss.transform.position,
						 mss.transform.rotation);
						mss.gameObject.SetActive(true);
						
						break;
					}
				}
			}
			
			SceneLoader.instance.willStartAtMarkedSpawnPoint = false;
		}else
		if(SceneLoader.instance && SceneLoader.instance.willStartAtRecordedPosition){
			if(objectToRemoveIfPositionRecorded){
				Destroy(objectToRemoveIfPositionRecorded);
			}
			GoToRecordedPosition();
			
		}else{
			// Default: the first PlayerSpawnPoint returned by FindObjectsOfType; with none, the
			// player stays where the scene placed it.
			PlayerSpawnPoint [] mscs = FindObjectsOfType<PlayerSpawnPoint>();
			
			if(mscs.Length > 0){
				PlayerSpawnPoint msc = mscs[0];
				
				GetToPositionAndRotation(msc.transform.position , msc.transform.rotation);
			}
			
		}
		
		
		if(HostageSavingSceneController.instance){
			HostageSavingSceneController.instance.TryToInsertHostageElements();
		}
		
		// A horse kept from the previous scene is moved under the player and ridden unless one is
		// already assigned; it becomes the horse OnDestroy cleans up, and other horses within 50
		// units are destroyed.
		if(SceneLoader.instance && SceneLoader.instance.keptHorse){
			Debug.Log("Kept Horse");
			if(!ridingHorse){
				SceneLoader.instance.keptHorse.transform.position = transform.position;
				SceneLoader.instance.keptHorse.transform.rotation = transform.rotation;
				if(meMover){
					meMover.AttachToRideableHorse(SceneLoader.instance.keptHorse);
					meMover.isInClimbingState = false;
					if(anim){
						anim.SetBool("isOnHorse" ,true);
					}
				
				}
				lastRidingHorse = SceneLoader.instance.keptHorse;
				horseToDestroyOnDestroy = lastRidingHorse;
				SceneLoader.instance.keptHorse = null;
				
				var horses = FindObjectsOfType<RideableHorse>();
				for(int i = 0;i<horses.Length;i++){
					if(horses[i] != lastRidingHorse){
						float len = (horses[i].transform.position - lastRidingHorse.transform.position).magnitude;
						if(len < 50){
							Destroy(horses[i].gameObject);
						}
					}
				}
				
			}
		}
		
	}
	
	/// <summary>
	/// Restores a position recorded by SceneLoader, facing away from the recorded camera position.
	/// On foot the point is dropped onto floor or walls by a ray from 1 unit above, up to 50 units
	/// down. A recorded horse returns to its own recorded pose, other horses within 50 units are
	/// removed, and the player mounts it only if recorded on horseback.
	/// </summary>
	public void GoToRecordedPosition(){
		Debug.Log("Going to recorded pos");
		if(SceneLoader.instance && SceneLoader.instance.willStartAtRecordedPosition){
			Vector3 posUnit = SceneLoader.instance.recordedPosition - SceneLoader.instance.recordedCameraPosition;
			posUnit.y =0;
			Quaternion rotat = Quaternion.LookRotation(posUnit);
			Vector3 finalPos = 	SceneLoader.instance.recordedPosition;
			
			if(!SceneLoader.instance.recordedOnHorse){
				Vector3 fpv = finalPos + Vector3.up.normalized;
				RaycastHit rh = new RaycastHit();
				if(Physics.Raycast(fpv,Vector3.down,out rh,50f,LayerMask.GetMask("FloorLayer")|LayerMask.GetMask("WallsLayer"))){
					finalPos = rh.point;
				}
			}
			
			GetToPositionAndRotation(finalPos,
			 rotat);
			 // The flag is cleared before the horse is restored, so a second call does nothing.
			 SceneLoader.instance.willStartAtRecordedPosition = false;
			 
			 if(SceneLoader.instance.recordedHorse){
				 
			 	var horses = FindObjectsOfType<RideableHorse>();
				 for(int i = 0;i<horses.Length;i++){
					if(horses[i] != SceneLoader.instance.recordedHorse){
						float len = (horses[i].transform.position - SceneLoader.instance.recordedHorse.transform.position).magnitude;
						if(len < 50){
							Destroy(horses[i].gameObject);
						}
					}
				}
			 
			 
				 SceneLoader.instance.recordedHorse.transform.position = SceneLoader.instance.recordedHorsePosition;
				 SceneLoader.instance.recordedHorse.transform.rotation = SceneLoader.instance.recordedHorseRotation;
				 if(SceneLoader.instance.recordedOnHorse
				 && meMover){
					 	meMover.AttachToRideableHorse(SceneLoader.instance.recordedHorse);
						meMover.isInClimbingState = false;
						if(anim){
						anim.SetBool("isOnHorse" ,true);
						}
				 	
				 }else{
					 lastRidingHorse = SceneLoader.instance.recordedHorse;
				 }
				 
				 horseToDestroyOnDestroy = SceneLoader.instance.recordedHorse;
				 SceneLoader.instance.recordedHorse = null;
			 }
			
		}
					
	}
	
	/// <summary>
	/// Shows the message panel with an optional image and localized text and stops time until
	/// PauserMessageOkayButtonClicked restores it. Without the panel nothing pauses; with
	/// localization not ready the previous text stays.
	/// </summary>
	public void ShowPauserMessage(Sprite imageSprite,string messageTextKey){
		StopScroll();
		if(pauserMessagePanel){
			pauserMessagePanel.SetActive(true);
		
			if(pauserMessageImage){
				if(imageSprite){
					pauserMessageImage.gameObject.SetActive(true);
					pauserMessageImage.sprite = imageSprite;
				}else{
					pauserMessageImage.gameObject.SetActive(false);
				}
			}else{
				Debug.Log("The Player doesn't have a pauserMessageImage");
			}
			
			if(pauserMessageText){
				if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
					pauserMessageText.text = LocalizationManager.instance.GetLocalizedValue(messageTextKey);
				}else{
					
					Debug.Log("Loc Man Instance Problem");
				}
			}else{
				Debug.Log("The Player doesn't have a pauserMessageText");
			}
			
			Time.timeScale = 0f;
		}else{
			Debug.Log("The Player doesn't have a pauserMessagePanel");
		}
	}
	
	/// <summary>
	/// Needs notificationText assigned; shows the text at full opacity and FixedUpdate then fades
	/// it out.
	/// </summary>
	public void ShowRawText(string text){
		notificationText.text = text;
		notificationText.enabled = true;
		notificationText.color = new Color(1f,1f,1f,1f);
	}
	
	public void ShowRawText2(string text){
		notificationText2.text = text;
		notificationText2.enabled = true;
		notificationText2.color = new Color(1f,1f,1f,1f);
	}
	
	/// <summary>
	/// Looks up the key when localization is ready and shows the key itself otherwise; imageSprite
	/// is not used.
	/// </summary>
	public void ShowNotification(Sprite imageSprite,string messageTextKey){
		if(notificationText){
			if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
				ShowRawText(LocalizationManager.instance.GetLocalizedValue(messageTextKey));
			}else{
				ShowRawText(messageTextKey);
			}
		}	
	}
	
	public void ShowNotification2(Sprite imageSprite,string messageTextKey){
		if(notificationText2){
			if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
				ShowRawText2(LocalizationManager.instance.GetLocalizedValue(messageTextKey));
			}else{
				ShowRawText2(messageTextKey);
			}
		}	
	}
	
	/// <summary>
	/// Handles one world tap or click at a screen position. It returns early while paused, when a
	/// button press just set willCancelASingleTap (clearing it), or when the player is missing,
	/// dead, crippled, climbing or abdesting. Map mode marks what was tapped, PC-style firing aims
	/// at the crosshair, and otherwise a ray from the tap picks a target.
	/// </summary>
	void SingleTap(Vector3 screenPos){
		if(Time.timeScale < 0.1f){
			return;
		}
		
		if(willCancelASingleTap){
			willCancelASingleTap = false;
			return;
		}
		
		if(!meHittable){
			Debug.Log("No Hittable in Player. Singletap cancelled");
			return;
		}
		
		if(!meMover){
			Debug.Log("No Mover in Player. Singletap cancelled");
			return;
		}
		
		if(meHittable.isDead){
			Debug.Log("Dead Hittable in Player. Singletap cancelled");
			return;
		}
		
		if(meMover.isCrippled
		|| meMover.isInClimbingState
		|| meMover.isAbdesting
		){
			return;
		}
		
		// Acts only on the main map when the ray hits floor or walls. Old compass targets are
		// destroyed, then the first mission starter within 10 units, else a horse within 10 units
		// (with riding skill), else an active secret relic within 7 units is marked; only with no
		// match is a plain marker placed 1.5 units above the point.
		if(isOnMapMode){
			Ray maRay = mapCamera.ScreenPointToRay(screenPos);
			RaycastHit rh = new RaycastHit();
			int mapModeLayer = LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer");
			
			if(SceneLoader.instance && SceneLoader.instance.isOnMainMap
			&& Physics.Raycast(maRay,out rh,10000f,mapModeLayer)){
				if(notificationText){
					notificationText.enabled = false;
					notificationText.color = new Color(1f,1f,1f);
				}
				if(notificationText2){
					notificationText2.enabled = false;
					notificationText2.color = new Color(1f,1f,1f);
				}
				
				CompassTarget [] cts = FindObjectsOfType<CompassTarget>();
				for(int i = 0;i<cts.Length;i++){
					Destroy(cts[i].gameObject);
				}
				
				MissionStarter [] mss = FindObjectsOfType<MissionStarter>();
				for(int i = 0;i<mss.Length;i++){
					Vector3 diff1 = rh.point - mss[i].transform.position;
					diff1.y = 0;
					float diff = diff1.magnitude;
					
					// Distance is horizontal only. The starter shows its message and registers the
					// player as entered; a marker without renderer is placed only if a downward
					// ray from the starter meets floor or walls within 10 units, and it is
					// parented to the starter's civilian when there is one.
					if(diff < 10f){
						
						MissionMessageShower mms = mss[i].GetComponentInChildren<MissionMessageShower>();
						if(mms){
							mms.ShowMyMessage(true);
						}else if(mss[i].hasASpecialDescription){
							ShowNotification(null,mss[i].specialDescription);
						}
						mss[i].PerformPlayerEntered(false,false);
						
						if(Physics.Raycast(mss[i].transform.position,Vector3.down,out rh,10f,mapModeLayer)){
							if(mapTargetPrefab){
								var mp = Instantiate(mapTargetPrefab);
								if(mss[i].compassShouldPointToVisualObject && mss[i].visualObject){
									mp.transform.position = mss[i].visualObject.transform.position;
								}else{
									mp.transform.position = mss[i].transform.position;
								}
								//Eğer varsa üzerine tıklanan ismarlayıcının ismarlamasını işaretle
								
								var mr = mp.GetComponent<MeshRenderer>();
								
								if(mr){
									Destroy(mr);
								}
								
								if(mss[i].attachedCivilian){
									mp.transform.parent = mss[i].attachedCivilian.transform;
								}
							}
						}
						
						return;
					}
				}
				
				//İsmarlayıcı bulunmadı. At varsa at...
				if(TheGame.instance != null && TheGame.instance.horseRidingSkillLevel > 0){
					var horses = FindObjectsOfType<RideableHorse>();
					for(int i = 0;i<horses.Length;i++){
						Vector3 diff1 = rh.point - horses[i].transform.position;
						diff1.y = 0;
						float diff = diff1.magnitude;
					
						if(diff < 10f){
							ShowNotification(null,"ride_binek");
							if(mapTargetPrefab){
								var mp = Instantiate(mapTargetPrefab);
								mp.transform.position = horses[i].transform.position;
								
								var mr = mp.GetComponent<MeshRenderer>();
								
								if(mr){
									Destroy(mr);
								}
							}
							
							return;
						}
					}
				}
				
				//Sırrı belge kontrolu ve devam
				if(TPSGameController.instance){
					for(int i = 0;i<TPSGameController.instance.secretRelics.Count;i++){
						SecretRelic sr = TPSGameController.instance.secretRelics[i];
						
						if(sr.isActiveAndEnabled){
							Vector3 diff1 = rh.point - sr.transform.position;
							diff1.y = 0;
							float diff = diff1.magnitude;
					
							if(diff < 7f){
								if(mapTargetPrefab){
									var mp = Instantiate(mapTargetPrefab);
									mp.transform.position = sr.transform.position;
								
									var mr = mp.GetComponent<MeshRenderer>();
								
									if(mr){
										Destroy(mr);
									}
								}
								return;
							}
						}
					}
				}
				
				if(mapTargetPrefab){
					var mp = Instantiate(mapTargetPrefab);
					mp.transform.position = rh.point + new Vector3(0,1.5f,0);
					
				}
			}
		}else{
		
		// PC-style firing aims at the crosshair, not the tap. A hit on targets, enemies, floor or
		// walls within gun range of the gun sets lastClickedPoint while ammo remains; riding
		// without horse skill 2 dismounts instead. Every gun-mode tap ends here; knife mode falls
		// through to the ray below.
		if(StartupManager.isPC || StartupManager.pcModeFiring){
			if(!isOnKnifeMode){
				if(anim
				&& mainCamera
				&& crosshairImage
					&& !isOnKnifeMode
				){
					
					
					int crosshairLayerMask = LayerMask.GetMask("FingerTargetLayer")
					| LayerMask.GetMask("EnemyBodiesLayer")
					| LayerMask.GetMask("BulletTargetLayer")
					| LayerMask.GetMask("FloorLayer")
					| LayerMask.GetMask("WallsLayer");
					
					Ray crosshairRay = mainCamera.ScreenPointToRay(crosshairImage.transform.position);
					RaycastHit floorHit = new RaycastHit();
					if(Physics.Raycast(crosshairRay,out floorHit,camRayLength,crosshairLayerMask)){
						if(meGunner){
						
							// PC-style firing treats the target as close, so enemyClose is set.
							bool isACloseTarget = false;
							if(StartupManager.isPC 
							|| StartupManager.pcModeFiring){
								isACloseTarget = true;
							}
							
							if(!isACloseTarget){
								if( (floorHit.point - transform.position).magnitude < enemyClosenessTreshold){
									isACloseTarget = true;
								}
							}
							
							// The gun path runs only while the gun select button's object is
							// active.
							if(gunButton.gameObject.activeSelf){
							
								//gunner mesafe kontrolunde hack yok
								if( (floorHit.point - meGunner.myGunAH.transform.position).magnitude <= meGunner.gunRange){
									if(meGunner.bulletsInClip > 0 || meGunner.extraBulletCount > 0){
										lastClickedPoint = floorHit.point;
										clickedAPoint = true;
										if(ridingHorse && TheGame.instance != null && TheGame.instance.horseRidingSkillLevel < 2){
											meMover.willExitHorse = true;
											clickedAPoint = false;
											return;
										}
										
										
									}
									
									// With an empty clip and either no reserve or aiming, the
									// click is cancelled with a dry-fire sound, and a reload
									// starts when reserve remains; when not aiming with reserve,
									// the click stands.
									if(meGunner.bulletsInClip < 1){
										if(meGunner.extraBulletCount < 1 || meMover.isAiming){
											if(meGunner.dryFireSound){
												AudioSource.PlayClipAtPoint(meGunner.dryFireSound,transform.position);
											}
											
											if(meGunner.extraBulletCount > 0){
												anim.SetBool("isReloading",true);
											}
											clickedAPoint = false;
										}
									}
									if(isACloseTarget){
										anim.SetBool("enemyClose",true);
									}else{
										anim.SetBool("enemyClose",false);
									}
									
									// The turn side is recalculated only when not already
									// shooting.
									if(!anim.GetBool("isShooting")){
										SetTheTurnSide();
									}
									
									
									
									
									//Reloading
									if(meGunner.bulletsInClip > 0){
										anim.SetBool("isReloading",false);
									}
								}else{
										if(outOfRangeImage){
											outOfRangeImage.enabled = true;
										}
								}//gunner kontrol bitis
								
								if(anim){
									anim.ResetTrigger("Jump");
								}
							}
						}
					
					}else{
						if(noSightImage){
							noSightImage.enabled = true;
						}
					}
				}
				return;
			}
	}
	
		// Touch path: only FingerTargetLayer colliders are hit and the Hittable is looked up on
		// the collider's parents. Knife mode throws within knifeThrowRange of the knife, otherwise
		// the gun targets within gunRange of the gun; misses show noSightImage.
		Ray ray = mainCamera.ScreenPointToRay(screenPos);
		RaycastHit hit = new RaycastHit();
		int layerMask = LayerMask.GetMask("FingerTargetLayer");
			
			if(Physics.Raycast(ray,out hit,camRayLength,layerMask)){
				int hitLayer = hit.collider.gameObject.layer;
				if(hitLayer == LayerMask.NameToLayer("FingerTargetLayer")){
					Hittable ht = hit.collider.gameObject.GetComponentInParent<Hittable>();
					if(ht && meGunner){
						
						bool isACloseTarget = false;
						if( (ht.transform.position - transform.position).magnitude < enemyClosenessTreshold){
							isACloseTarget = true;
						}
						
						// Needs an active knife button object and the target within range of the
						// held knife; the knife itself leaves in ThrowSwingEnded.
						if(isOnKnifeMode && knifeCount > 0){
							if(myKnife
							&& knifeButton.gameObject.activeSelf
							){
								if( (ht.gameObject.transform.position - myKnife.transform.position).magnitude <= knifeThrowRange){
						
									if(anim){
										anim.SetBool("isThrowing",true);
									}
									knifeThrowTarget = ht;
						
								}else{
									if(outOfRangeImage){
										outOfRangeImage.enabled = true;
									}
								}
							}
						}else //prev esle if normal gun logic
						if(gunButton.gameObject.activeSelf){
							if( (ht.gameObject.transform.position - meGunner.myGunAH.transform.position).magnitude <= meGunner.gunRange){
						
									// The target is set whenever any ammo remains; riding without
									// horse skill level 2 cancels it and dismounts instead.
									if(meGunner.bulletsInClip > 0 || meGunner.extraBulletCount > 0){
										meGunner.targetHittable = ht;
										if(ridingHorse && TheGame.instance != null && TheGame.instance.horseRidingSkillLevel < 2){
											meMover.willExitHorse = true;
											meGunner.targetHittable = null;
											return;
										}
										
										
									}
									if(meGunner.bulletsInClip < 1 && anim && !anim.GetBool("isReloading")){
										if(meGunner.dryFireSound){
											AudioSource.PlayClipAtPoint(meGunner.dryFireSound,transform.position);
										}
									}
						
									if(isACloseTarget){
										anim.SetBool("enemyClose",true);
									}else{
										anim.SetBool("enemyClose",false);
									}
									if(!anim.GetBool("isShooting")){
										SetTheTurnSide();
									}
									
									
									//Reloading
									if(meGunner.bulletsInClip > 0){
										anim.SetBool("isReloading",false);
									}
						
							}else{
									if(outOfRangeImage){
										outOfRangeImage.enabled = true;
									}
							}
							
							if(anim){
								anim.ResetTrigger("Jump");
							}
							
						}
					}
				}else{
					if(noSightImage){
						noSightImage.enabled = true;
					}
				}
				
			}else{
				if(noSightImage){
					noSightImage.enabled = true;
				}
			}
			
		}
		
	}
	
	/// <summary>
	/// Sets the left and right target flags on both Animator and Mover from the angle between the
	/// facing and the aim point. With no aim (no Gunner, no targetHittable, and in PC-style firing
	/// no clicked point) both are cleared.
	/// </summary>
	public void SetTheTurnSide(){
		if(!meGunner
		|| 
			(!StartupManager.isPC 
				&& !StartupManager.pcModeFiring 
				&& !meGunner.targetHittable
			)
			|| 
			((StartupManager.isPC 
				|| StartupManager.pcModeFiring 
				) 
				&& !clickedAPoint 
				&& !meGunner.targetHittable)){
			if(anim && meMover){		
						anim.SetBool("enemyToTheLeft",false);
						meMover.enemyToTheLeft = false;
						
						anim.SetBool("enemyToTheRight",false);
						meMover.enemyToTheRight = false;
					}
			return;
		}
		
		// The aim point is lastClickedPoint in PC-style firing without a Hittable target,
		// otherwise the target's position; it is made relative to the player and flattened.
		Vector3 dest =   new Vector3();
		if(StartupManager.isPC || StartupManager.pcModeFiring){
			if(!meGunner.targetHittable){
				dest = lastClickedPoint;
			}else{
				dest = meGunner.targetHittable.transform.position;
			}
		}else{
			dest = meGunner.targetHittable.transform.position;
		}
						dest -= transform.position;
						dest.y =0;
		float diffA = 0;
		
		if(movementIndicator){
		 diffA = Vector3.Angle(movementIndicator.transform.forward,dest);
		}else{
		 diffA = Vector3.Angle(transform.forward,dest);
		}
		// Within 50 degrees of the facing, or while standing still off a horse, no side is set.
		// Otherwise the angle to the right vector picks it, up to 90 degrees meaning right; e.g. a
		// target 70 degrees off to the right is 20 degrees from right.
		if(diffA <= 50f || meMover.targetedMotionSpeed < 0.01f && !ridingHorse){
			
			if(anim && meMover){		
						anim.SetBool("enemyToTheLeft",false);
						meMover.enemyToTheLeft = false;
						
						anim.SetBool("enemyToTheRight",false);
						meMover.enemyToTheRight = false;
					}
		}else{
					float diffB = 0;
		
						if(movementIndicator){
						 diffB = Vector3.Angle(movementIndicator.transform.right,dest);
						}else{
						 diffB = Vector3.Angle(transform.right,dest);
						}
						
						
						if(diffB <= 90f){
						if(anim){		
						anim.SetBool("enemyToTheRight",true);
						meMover.enemyToTheRight = true;
						
						anim.SetBool("enemyToTheLeft",false);
						meMover.enemyToTheLeft = false;
						}
						}else{
							if(anim){		
						anim.SetBool("enemyToTheLeft",true);
						meMover.enemyToTheLeft = true;
						
						anim.SetBool("enemyToTheRight",false);	
						meMover.enemyToTheRight = false;
						}
						}
		}
	}//SetTheTurnSide Final
	
	/// <summary>
	/// These helpers toggle the Button and its image but leave the GameObject active; callers that
	/// need a button gone use SetActive instead.
	/// </summary>
	public void DisableDipcikButton(){
		if(dipcikButton){
					dipcikButton.enabled = false;
					if(dipcikButton.image){
			
						dipcikButton.image.enabled = false;
					}
				}
	}
	
	public void EnableDipcikButton(){
		if(dipcikButton){
					dipcikButton.enabled = true;
					if(dipcikButton.image){
			
						dipcikButton.image.enabled = true;
					}
				}
	}
	
	public void DisableSprintButton(){
		if(sprintButton){
			sprintButton.enabled = false;
			if(sprintButton.image){
				sprintButton.image.enabled = false;
			}
		}
	}
	
	public void EnableSprintButton(){
		if(sprintButton){
			sprintButton.enabled = true;
			if(sprintButton.image){
				sprintButton.image.enabled = true;
			}
		}
	}
	
	public void DisableEyeButton(){
		if(eyeButton){
			eyeButton.enabled = false;
			if(eyeButton.image){
				eyeButton.image.enabled = false;
			}
		}
	}
	
	public void EnableEyeButton(){
		if(eyeButton){
			eyeButton.enabled = true;
			if(eyeButton.image){
				eyeButton.image.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Also clears isMapEnabled, so the PC Map key stops working too.
	/// </summary>
	public void DisableMapButton(){
		isMapEnabled = false;
		if(mapButton){
			mapButton.enabled = false;
			if(mapButton.image){
				mapButton.image.enabled = false;
			}
		}
	}
	
	public void EnableMapButton(){
		isMapEnabled = true;
		
		if(mapButton){
			mapButton.enabled = true;
			if(mapButton.image){
				mapButton.image.enabled = true;
			}
		}
	}
	
	public void DisableSlowButton(){
		if(slowButton){
			slowButton.enabled = false;
			if(slowButton.image){
				slowButton.image.enabled = false;
			}
		}
	}
	
	public void EnableSlowButton(){
		if(slowButton){
			slowButton.enabled = true;
			if(slowButton.image){
				slowButton.image.enabled = true;
			}
		}
	}
	
	public void DisableCrouchButton(){
		if(crouchButton){
			crouchButton.enabled = false;
			if(crouchButton.image){
				crouchButton.image.enabled = false;
			}
		}
	}
	
	public void EnableCrouchButton(){
		if(crouchButton){
			crouchButton.enabled = true;
			if(crouchButton.image){
				crouchButton.image.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Also hides the Gunner's clip and reserve indicators.
	/// </summary>
	public void DisableReloadButton(){
		if(reloadButton){
			reloadButton.enabled = false;
			if(reloadButton.image){
				reloadButton.image.enabled = false;
			}
		}
		if(meGunner){
			if(meGunner.clipBulletIndicator){
				meGunner.clipBulletIndicator.SetActive(false);
			}
			if(meGunner.extraBulletIndicator){
				meGunner.extraBulletIndicator.SetActive(false);
			}
		}
	}
	
	public void EnableReloadButton(){
		if(reloadButton){
			reloadButton.enabled = true;
			if(reloadButton.image){
				reloadButton.image.enabled = true;
			}
		}
		if(meGunner){
			if(meGunner.clipBulletIndicator){
				meGunner.clipBulletIndicator.SetActive(true);
			}
			if(meGunner.extraBulletIndicator){
				meGunner.extraBulletIndicator.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// isJumpDisabled is set even when there is no jump button.
	/// </summary>
	public void DisableJumpButton(){
		isJumpDisabled = true;
		if(jumpButton){
			jumpButton.enabled = false;
			if(jumpButton.image){
				jumpButton.image.enabled = false;
			}
		}
	}
	
	public void EnableJumpButton(){
		isJumpDisabled = false;
		if(jumpButton){
			jumpButton.enabled = true;
			if(jumpButton.image){
				jumpButton.image.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Starts the last activated mission starter's scene unless loading has begun. Multiplayer
	/// missions need an authenticated Social user or the macOS editor; otherwise GPG authentication
	/// is requested and nothing starts.
	/// </summary>
	public void GoToMissionButtonClicked(){
		willCancelASingleTap = true;
		if(loadingModeInitiated){
			return;
		}
		
		if(lastActivatedMissionStarter){
			
			if(lastActivatedMissionStarter.isMultiplayer){
				if(Social.localUser.authenticated || Application.platform == RuntimePlatform.OSXEditor){
					lastActivatedMissionStarter.StartMyScene();
				}else{
					if(GPGController.instance){
						GPGController.instance.CallAuthenticateToGPG();
					
					}
				}
			}else{
				lastActivatedMissionStarter.StartMyScene();
			}
		}
	}
	
	public void CallJumpEnded(){
		if(meMover){
			meMover.JumpEnded();
		}
	}
	
	
	/// <summary>
	/// Calls JumpEnded at 0.25 and 2.25 seconds and stows what is in hand over that window: the
	/// knife hides at 0.25 and returns at 2.5 seconds, or a gun in hand goes to the holster and its
	/// pull starts at 2.5 seconds.
	/// </summary>
	public void AbdestStarted(){
		
		Invoke("CallJumpEnded",0.25f);
		Invoke("CallJumpEnded",2.25f);
		
		if(isOnKnifeMode){
			if(myKnife.activeSelf
			){
				Invoke("DisappearKnifeAtHand",0.25f);
				Invoke("ShowKnifeAtHand",2.5f);
			}
		}else{
		
			if(meGunner 
			&& meGunner.myGunAH
			&& meGunner.myGunAH.gameObject.activeSelf
			&& myGunAtHolster
			&& !myGunAtHolster.activeSelf
			){
				Invoke("PutGunToHolster",0.25f);
				Invoke("TakeGunFromHolster",2.5f);
			}
		}
	}
	
	/// <summary>
	/// Swaps the hand gun model for the holster one.
	/// </summary>
	public void PutGunToHolster(){
		if(meGunner.myGunAH){ 
			meGunner.myGunAH.gameObject.SetActive(false);
		}
		if(myGunAtHolster){
			myGunAtHolster.SetActive(true);
		}
	}
	
	/// <summary>
	/// Only sets the pull animation bool; the model swap is done in GunGrabbed.
	/// </summary>
	public void TakeGunFromHolster(){
		if(anim){
			anim.SetBool("isPullingGun",true);
		}
	}
	
	public void DisappearKnifeAtHand(){
		if(myKnife){
			myKnife.SetActive(false);
		}
	}
	
	public void ShowKnifeAtHand(){
		if(myKnife){
			myKnife.SetActive(true);
		}
	}
	
	/// <summary>
	/// Fires the Sprint trigger, cancels a reload and leaves crouch, restoring the running
	/// animation when the mover is running. The button disabled here is re-enabled by Update on the
	/// next frame unless isSprinting is set.
	/// </summary>
	public void SprintButtonClicked(){
		willCancelASingleTap = true;
		if(anim){
			//Try to sprint
			anim.SetTrigger("Sprint");
			anim.SetBool("isReloading" ,false);
			
			if(isOnCrouchMode){//Sadace sprint esnasında crouchsa...
							isOnCrouchMode = false;
							anim.SetBool("isOnCrouch",false);
							if(meMover.movemode == Mover.MOVEMODE_RUN && !meMover.walkOnly){
							anim.SetBool("isMoving",true);
							anim.SetBool("isWalking",false);
							}
						
						if(crouchButton && crouchButtonSprite){
							crouchButton.image.sprite = crouchButtonSprite;
						}
					}
			
		}
		
		DisableSprintButton();
	}//Sprint button clicked
	
	/// <summary>
	/// Toggles between runOnly and walkOnly, leaving visible the button that switches back: in
	/// run-only the walk button shows, in walk-only the run button.
	/// </summary>
	public void RunOrWalkButtonClicked(){
		willCancelASingleTap = true;
		
		
		if(Time.timeScale < 0.01f){
			return;
		}
		if(meMover){
			if(meMover.walkOnly){
				if(runButton){
					runButton.enabled = false;
					if(runButton.image){
						runButton.image.enabled = false;
					}
				}
				
				if(walkButton){
					walkButton.enabled = true;
					if(walkButton.image){
						
						walkButton.image.enabled = true;
					}
				}
				
				meMover.runOnly = true;
				meMover.walkOnly = false;
			}else{
				if(walkButton){
					walkButton.enabled = false;
					if(walkButton.image){
						
						walkButton.image.enabled = false;
					}
				}
				
				if(runButton){
					runButton.enabled = true;
					if(runButton.image){
						runButton.image.enabled = true;
					}
				}
				
				meMover.runOnly = false;
				meMover.walkOnly = true;
			}
		}
	}
	
	/// <summary>
	/// Asks TPSGameController for slow motion at 0.3 for slowDuration seconds and locks the button
	/// for 60 / uses-per-minute seconds, truncated: 0.25 gives 240, 1.25 gives 48.
	/// </summary>
	public void SlowButtonClicked(){
		willCancelASingleTap = true;
		if(Time.timeScale < 0.01f){
			return;
		}
		
		if(TPSGameController.instance){
			TPSGameController.instance.GetToSlowMoForSomeTime(0.3f,slowDuration);
		}
		
		timeToUnlockSlowButton = (int)(60f / slowUsagePerMinute);
		
		if(slowButton){
			slowButton.interactable = false;
			if(slowTimeText){
				slowTimeText.text = TheGame.IntegerToString(timeToUnlockSlowButton);
				slowTimeText.gameObject.SetActive(true);
			}
		}
		
	}
	
	/// <summary>
	/// Picks the nearest living enemy whose hitCenter is on screen, in front of the camera and in
	/// range (knife range from the knife, gun range from the gun) and visible from the eye; when
	/// crouching, a ray from 1.85 above the feet may also accept it. Knife mode starts a throw at
	/// it, gun mode makes it the Gunner's target; no candidate shows noSightImage.
	/// </summary>
	public void AutoFireButtonClicked(){
		willCancelASingleTap = true;
		if(Time.timeScale < 0.01f){
			return;
		}
		
		if(isOnKnifeMode){
			if(!myKnife){
				Debug.Log("Player has no KNIFE");
				return;
			}
			
			Enemy [] enemies = FindObjectsOfType<Enemy>();
			Enemy targetEnemyAF = null;
			float prevDist = 10000f;
			
			for(int i = 0;i<enemies.Length;i++){
				Hittable eHittable = enemies[i].GetComponent<Hittable>();
				
				if(eHittable && !eHittable.isDead && eHittable.hitCenter){
					
					Vector3 diff = eHittable.hitCenter.transform.position - myKnife.transform.position;
					float tempDist = diff.magnitude;
					
					
					Vector3 viewportPos = mainCamera.WorldToViewportPoint(eHittable.hitCenter.transform.position);
					if(viewportPos.x > 0 && viewportPos.x < 1
						&& viewportPos.y > 0 && viewportPos.y < 1
						&& viewportPos.z > 0	&& tempDist < knifeThrowRange){
						// Enemies flagged willPostponeAutoFire rank at 0.2 inside the range edge,
						// so any other enemy in range closer than that wins; e.g. range 15 ranks
						// them at 14.8.
						if(enemies[i].willPostponeAutoFire){
							tempDist = knifeThrowRange-0.2f;
						}
						
						if(tempDist < prevDist){
							if(DoISeeThatHittable(eHittable)){
								prevDist = tempDist;
								targetEnemyAF = enemies[i];
							}else if(isOnCrouchMode){
								//EĞER KULLANI EĞİLe ve kafası onun üstündeyse, perde delmeden onun hiti enemy layerda lerken...Üst kısmı kontrolü yap.
								
								Vector3 org = transform.position;
								org.y += 1.85f;
								Vector3 tempCheckPoint = eHittable.transform.position;
								
								if(eHittable.upperVisiblePoint){
									tempCheckPoint = eHittable.upperVisiblePoint.transform.position;
								}else if(eHittable.hitCenter){
									tempCheckPoint = eHittable.hitCenter.transform.position;
								}
								
								RaycastHit rh = new RaycastHit();
								
								// Crouch check: the ray must first meet an enemy body rather than
								// floor or walls within the distance plus 0.5; any enemy body
								// layer counts.
								if(Physics.Raycast(org,tempCheckPoint - org,out rh,tempDist+0.5f,LayerMask.GetMask("EnemyBodiesLayer") | LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer"))){
									if(rh.collider.gameObject.layer == LayerMask.NameToLayer("EnemyBodiesLayer") ){
									}else{
										continue;
									}
									prevDist = tempDist;
									targetEnemyAF = enemies[i];
								}
							}
							
						}
					}
				}
			}
			
			if(targetEnemyAF){
				if(anim){
					anim.SetBool("isThrowing",true);
					knifeThrowTarget = (targetEnemyAF.GetComponent<Hittable>());
				}
			}else{
				if(noSightImage){
					noSightImage.enabled = true;
				}
			}
			
		}
		
		else{
		
		if(!meGunner
		|| !meGunner.myGunAH){
			Debug.Log("Player has no Gunner or Gun");
			return;
		}
		Enemy [] enemies = FindObjectsOfType<Enemy>();
		Enemy targetEnemyAF = null;
		
		float prevDist = 10000f;
		
		for(int i = 0;i<enemies.Length;i++){
			Hittable eHittable = enemies[i].GetComponent<Hittable>();
			
			if(eHittable && !eHittable.isDead && eHittable.hitCenter){
				Vector3 diff = eHittable.hitCenter.transform.position - meGunner.myGunAH.transform.position;
				float tempDist = diff.magnitude;
				
				
				Vector3 viewportPos = mainCamera.WorldToViewportPoint(eHittable.hitCenter.transform.position);
				if(viewportPos.x > 0 && viewportPos.x < 1
					&& viewportPos.y > 0 && viewportPos.y < 1
					&& viewportPos.z > 0	&& tempDist < meGunner.gunRange){
					if(enemies[i].willPostponeAutoFire){
							tempDist = meGunner.gunRange-0.2f;
						}
						
						if(tempDist < prevDist){
						
							if(DoISeeThatHittable(eHittable)){
								prevDist = tempDist;
								targetEnemyAF = enemies[i];
							}else if(isOnCrouchMode){
								//EĞER KULLANI EĞİLe ve kafası onun üstündeyse, perde delmeden onun hiti enemy layerda lerken...Üst kısmı kontrolü yap.
								
								Vector3 org = transform.position;
								org.y += 1.85f;
								Vector3 tempCheckPoint = eHittable.transform.position;
								
								if(eHittable.upperVisiblePoint){
									tempCheckPoint = eHittable.upperVisiblePoint.transform.position;
								}else if(eHittable.hitCenter){
									tempCheckPoint = eHittable.hitCenter.transform.position;
								}
								
								RaycastHit rh = new RaycastHit();
								
								if(Physics.Raycast(org,tempCheckPoint - org,out rh,tempDist+0.5f,LayerMask.GetMask("EnemyBodiesLayer") | LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer"))){
									if(rh.collider.gameObject.layer == LayerMask.NameToLayer("EnemyBodiesLayer") ){
									}else{
										continue;
									}
									prevDist = tempDist;
									targetEnemyAF = enemies[i];
								}
							}
							
						}
				}
			}
		}
		
		if(targetEnemyAF){
			// The gun target is set while any ammo remains, and riding without horse skill 2
			// dismounts instead; closeness uses the ranked distance.
			if(meGunner){
				Hittable beforeHittable = meGunner.targetHittable;
				if(meGunner.bulletsInClip > 0 || meGunner.extraBulletCount > 0){
					meGunner.targetHittable = targetEnemyAF.GetComponent<Hittable>();
					if(meMover && ridingHorse && TheGame.instance != null && TheGame.instance.horseRidingSkillLevel < 2){
						meMover.willExitHorse = true;
						meGunner.targetHittable = null;
						return;
					}
				}
				
				if(meGunner.bulletsInClip < 1 && anim && !anim.GetBool("isReloading")){
					if(meGunner.dryFireSound){
						AudioSource.PlayClipAtPoint(meGunner.dryFireSound,transform.position);
					}
				}
				
				if(prevDist < enemyClosenessTreshold){
					anim.SetBool("enemyClose",true);
				}else{
					anim.SetBool("enemyClose",false);
				}
				
				if(!anim.GetBool("isShooting")){
					SetTheTurnSide();
				}
				
				}
				
			
		}else{
			if(noSightImage){
				noSightImage.enabled = true;
			}
		}
		
	}//GUN AUTOFIRE FINAL		
	}
	
	/// <summary>
	/// Toggles crouch unless riding, stopping the mover where it stands first; the button sprite
	/// shows the action the next press will take.
	/// </summary>
	public void CrouchButtonClicked(){
		willCancelASingleTap = true;
		if(Time.timeScale < 0.01f){
			return;
		}
		
		if(ridingHorse){
			return;
		}
		
		if(meMover){
			meMover.destinationPoint = transform.position;
		}else{
			Debug.Log("No Mover");
			return;
		}
		
		if(isOnCrouchMode){
			isOnCrouchMode = false;
			
			if(anim){
			
				anim.SetBool("isOnCrouch",false);
				if(meMover.movemode == Mover.MOVEMODE_RUN && !meMover.walkOnly){
					anim.SetBool("isMoving",true);
					anim.SetBool("isWalking",false);
					}
			}
			
			if(crouchButton && crouchButtonSprite){
				crouchButton.image.sprite = crouchButtonSprite;
			}
			
		}else{
			isOnCrouchMode = true;
			
			if(anim){
			anim.SetBool("isOnCrouch",true);
			}
			
			
			
			if(crouchButton && standButtonSprite){
				crouchButton.image.sprite = standButtonSprite;
			}
		}
	}
	

	
	/// <summary>
	/// Starts the reload animation only with the gun in hand, reserve bullets, a clip below
	/// clipSize and no current target.
	/// </summary>
	public void ReloadButtonClicked(){
		willCancelASingleTap = true;
		if(Time.timeScale < 0.01f){
			return;
		}
		
		if(anim && meGunner && meGunner.myGunAH
		&& meGunner.myGunAH.gameObject.activeSelf
			&& meGunner.extraBulletCount > 0 && meGunner.bulletsInClip < meGunner.clipSize
			&& !meGunner.targetHittable
		
		){
			anim.SetBool("isReloading",true);
		}
	}
	
	/// <summary>
	/// Jumps straight to 15 degrees and hides armature and skin; Update does not ease the field of
	/// view in eye mode, so the value holds. Without mainCamera nothing changes, not even the flag.
	/// </summary>
	public void EnterEyeMode(){
		if(mainCamera){
			mainCamera.fieldOfView = 15f;
			
			isOnEyeMode = true;
			
			if(armature){
				armature.SetActive(false);
			}
			
			if(skin){
				skin.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Restores targetedCameraAngle at once rather than easing.
	/// </summary>
	public void ExitEyeMode(){
		if(mainCamera){
			mainCamera.fieldOfView = targetedCameraAngle;
			
			isOnEyeMode = false;
			
			if(armature){
				armature.SetActive(true);
			}
			
			if(skin){
				skin.SetActive(true);
			}
		}
	}
	
	public void EyeButtonClicked(){
		willCancelASingleTap = true;
		if(isOnEyeMode){
			ExitEyeMode();
		}else{
			EnterEyeMode();
		}
	}
	
	/// <summary>
	/// Starts the melee swing unless riding, stops movement and makes the nearest living dipcikable
	/// enemy under 6 units from the gun the Gunner's target; damage is dealt later in
	/// DipcikSwingEnded.
	/// </summary>
	public void DipcikButtonClicked(){
		willCancelASingleTap = true;
		if(Time.timeScale < 0.01f){
			return;
		}
		
		if(ridingHorse){
			return;
		}
		
		if(anim){
			anim.SetBool("isDipciking",true);
			anim.SetBool("isMoving",false);
			anim.SetBool("isShooting",false);
			
		}
		if(meMover){
			meMover.destinationPoint = transform.position;
		}
		
		//find the closest enemy and set it as target
		
			Enemy [] enemies = FindObjectsOfType<Enemy>();
			Enemy targetEnemyAF = null;
			
			float prevDist = 10000f;
			
			for(int i = 0;i<enemies.Length;i++){
				Hittable eHittable = enemies[i].GetComponent<Hittable>();
				
				if(eHittable && !eHittable.isDead && eHittable.hitCenter
				&& meGunner
				&& meGunner.myGunAH
				&& enemies[i].dipcikable
				){
					
					Vector3 diff = eHittable.hitCenter.transform.position - meGunner.myGunAH.transform.position;
					float tempDist = diff.magnitude;
					
					
					if(tempDist < 6f && tempDist < prevDist){
								prevDist = tempDist;
								targetEnemyAF = enemies[i];
							}
				}
			}
		
		if(targetEnemyAF && meGunner){
			meGunner.targetHittable = targetEnemyAF.GetComponent<Hittable>();
		}
	}
	
	public void DipcikSwingStarted(){
		if(dipcikSwingClip && meGunner && meGunner.myGunAH){
			AudioSource.PlayClipAtPoint(dipcikSwingClip,meGunner.myGunAH.transform.position);			
		}
		if(anim){
			anim.SetBool("isJumping",false);			
		}
		if(meMover){
			meMover.isJumping = false;
		}
	}
	
	/// <summary>
	/// Stops turning, keeps the current flat facing as the look rotation, damages every living
	/// dipcikable enemy within dipcikHitRange of the gun, plays the stab sound in knife mode or the
	/// hit sound otherwise when anything was hit, and clears the target.
	/// </summary>
	public void DipcikSwingEnded(){
		//Corner case olabilir. Floor haricinde başka birşeyin terslemek zorunda kalması durumu, henüz düşünülmedi
		if(meMover){
			meMover.StopTurningToTargetHittable();
		}
		if(anim){
			anim.SetBool("isDipciking",false);
		}
		if(meMover){
			Debug.Log("Setting");
		
			Vector3 diff = transform.forward;
			diff.y = 0;
			meMover.SetLastLookRotation(Quaternion.LookRotation(diff));
		}
		Enemy [] enemies = FindObjectsOfType<Enemy>();
		bool isThatAHit = false;
			
			for(int i = 0;i<enemies.Length;i++){
				Hittable eHittable = enemies[i].GetComponent<Hittable>();
				
				if(eHittable && !eHittable.isDead && eHittable.hitCenter
				&& meGunner
				&& meGunner.myGunAH
				&& enemies[i].dipcikable
				){
					
					Vector3 diff = eHittable.hitCenter.transform.position - meGunner.myGunAH.transform.position;
					float tempDist = diff.magnitude;
					
					
					if(tempDist < dipcikHitRange){
							
					eHittable.ReceiveDamage(dipcikDamage);
								isThatAHit = true;
							}
				}
			}
		
		if(isOnKnifeMode){
			if(isThatAHit){
				if(knifeStabClip && myKnife){
				AudioSource.PlayClipAtPoint(knifeStabClip,myKnife.transform.position);			
			}
			}
		}else{
		
		if(isThatAHit
		&& dipcikHitClip && meGunner && meGunner.myGunAH){
			AudioSource.PlayClipAtPoint(dipcikHitClip,meGunner.myGunAH.transform.position);			
		}
		}
		
		if(meGunner){
			meGunner.targetHittable = null;
		}
		if(anim){
			anim.SetBool("isJumping",false);
		}
		if(meMover){
			meMover.isJumping = false;
		}
	}
	
	public void ThrowSwingStarted(){
		if(anim){
			anim.SetBool("isJumping",false);			
		}
		if(meMover){
			meMover.isJumping = false;
		}
	}
	
	/// <summary>
	/// Casts from thePoint toward the player's upper point when crouching, else hitCenter, else the
	/// root, over exactly that distance; true only when the first hit on player, wall, floor or
	/// bullet-target layers is the player layer, and false when nothing is hit.
	/// </summary>
	public bool AmIVisibleFromThatPoint(Vector3 thePoint){
		if(!meHittable || meHittable.isDead){
			return false;
		}
		
		Vector3 diff = new Vector3();
		
		if(isOnCrouchMode && meHittable.upperVisiblePoint){
			diff = meHittable.upperVisiblePoint.transform.position - thePoint;
		}else if(meHittable.hitCenter){
			diff = meHittable.hitCenter.transform.position - thePoint;
		}else{
			diff = meHittable.transform.position - thePoint;
		}
		
		float dist = diff.magnitude;
		
		RaycastHit rh = new RaycastHit();
		
		if(Physics.Raycast(thePoint,diff,out rh,dist,LayerMask.GetMask("PlayerLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("BulletTargetLayer"))){
			int hitLayer = rh.collider.gameObject.layer;
			
			if(hitLayer == LayerMask.NameToLayer("PlayerLayer")){
				//Player hitti bizse gerçekten de bu noktadan görebiliyoruz demektir
				return true;
			}else{
				return false;
			}
			
		}else{
			return false;
		}
		
	}
	
	/// <summary>
	/// Line of sight from eyeCenter: first to hitCenter (or root) against floor, walls and bullet
	/// targets, where the hit collider itself must hold this Hittable; then, with an upper visible
	/// point, against floor, walls and enemy bodies, where a parent Hittable counts. Rays reach 500
	/// units.
	/// </summary>
	public bool DoISeeThatHittable(Hittable htbl){
		if(!eyeCenter){
			Debug.Log("I dont have EYES!");
			return false;
		}
		Vector3 tempCheckPoint = htbl.transform.position; 
				
		if(htbl.hitCenter){
					tempCheckPoint = htbl.hitCenter.transform.position;
		}
		
		RaycastHit rh = new RaycastHit();
		//egercenter den ya da uzerinden check
				Vector3 dist = tempCheckPoint - eyeCenter.transform.position;

				if(Physics.Raycast(eyeCenter.transform.position,dist,out rh,500f,LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer"))){
					Hittable  hitHittable = rh.collider.gameObject.GetComponent<Hittable>();
						
						if(hitHittable == htbl){
							return true;
						}
						
						
				}
				
				if(htbl.upperVisiblePoint){
					dist = htbl.upperVisiblePoint.transform.position - eyeCenter.transform.position;
					if(Physics.Raycast(eyeCenter.transform.position,dist,out rh,500f,LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("EnemyBodiesLayer"))){
					
						Hittable upperHitHittable = rh.collider.gameObject.GetComponentInParent<Hittable>();
						
						if(upperHitHittable == htbl){
							return true;
						}
					}
				}
		
			return false;
	}
	
	/// <summary>
	/// The knife counts as a hit only when a ray from the eye toward the target, within 1.2 times
	/// knifeThrowRange, first meets the target itself; only then is a knife spent, a thrown knife
	/// spawned and the next knife pulled, or the gun when none remain. Otherwise noSightImage shows
	/// and the knife stays.
	/// </summary>
	public void ThrowSwingEnded(){
		if(!meHittable){
			return;
		}
		if(meHittable.isDead){
			return;
		}
		
		if(anim){
			anim.SetBool("isJumping",false);			
		}
		if(meMover){
			meMover.isJumping = false;
		}
		
		//shoot the knife toward the target if the player can see it from eyecenter
		bool isThatAHit = false;
		
		if(myKnife 
		&& eyeCenter
		&& knifeThrowTarget
		&& !knifeThrowTarget.isDead){
			
			Vector3 tempCheckPoint = knifeThrowTarget.transform.position; 
			
			if(knifeThrowTarget.hitCenter){
				tempCheckPoint = knifeThrowTarget.hitCenter.transform.position;
			}
			
			RaycastHit rh = new RaycastHit();
			
			Vector3 dist = tempCheckPoint - eyeCenter.transform.position;
			if(Physics.Raycast(eyeCenter.transform.position,dist,out rh,knifeThrowRange*1.2f,LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer"))){
				
				Hittable hitHittable = rh.collider.gameObject.GetComponent<Hittable>();
						
						if(hitHittable == knifeThrowTarget){
							isThatAHit = true;
						}
			}
			
		}
		
		if(isThatAHit){
			knifeCount --;
			
			KnifeCountUpdated();
			
			if(myKnife){
			
			myKnife.SetActive(false);
			
			if(dipcikSwingClip){
				AudioSource.PlayClipAtPoint(dipcikSwingClip,myKnife.transform.position);			
			}
			}
		}else{
			if(noSightImage){
				noSightImage.enabled = true;
			}
		}
		
		
		if(anim){
			anim.SetBool("isThrowing",false);
			
			if(isThatAHit){
				if(knifeCount > 0){
					anim.SetBool("isPullingKnife",true);
				anim.SetBool("isPullingGun",false);
				}else{
					GunSelectButtonClicked();
				}
			}
		}
		
		
		
		if(myKnife && knifeThrowTarget && !knifeThrowTarget.isDead){
			Vector3 tempTarget = knifeThrowTarget.transform.position;
			
			if(knifeThrowTarget.hitCenter){
				tempTarget = knifeThrowTarget.hitCenter.transform.position;
			}
			
			if(isThatAHit){
			
				// The upward part of the velocity is half gravity times flight time, which cancels
				// the drop over the flight: 16 units at 80 per second flies 0.2 seconds and gets
				// 0.98 extra up at gravity 9.81.
				Vector3 flyUnit = tempTarget - myKnife.transform.position;
				Vector3 throwUnit = flyUnit;
				throwUnit.y -= flyUnit.magnitude *40f;
			
				GameObject thrownOne = Instantiate(thrownKnife,myKnife.transform.position,Quaternion.LookRotation(-throwUnit));
			
				float targetDistance = flyUnit.magnitude;
				float flyDuration = targetDistance / knifeThrowVelocity;
				
				//Script
				Knife knf = thrownOne.GetComponent<Knife>();
				if(knf){
					knf.damage = knifeThrowDamage;
					// The knife lives twice its flight time; turnSpeed is scaled by 30 / distance,
					// e.g. doubled at 15 units.
					knf.lifeTime = flyDuration * 2f;
					knf.targetRotation = Quaternion.LookRotation(flyUnit);
					knf.turnSpeed *= 30f / targetDistance;
					knf.flyTime = flyDuration;
					knf.targetHittable = knifeThrowTarget;
				}
				
				//velocity
				float heightNeeded = flyDuration*-Physics.gravity.y*0.5f;
				
				Rigidbody trb = thrownOne.GetComponent<Rigidbody>();
				if(trb){
					trb.velocity = flyUnit.normalized * knifeThrowVelocity + new Vector3(0,heightNeeded,0);
				}
			}
		}
		
		
		knifeThrowTarget = null;
	}
	
	/// <summary>
	/// With knives left, any gun target, clicked point and turn sides are cleared first. Outside
	/// eye mode, a holstered gun with an active gun button object stops the switch here. Otherwise
	/// it enters knife mode, starts the knife pull, swaps the gun and knife buttons, hides reload
	/// UI and shows the knife count.
	/// </summary>
	public void KnifeSelectButtonClicked(){
		willCancelASingleTap = true;
		if(Time.timeScale < 0.01f){
			return;
		}
		if(isKnifeDisabled){
			return;
		}
		
		if(meGunner && knifeCount > 0){
			ClearEnemyLeftRight();
			meGunner.targetHittable = null;
			clickedAPoint = false;
			
			if(meMover){
					meMover.StopTurningToTargetHittable();
				}
			if(anim){
				anim.SetBool("isShooting",false);
				anim.SetBool("isReloading",false);
			}
		}
		
		if(!isOnEyeMode
		&& meGunner && meGunner.myGunAH
		&& !meGunner.myGunAH.gameObject.activeSelf
		&& gunButton.gameObject.activeSelf){
			return;
		}
		if(knifeCount > 0){
			isOnKnifeMode = true;
			
						if(anim){
							anim.SetBool("isPullingKnife",true);
							anim.SetBool("isPullingGun",false);
							anim.SetBool("isReloading" ,false);
						}
			
			if(knifeButton){
				knifeButton.enabled = false;
				if(knifeButton.image){
			
					knifeButton.image.enabled = false;
				}
			}
			
			if(gunButton){
				gunButton.enabled = true;
				if(gunButton.image){
			
					gunButton.image.enabled = true;
				}
			}
			
			if(reloadButton){
				reloadButton.enabled = false;
				if(reloadButton.image){
			
					reloadButton.image.enabled = false;
				}
				Text [] reloadButtonTexts = reloadButton.GetComponentsInChildren<Text>(true);
				foreach(Text rbText in reloadButtonTexts){
					if(rbText){
						rbText.enabled = false;
					}
				}
			}
			
			if(knivesImage){
				knivesImage.enabled = true;
			}
			
			if(knifeCountText){
				knifeCountText.enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Shows one holder model per knife not in hand: in knife mode one is held, so 4 knives show 3
	/// models.
	/// </summary>
	public void UpdateKnifeSet(){
		if(knifeSetHolder){
			int disc = knifeCount;
			
			if(isOnKnifeMode){
				disc --;
			}
			
			for(int i = 0;i<knifeSetHolder.knifeModels.Length;i++){
				GameObject kif = knifeSetHolder.knifeModels[i];
				
				if(kif){
					if(disc > i){
						kif.gameObject.SetActive(true);
					}else{
						kif.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// In knife mode the gun is holstered and the knife shown; otherwise it completes a gun pull
	/// instead.
	/// </summary>
	public void KnifeGrabbed(){
		if(isOnKnifeMode){
			UpdateKnifeSet();
			
			if(meGunner && meGunner.myGunAH){
				meGunner.myGunAH.gameObject.SetActive(false);
			}
			if(myGunAtHolster){
				myGunAtHolster.gameObject.SetActive(true);
				}
			if(myKnife){
				myKnife.SetActive(true);
					Debug.Log("KnifeGrabed actiavates");
				}
			
			if(anim){
				anim.SetBool("isPullingKnife",false);
				anim.SetBool("isReloading" ,false);
		}
			if(anim){
				anim.SetBool("isJumping",false);			
			}
			if(meMover){
				meMover.isJumping = false;
			}
		
		}else{
			GunGrabbed();
			GunPullEnded();
			if(anim){
				anim.SetBool("isPullingKnife",false);
				anim.SetBool("isPullingGun",false);
			}
		}
	}
	
	public void KnifePullEnded(){
		if(anim){
				anim.SetBool("isPullingKnife",false);
				anim.SetBool("isReloading" ,false);
		}else{
			Debug.Log("KnifePullEnded no anim");
		}
		
		if(anim){
				anim.SetBool("isJumping",false);			
		}
		if(meMover){
			meMover.isJumping = false;
		}
		
	}
	
	/// <summary>
	/// Does nothing while the gun is disabled. In knife mode with a knife in hand it starts the gun
	/// pull, and with the gun model already in hand it stops there. Otherwise it leaves knife mode,
	/// swaps the buttons, shows melee and reload UI and hides the knife count.
	/// </summary>
	public void GunSelectButtonClicked(){
		willCancelASingleTap = true;
		if(Time.timeScale < 0.01f){
			return;
		}
		
		if(isGunDisabled){
			return;
		}
		
		if(isOnKnifeMode && myKnife
		&& myKnife.activeSelf
		&& anim
		){
			if(!anim.GetBool("isPullingGun")){
				anim.SetBool("isPullingGun",true);
			}
		}
		
		if(meGunner && meGunner.myGunAH
		&& meGunner.myGunAH.gameObject.activeSelf){
			return;
		}
		
		isOnKnifeMode = false;
		
		if(anim){
				anim.SetBool("isPullingGun",true);
				anim.SetBool("isPullingKnife",false);
		}
		
		if(gunButton){
			gunButton.enabled = false;
			if(gunButton.image){
			
				gunButton.image.enabled = false;
			}
		}
		
		if(knifeButton && knifeCount > 0){
			knifeButton.enabled = true;
			if(knifeButton.image){
			
				knifeButton.image.enabled = true;
			}
		}
		
		if(dipcikButton){
			dipcikButton.enabled = true;
			if(dipcikButton.image){
			
				dipcikButton.image.enabled = true;
			}
		}
		
		if(reloadButton){
			reloadButton.enabled = true;
			if(reloadButton.image){
			
				reloadButton.image.enabled = true;
			}
			Text [] reloadButtonTexts = reloadButton.GetComponentsInChildren<Text>(true);
			foreach(Text rbText in reloadButtonTexts){
				if(rbText){
					rbText.enabled = true;
				}
			}
		}
		
		if(knivesImage){
				knivesImage.enabled = false;
			}
			
			if(knifeCountText){
				knifeCountText.enabled = false;
			}
	}
	
	/// <summary>
	/// Refreshes the holder models, puts the gun in hand and hides the knife and holster gun.
	/// </summary>
	public void GunGrabbed(){
		UpdateKnifeSet();
		
		if(meGunner && meGunner.myGunAH){
			meGunner.myGunAH.gameObject.SetActive(true);
		}
		if(myGunAtHolster){
			myGunAtHolster.gameObject.SetActive(false);
		}
		
		if(myKnife){
			myKnife.SetActive(false);
		}
		
		if(anim){
			anim.SetBool("isJumping",false);			
		}
		if(meMover){
			meMover.isJumping = false;
		}
	}
	
	public void GunPullEnded(){
		if(anim){
			anim.SetBool("isPullingGun",false);
		}
		if(anim){
			anim.SetBool("isJumping",false);			
		}
		if(meMover){
			meMover.isJumping = false;
		}
		
		// Hides the knife button when no knives remain.
		if(knifeButton && knifeCount < 1){
			knifeButton.enabled = false;
			
			if(knifeButton.image){
			
				knifeButton.image.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Refreshes the count text. Outside knife mode with knives left it shows the knife button, and
	/// when the gun button object is inactive it switches to the knife at once, clearing
	/// willCancelASingleTap so no tap is lost; in knife mode with an empty hand it shows the next
	/// knife.
	/// </summary>
	public void KnifeCountUpdated(){
		if(knifeCountText){
			knifeCountText.text = TheGame.IntegerToString(knifeCount);
		}
		
		//if no knifeButton, let it activate
		if(knifeButton && knifeCount > 0 && !isOnKnifeMode){
			knifeButton.enabled = true;
			if(knifeButton.image){
			
				knifeButton.image.enabled = true;
			}
		
			if(!gunButton.gameObject.activeSelf){
				KnifeSelectButtonClicked();
				willCancelASingleTap = false;
			}
		}else if(knifeCount > 0 && isOnKnifeMode && myKnife && ! myKnife.activeSelf){
			myKnife.SetActive(true);
		}
	}
	
	public void ScoreUpdated(){
		if(scoreText){
			scoreText.text = TheGame.IntegerToString(score);
		}
	}
	
	/// <summary>
	/// Ignored while the message panel is up. While running it leaves map mode if in it, otherwise
	/// stops time and opens the pause panel. While stopped it restores TPSGameController's targeted
	/// time scale, or 1, and scales fixedDeltaTime with it, e.g. 0.5 halves the physics step.
	/// </summary>
	public void PauserButtonClicked(){
		willCancelASingleTap = true;
		if(pauserMessagePanel && pauserMessagePanel.activeSelf){
			return;
		}
		if(Time.timeScale > 0.01f){
			
			
			if(isOnMapMode){
			
				ExitMapMode();
				StartScroll();
			}else{
				Time.timeScale = 0f;
				
				if(pauserMainPanel){
					pauserMainPanel.SetActive(true);
				}
				if(exitSurePanel){
					exitSurePanel.SetActive(false);
				}
				
				if(restartSurePanel){
					restartSurePanel.SetActive(false);
				}
				
				StopScroll();
			}
		}else{
			//pauseri kapat
			if(TPSGameController.instance){
				Time.timeScale = TPSGameController.instance.targetedTimeScale;
			}else{
				Time.timeScale = 1;
			}
			
			Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;
			
			
			if(pauserMainPanel){
					pauserMainPanel.SetActive(false);
				}
				if(exitSurePanel){
					exitSurePanel.SetActive(false);
				}
				if(restartSurePanel){
					restartSurePanel.SetActive(false);
				}
			StartScroll();
		}
	}
	
	public void PauserExitButtonClicked(){
		willCancelASingleTap = true;
		if(exitSurePanel){
			exitSurePanel.SetActive(true);
		}
		
		if(pauserMainPanel){
			pauserMainPanel.SetActive(false);
		}
		
		if(restartSurePanel){
			restartSurePanel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Closes the message panel and restores the time scale the same way as unpausing.
	/// </summary>
	public void PauserMessageOkayButtonClicked(){
		willCancelASingleTap = true;
		
		StartScroll();
		
		if(pauserMessagePanel){
			pauserMessagePanel.SetActive(false);
		}
		
		if(TPSGameController.instance){
				Time.timeScale = TPSGameController.instance.targetedTimeScale;
			}else{
				Time.timeScale = 1;
			}
			
			Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;
			
	}
	
	public void PauserRestartButtonClicked(){
		willCancelASingleTap = true;
		if(exitSurePanel){
			exitSurePanel.SetActive(false);
		}
		
		if(pauserMainPanel){
			pauserMainPanel.SetActive(false);
		}
		
		if(restartSurePanel){
			restartSurePanel.SetActive(true);
		}
	}
	
	public bool IsLoadingModeInitiated(){
		return loadingModeInitiated;
	}
	
	/// <summary>
	/// One-way switch into loading: shows the wheel, leaves map mode and hides the pause, time-up
	/// and mission buttons.
	/// </summary>
	public void GetToLoadingMode(){
		loadingModeInitiated = true;
		if(loadingWheel){
			loadingWheel.SetActive(true);
		}
		if(isOnMapMode){
			ExitMapMode();
		}
		if(pauserButton){
			pauserButton.gameObject.SetActive(false);
		}
		if(timeUpPanel){
			timeUpPanel.SetActive(false);
		}
		if(goToMissionButton){
			goToMissionButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Main map and direct-exit scenes go to the main menu. Hostage and parkour scenes record a
	/// living player's position first; then the last main map loads when its name is longer than 2
	/// characters, else the main menu. An interstitial is requested and the time scale restored.
	/// </summary>
	public void ExitSureButtonClicked(){
		willCancelASingleTap = true;
		if(exitSurePanel){
			exitSurePanel.SetActive(false);
		}
		GetToLoadingMode();
		
		if(SceneLoader.instance){
			if(SceneLoader.instance.isOnMainMap){
				SceneLoader.instance.LoadScene("Scenes/MainMenuScene");
			}else if(TPSGameController.instance && TPSGameController.instance.exitsToMainMenuDirectly){
				SceneLoader.instance.LoadScene("Scenes/MainMenuScene");
			}else{
				if(TPSGameController.instance){
					if(HostageSavingSceneController.instance){
						if(TPSGameController.thePlayer.meHittable && !TPSGameController.thePlayer.meHittable.isDead){
							TPSGameController.instance.RecordPosition(false);
						}
					}else if(ParkourSceneController.instance){
						if(TPSGameController.thePlayer.meHittable && !TPSGameController.thePlayer.meHittable.isDead){
							TPSGameController.instance.RecordPosition(false);
						}
					}
				}
				if(SceneLoader.instance.lastEnteredMainMap.Length > 2){
					SceneLoader.instance.LoadScene(SceneLoader.instance.lastEnteredMainMap);
				}else{
					SceneLoader.instance.LoadScene("Scenes/MainMenuScene");
				}
			}
		}
		
		ShowTheInter();
		if(TPSGameController.instance){
			Time.timeScale = TPSGameController.instance.targetedTimeScale;
		}else{
			Time.timeScale = 1;
		}
		Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;
	}
	
	/// <summary>
	/// Resets health to the spawn ratio in TheGame and the Hittable, carries the mission rewards
	/// into SceneLoader except in endless hunts, and reloads the last entered scene.
	/// </summary>
	public void RestartSureButtonClicked(){
		willCancelASingleTap = true;
		if(TheGame.instance != null){
			TheGame.instance.lastHealthRatio = startingHealthRatio;
			if(meHittable){
				meHittable.hitPoints = meHittable.startingHitPoints * startingHealthRatio;
			}
		}
		
		if(TPSGameController.instance
		&& !TPSGameController.instance.isEndlessHunt
		&& SceneLoader.instance
		){
			SceneLoader.instance.nextMissionBaseRewardAkce = TPSGameController.instance.akceToEarnOnCompletion;
			SceneLoader.instance.nextMissionBaseRewardExper = TPSGameController.instance.experToEarnOnCompletion;
		}
		
		if(restartSurePanel){
			restartSurePanel.SetActive(false);
		}
		GetToLoadingMode();
		
		if(SceneLoader.instance && TheGame.instance != null){
			SceneLoader.instance.LoadScene(TheGame.instance.lastEnteredSceneFileName);
		}
		ShowTheInter();
		if(TPSGameController.instance){
			Time.timeScale = TPSGameController.instance.targetedTimeScale;
		}else{
			Time.timeScale = 1;
		}
		Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;
	}
	
	public void ShowLeaderboardButtonClicked(){
		Social.ShowLeaderboardUI();
	}
	
	/// <summary>
	/// Leaves horse, eye and map modes, hides navigation, pause and reward UI, and shows the
	/// time-up panel after 1.5 seconds.
	/// </summary>
	public void PlayerDied(){
		
		if(gafa){
			Destroy(gafa);
			gafa = null;
		}
		if(aimImage){
			aimImage.enabled = false;
		}
		
		if(ridingHorse){
			ExitHorse();
		}
		
		if(isOnEyeMode){
			ExitEyeMode();
		}
		
		if(isOnMapMode){
			ExitMapMode();
		}
		
		//Buttons
		if(mapButton){
			mapButton.gameObject.SetActive(false);
			isMapEnabled = false;
		}
		
		if(eyeButton){
			eyeButton.gameObject.SetActive(false);
		}
		
		runDisabled = true;
		if(runButton){
					runButton.gameObject.SetActive(false);
		}
		
		if(walkButton){
					walkButton.gameObject.SetActive(false);
				}
		
		DisableJumpButton();
		DisableCrouchButton();
		
		Invoke("ShowTimeUpPanel",1.5f);
		
		if(pauserButton){
			pauserButton.gameObject.SetActive(false);
		}
		
		if(pauserMainPanel){
					pauserMainPanel.SetActive(false);
				}
				if(exitSurePanel){
					exitSurePanel.SetActive(false);
				}
				if(restartSurePanel){
					restartSurePanel.SetActive(false);
				}
		
		if(pauserMessagePanel){
			pauserMessagePanel.SetActive(false);
		}
		
		if(akceToGetText){
			akceToGetText.gameObject.SetActive(false);
		}
		
		if(akcePenaltyText){
			akcePenaltyText.gameObject.SetActive(false);
		}
		
		if(experToGetText){
			experToGetText.gameObject.SetActive(false);
		}
		
		if(experPenaltyText){
			experPenaltyText.gameObject.SetActive(false);
		}
		
	}
	
	public void ShowTimeUpPanel(){
		if(timeUpPanel){
			timeUpPanel.SetActive(true);
		}
		// Frees the cursor on PC so the panel can be used.
		StopScroll();
	}
	
	public void ExitNotSureButtonClicked(){
		willCancelASingleTap = true;
		if(exitSurePanel){
			exitSurePanel.SetActive(false);
		}
		if(pauserMainPanel){
			pauserMainPanel.SetActive(true);
		}
		if(restartSurePanel){
			restartSurePanel.SetActive(false);
		}
	}
	
	public void RestartNotSureButtonClicked(){
		willCancelASingleTap = true;
		if(exitSurePanel){
			exitSurePanel.SetActive(false);
		}
		if(pauserMainPanel){
			pauserMainPanel.SetActive(true);
		}
		if(restartSurePanel){
			restartSurePanel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Damage starts above 8 units of fall: the fraction of starting hit points is 0.002 times
	/// height squared, e.g. 10 units costs 20 percent and about 22.4 units the full amount.
	/// </summary>
	public void FallDetected(float withYVelocity,float fallStartY){
		
		if(!meMover){
			return;
		}
		
		meMover.RunningFootHit();
		float fallHeight = fallStartY - transform.position.y;
		
		if(fallHeight > 8f){
			if(meHittable){
				float takenPercentage = fallHeight * fallHeight *0.002f;
				meHittable.ReceiveDamage(takenPercentage*meHittable.startingHitPoints);
			}
		}
		
	}
	
	public void CrippleEnded(){
		if(meMover){
			meMover.isCrippled = false;
			
			// The fall start height becomes the current one, so the next fall is measured from
			// here.
			meMover.lastFallStartY = transform.position.y;
		}
		if(anim){
			anim.ResetTrigger("Fall");
		}
	}
	
	public void ClearEnemyLeftRight(){
		if(meMover){
			meMover.enemyToTheLeft = false;
			meMover.enemyToTheRight = false;
		}
		if(anim){
			anim.SetBool("enemyToTheLeft" ,false);
			anim.SetBool("enemyToTheRight" ,false);
		}
	}
	
	public void ShowTheInter(){
		if(GPGController.instance){
			GPGController.instance.ShowSingleInterstitial();
		}
		
	}
	
	public void MapButtonClicked(){
		willCancelASingleTap = true;
		if(isOnMapMode){
			ExitMapMode();
		}else{
			EnterMapMode();
		}
	}
	
	/// <summary>
	/// Copies only x and z, keeping the mark's own height.
	/// </summary>
	public void MarkCompassTargetOnMap(){
		if(compassTarget){
			if(compassTargetMapMark){
				Vector3 markedPos = compassTargetMapMark.transform.position;
				markedPos.x = compassTarget.transform.position.x;
				markedPos.z = compassTarget.transform.position.z;
				
				compassTargetMapMark.transform.position = markedPos;
				compassTargetMapMark.SetActive(true);
			}
		}else{
			if(compassTargetMapMark){
				compassTargetMapMark.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Swaps to the map camera, moved above the player at its own height, turns fog off, hides
	/// controls and the joystick image, and turns BillboardedFprMap objects to face down.
	/// isOnMapMode is set even without a map camera.
	/// </summary>
	public void EnterMapMode(){
		StopScroll();
		isOnMapMode = true;
		if(mapCamera){
			RenderSettings.fog = false;
			MarkCompassTargetOnMap();
			mapCamera.enabled = true;
			if(mainCamera){
				mainCamera.enabled = false;
			}
			
			if(playerControlPanel){
				playerControlPanel.SetActive(false);
			}
		
			if(joystick){	
				var j = joystick.GetComponent<Image>();
				if(j){
					j.enabled = false;
				}
			}
			
			Vector3 camPosit = transform.position;
			camPosit.y = mapCamera.transform.position.y;
			mapCamera.transform.position = camPosit;
		}
		
		if(goToMissionButton){
			goToMissionButton.gameObject.SetActive(false);
		}
		if(notificationText2){
			notificationText2.enabled = false;
			notificationText2.color = new Color(1f,1f,1f);
		}
		
		BillboardedFprMap [] bis = FindObjectsOfType<BillboardedFprMap>();
		for(int i = 0;i<bis.Length;i++){
			bis[i].transform.rotation = Quaternion.LookRotation(Vector3.down);
		}
	}
	
		public void ExitMapMode(){
		StartScroll();
		isOnMapMode = false;
		if(mapCamera){
			// Fog stays off when TPSGameController.currentQL is below 1, otherwise the fog setting
			// from Start returns.
			if(TPSGameController.instance && TPSGameController.instance.currentQL < 1){
				RenderSettings.fog = false;
			}else{
				RenderSettings.fog = isFogEnabledOnStart;
			}
			mapCamera.enabled = false;
			if(mainCamera){
				mainCamera.enabled = true;
			}
			
			if(joystick){	
				var j = joystick.GetComponent<Image>();
				if(j){
					j.enabled = true;
				}
			}
		}
		
		if(playerControlPanel){
				playerControlPanel.SetActive(true);
			}
			
			if(notificationText){
			notificationText.enabled = false;
			notificationText.color = new Color(1f,1f,1f);
		}
			if(notificationText2){
			notificationText2.enabled = false;
			notificationText2.color = new Color(1f,1f,1f);
		}
		
	}
	
	/// <summary>
	/// Releases the cursor, destroys the scene's horse unless it travels on, either as the ridden
	/// or last-ridden horse with a recorded position pending or as SceneLoader's kept horse, and
	/// clears the static player reference.
	/// </summary>
	void OnDestroy(){
		if(StartupManager.isPC){
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;	
		}
		
		if(horseToDestroyOnDestroy){
			bool isHorseKept = false;
			
			if(ridingHorse && ridingHorse == horseToDestroyOnDestroy
			&& SceneLoader.instance && SceneLoader.instance.willStartAtRecordedPosition){
				isHorseKept = true;
			}else if(lastRidingHorse && lastRidingHorse == horseToDestroyOnDestroy
			&& SceneLoader.instance && SceneLoader.instance.willStartAtRecordedPosition){
				isHorseKept = true;
			}else if(SceneLoader.instance && SceneLoader.instance.keptHorse
			&& SceneLoader.instance.keptHorse == horseToDestroyOnDestroy){
				isHorseKept = true;
			}
			
			if(!isHorseKept){
				Destroy(horseToDestroyOnDestroy.gameObject);
			}
		}
		
		TPSGameController.thePlayer = null;
	}
	
	public void UpdateAkceText(){
		if(akceText && TheGame.instance != null){
			akceText.text = TheGame.IntegerToString(TheGame.instance.akce);
		}
		
		if(akceToGetText){
			if(TPSGameController.instance && TPSGameController.instance.akceToEarnOnCompletion > 0){
				akceToGetText.text = "+" + TheGame.IntegerToString(TPSGameController.instance.akceToEarnOnCompletion);
				akceToGetText.gameObject.SetActive(true);
			}else{
				akceToGetText.text = string.Empty;
				akceToGetText.gameObject.SetActive(false);
			}
		}
		
		if(akcePenaltyText){
			if(GPGController.instance && GPGController.instance.isThereAnAdFailure && TPSGameController.instance && TPSGameController.instance.akceToEarnOnCompletion > 0){
				// The penalty is the reward times adFailureAkceReductionRate rounded up, e.g. 25
				// at 0.3 shows -8.
				akcePenaltyText.text = "-" + TheGame.IntegerToString((int)Mathf.Ceil(TPSGameController.instance.akceToEarnOnCompletion*TPSGameController.instance.adFailureAkceReductionRate));
				akcePenaltyText.gameObject.SetActive(true);
			}else{
				akcePenaltyText.text = string.Empty;
				akcePenaltyText.gameObject.SetActive(false);
			}
		}
	}
	
	public void UpdateIntelText(){
		if(intelUI){
			// Intel shows only on the main map and only when nonzero.
			if(!SceneLoader.instance || !SceneLoader.instance.isOnMainMap){
				intelUI.gameObject.SetActive(false);
			
			}else if(TheGame.instance != null){
				if(TheGame.instance.intel == 0){
					intelUI.gameObject.SetActive(false);
				}else{
					intelUI.gameObject.SetActive(true);
					if(intelText){
						intelText.text = string.Empty + TheGame.IntegerToString(TheGame.instance.intel);
					}
				}
			}
		}
	}
	
	public void UpdateExperText(){
		if(TheGame.instance == null || !TPSGameController.instance){
			Debug.Log("TheGame or TPSGC is null. Not Updating");
			return;
		}
		
		if(experUI){
			// Hidden when both experience and the mission reward are zero.
			if(TheGame.instance.experience == 0 && TPSGameController.instance.experToEarnOnCompletion == 0){
				experUI.gameObject.SetActive(false);
			}else{
				experUI.gameObject.SetActive(true);
			}
		}
		
		if(experText){
			
			experText.text = TheGame.IntegerToString(TheGame.instance.experience);
		}
		
		if(experToGetText){
			if(TPSGameController.instance.experToEarnOnCompletion > 0){
				experToGetText.text = "+" + TheGame.IntegerToString(TPSGameController.instance.experToEarnOnCompletion);
				experToGetText.gameObject.SetActive(true);
			}else{
				experToGetText.text = string.Empty;
				experToGetText.gameObject.SetActive(false);
			}
		}
		
		if(experPenaltyText){
			if(GPGController.instance && GPGController.instance.isThereAnAdFailure && TPSGameController.instance && TPSGameController.instance.experToEarnOnCompletion > 0){
				experPenaltyText.text = "-" + TheGame.IntegerToString((int)Mathf.Ceil(TPSGameController.instance.experToEarnOnCompletion*TPSGameController.instance.adFailureAkceReductionRate));
				experPenaltyText.gameObject.SetActive(true);
			}else{
				experPenaltyText.text = string.Empty;
				experPenaltyText.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Re-enables melee and crouch, keeps the horse heading as look direction, restores the belt
	/// collider and passes the horse's forward speed to both bodies so the player keeps momentum,
	/// then stops the horse and returns the player's rigidbody to gravity.
	/// </summary>
	public void ExitHorse(){
		if(dipcikButton){
			dipcikButton.interactable = true;
		}
		
		if(crouchButton){
			crouchButton.interactable = true;
		}
		
		if(meMover){
			meMover.willExitHorse = false;
			meMover.lastFallStartY = transform.position.y;
			if(ridingHorse){
				meMover.SetLastLookRotation(	ridingHorse.transform.rotation);
				
			}
		}
		if(anim){
		anim.SetBool("isOnHorse",false);
		}
		if(ridingHorse){
			ridingHorse.SayBrss();
			if(ridingHorse.beltCollider){
				ridingHorse.beltCollider.isTrigger = false;
			}
			
			ridingHorse.targetedSpeed = 0;
			
			if(ridingHorse.myBody){
				ridingHorse.myBody.velocity = ridingHorse.transform.forward.normalized * ridingHorse.currentSpeed;
				playerRigidBody.velocity = ridingHorse.myBody.velocity;
			}
			ridingHorse.currentSpeed = 0;
			if(ridingHorse.anim){
				ridingHorse.anim.SetFloat("currentSpeed",0f);
			}
			ridingHorse = null;
		}
		if(playerRigidBody){
			playerRigidBody.useGravity = true;
			playerRigidBody.isKinematic = false;
		}
			
	}
	
	public float GetKnifeThrowDist(){
		return knifeThrowRange;
	}
	
	private void ShowRewardText(){
		// Built only when localization is ready, padded with blank lines.
		if(LocalizationManager.instance && LocalizationManager.instance.GetIsReady()){
			string rewText = "\n\n+"+akceFromLastRewardedVideo+" "
			+ LocalizationManager.instance.GetLocalizedValue("akce_plural")
			+ " "
			+ LocalizationManager.instance.GetLocalizedValue("added")
			+ " ("
			 + LocalizationManager.instance.GetLocalizedValue("from_rewarded_video")
			 + ")\n\n";
			
			ShowRawText2(rewText);
		}
	}
	
	public void MultiSearchStarted(){
		ShowNotification(null,"search_started_keep_playing");
		// The second message follows 10 seconds later.
		Invoke("ShowMultiSearchFirstMessage",10f);
	}
	
	public void ShowMultiSearchFirstMessage(){
		ShowNotification2(null,"multi_starts_imm_mes");
	}
	
	public void StartScroll(){
		// PC only; hides and locks the cursor and re-arms the scroll filter.
		if(!StartupManager.isPC){
			return;
		}
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
			//Noise on btn click
			mayScrollCam = true;
			willCancelAScroll = true;
	}
	
	public void StopScroll(){
		// PC only; stops mouse look and frees the cursor.
		if(!StartupManager.isPC){ 
			return;
		}
			mayScrollCam = false;
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
	}
}//ThirdPersonCharacter Finish
