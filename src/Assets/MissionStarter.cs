/*
 * Runs a trigger zone that offers the player a mission, shop or other activity and then starts it.
 * Start first decides whether the zone should exist at all. It removes itself when a waiting room
 * is already open, when its activity type matches the last completed one, when its scene is done
 * or still locked, or when intel does not fit. It also fills requirements and rewards from the
 * SceneLoader chapter table or works them out from chapter counters. On player entry,
 * PerformPlayerEntered checks the requirements, shows the enter button and a reward notification,
 * and records itself on the player. StartMyScene pays out, opens a waiting room or switches scene,
 * then removes the object.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MissionStarter : MonoBehaviour {
    
	/// <summary>
	/// When false, StartMyScene only hides the enter button instead of switching scene; the object
	/// is still destroyed and its rewards still stored.
	/// </summary>
	public bool willLoadMyScene = true;

	public AudioSource briefingAudioSource;

	public bool isSpecial;
    /// <summary>
    /// With horseRidingSkillLevel below 1, the enter button stays hidden and a riding notification
    /// replaces the reward text.
    /// </summary>
    public bool requiresRiding;
    public bool hasASpecialDescription;
    public string specialDescription = string.Empty;

    /// <summary>
    /// Part of the intel gate in Start: without a glow assigned, an unmet intel requirement neither
    /// hides nor removes this starter.
    /// </summary>
    public GameObject glow;

    public bool compassShouldPointToVisualObject;
    /// <summary>
    /// On player entry this civilian is stopped and turned to the player; for isHarac it also
    /// supplies the center position.
    /// </summary>
    public Civilian attachedCivilian;
	/// <summary>
	/// Matched against each chapter mission's sceneFile in Start, checked for completion, and
	/// passed to SwitchScene.
	/// </summary>
	public string sceneFileToStart;
	/// <summary>
	/// Start removes this starter unless TheGame reports this scene completed.
	/// </summary>
	public string sceneFileToUnlock;
	/// <summary>
	/// Hidden while the player stands inside the trigger and shown again on exit.
	/// </summary>
	public GameObject visualObject;

	/// <summary>
	/// Type flags choose which lastCompletedMissionType removes this starter in Start and which
	/// branch StartMyScene takes.
	/// </summary>
	public bool isEndlessHunt;
	public bool isMultiplayer;
	public bool isGangFight;
	public bool isWeaponShop;
	public bool isSeclusion;
	public bool isParkourRun;
    public bool isHostageSaving;
    public bool isArmorShop;
    public bool isAbdest;
    public bool isNamaz;
	public bool isAid;
	public bool isHarac;

    /// <summary>
    /// Set to true in Start when sceneFileToStart matches an entry in the chapter table.
    /// </summary>
    public bool isMainMission;

	/// <summary>
	/// Compared in PerformPlayerEntered against the counters for SceneLoader.lastEnteredChapter;
	/// overwritten from the chapter table for table missions.
	/// </summary>
	public int requiredParkoursDone;
	public int requiredGangsCleared;

	/// <summary>
	/// A value of zero means "derive it": Start fills in a reward only while it is still zero.
	/// </summary>
	public int rewardAkce;
	public int rewardExper;
	public int rewardIntel;

	/// <summary>
	/// Intel needed both for the Start visibility gate and for the entry check in
	/// PerformPlayerEntered.
	/// </summary>
	public int requiredIntel;

	public bool willRecordPositionOnGo;
	public bool willKeepTheHorseOnGo;

	/// <summary>
	/// A parkour starter survives only when done-count modulo parkoursInThisChapter equals this
	/// index; with 3 per chapter and 4 done, 4 % 3 = 1, so only starter 1 stays.
	/// </summary>
	public int requiredParkourNumber;

	private void Start()
	{
		// The WaitingRoomController created by StartMyScene persists across loads, so while it
		// exists multiplayer starters remove themselves.
		if (isMultiplayer  && WaitingRoomController.instance)
		{
			Destroy(gameObject);
			return;
		}

		// A starter whose type equals the type just completed is removed, so that activity is not
		// offered again in this load.
		if (TheGame.instance != null)
		{
			if (isGangFight && TheGame.instance.lastCompletedMissionType == TheGame.MISSIONTYPE_GANG)
			{
				Destroy(gameObject);
				return;
			}
			if (isParkourRun && TheGame.instance.lastCompletedMissionType == TheGame.MISSIONTYPE_PARKOUR)
			{
				Destroy(gameObject);
				return;
			}
            if (isHostageSaving && TheGame.instance.lastCompletedMissionType == TheGame.MISSIONTYPE_HOSTAGE)
			{
                Destroy(gameObject);
				return;
			}
            if (isAid && TheGame.instance.lastCompletedMissionType == TheGame.MISSIONTYPE_AID)
			{
                Destroy(gameObject);
				return;
			}
            if (isHarac && TheGame.instance.lastCompletedMissionType == TheGame.MISSIONTYPE_HARAC)
			{
                Destroy(gameObject);
				return;
			}
            if (isEndlessHunt && TheGame.instance.lastCompletedMissionType == TheGame.MISSIONTYPE_ENDLESSHUNT)
			{
                Destroy(gameObject);
				return;
			}
		}

		if (SceneLoader.instance)
		{
            // Every chapter and mission is scanned; if several entries share the scene file, the
            // last one wins. A match zeroes rewardIntel, so intel then comes only from the type
            // flags below.
            for (int i=0;i<SceneLoader.instance.chapters.Length;i++)
            {
                for (int j=0;j<SceneLoader.instance.chapters[i].missions.Length;j++)
                {
                    if (SceneLoader.instance.chapters[i].missions[j].sceneFile == sceneFileToStart)
                    {
                        requiredGangsCleared = SceneLoader.instance.chapters[i].missions[j].requiredGangsCleared;
                        requiredParkoursDone = SceneLoader.instance.chapters[i].missions[j].requiredParkoursDone;
                        rewardAkce = SceneLoader.instance.chapters[i].missions[j].rewardAkce;
                        rewardExper = SceneLoader.instance.chapters[i].missions[j].rewardExper;
                        rewardIntel = 0;
                        requiredIntel = SceneLoader.instance.chapters[i].missions[j].requiredIntel;
                        isMainMission = true;
                    }
                }
            }
            // Gang reward is start + cleared × increase; with start 100, increase 20 and 3 gangs
            // cleared, that gives 160. The rates come from lastEnteredChapter, but the count comes
            // from countingChapter.
            if (rewardAkce == 0)
			{
				if (isGangFight)
				{
                    if (TheGame.instance != null)
                    {
						rewardAkce = SceneLoader.instance.chapters[SceneLoader.instance.lastEnteredChapter].gangRewardAkceStart + TheGame.instance.chapterGangsCleared[SceneLoader.instance.countingChapter] * SceneLoader.instance.chapters[SceneLoader.instance.lastEnteredChapter].gangRewardAkceIncrease;
                    }
				} else if (isParkourRun)
				{
                    if (TheGame.instance != null)
                    {
                        // This filter runs only when rewardAkce was still zero, so a parkour
                        // starter with a preset or table akce reward skips it.
                        int modded = TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] % SceneLoader.instance.chapters[SceneLoader.instance.countingChapter].parkoursInThisChapter;
                        if (modded != requiredParkourNumber)
                        {
                            Destroy(gameObject);
                            return;
                        }
                        // Same linear formula as gangs, using the chapter's parkour start and
                        // increase.
                        rewardAkce = SceneLoader.instance.chapters[SceneLoader.instance.lastEnteredChapter].parkourRewardAkceStart + TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] * SceneLoader.instance.chapters[SceneLoader.instance.lastEnteredChapter].parkourRewardAkceIncrease;
                    }
				}
			}

			// Experience follows the same scheme. Aid gives the lastEnteredChapter index itself,
			// so chapter index 0 yields no experience reward.
			if (rewardExper == 0)
			{
				if (isGangFight)
				{
                    if (TheGame.instance != null)
                    {
                        rewardExper = SceneLoader.instance.chapters[SceneLoader.instance.lastEnteredChapter].gangRewardExperStart + TheGame.instance.chapterGangsCleared[SceneLoader.instance.countingChapter] * SceneLoader.instance.chapters[SceneLoader.instance.lastEnteredChapter].gangRewardExperIncrease;
                    }
				} else if (isParkourRun)
				{
                    if (TheGame.instance != null)
                    {
                        rewardExper = SceneLoader.instance.chapters[SceneLoader.instance.lastEnteredChapter].parkourRewardExperStart + TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] * SceneLoader.instance.chapters[SceneLoader.instance.lastEnteredChapter].parkourRewardExperIncrease;
                    }
                } else if (isAid)
                {
                    if (TheGame.instance != null)
                    {
						rewardExper = SceneLoader.instance.lastEnteredChapter;
                    }
				}
			}

			// Gang, hostage, parkour and aid activities each earn one intel point when no intel
			// reward was set.
			if (rewardIntel == 0)
			{
				if (isGangFight)
				{
					rewardIntel = 1;
                }else if (isHostageSaving)
                {
                    rewardIntel = 1;
                }
				else if (isParkourRun)
                {
					rewardIntel = 1;
				} else if (isAid)
				{
                    rewardIntel = 1;
				}
			}
		} else {
            // Without a SceneLoader, the serialized requirement and reward values are used
            // unchanged.
            Debug.Log("Sceneloader problem");
		}

        if (TheGame.instance != null)
        {
            // A story starter with no activity flag is removed once its scene is completed, but
            // only when a TPSGameController exists and is not in endless hunt mode. Destroy takes
            // effect at frame end, so the checks below still run.
            if (!isEndlessHunt && !isMultiplayer && !isGangFight && !isWeaponShop && !isArmorShop && !isSeclusion && !isParkourRun && TPSGameController.instance && !TPSGameController.instance.isEndlessHunt && !isHostageSaving && !isAbdest && !isNamaz && !isAid && !isHarac && TheGame.instance.IsSceneCompleted(sceneFileToStart))
            {
                Destroy(gameObject);
            }
            if (TheGame.instance.IsSceneCompleted(sceneFileToUnlock))
            {
            } else {
                Destroy(gameObject);
            }

            // Intel from required up to required+1 qualifies; with required 3, intel 3 or 4 does.
            // Any other value (too low, or 5 and up) goes to the else branch if a glow is
            // assigned.
            if (StartupManager.isIntellingActive || StartupManager.isTester)
            {
                if (requiredIntel > 0 && TheGame.instance.intel >= requiredIntel && TheGame.instance.intel < requiredIntel + 2)
                {
                    // Invoke looks the method up by its name string, so renaming either SetMeAs
                    // method silently stops this call.
                    Invoke("SetMeAsIntelMissionStarter", 2f);
                }
                else if (requiredIntel > 0 && glow)
                {
                    Invoke("SetMeAsNoIntelMissionStarter", 0.2f);
                    glow.gameObject.SetActive(false);
                }
            }
            else
            {
                // Outside the intel system, an unmet intel requirement removes the starter, but
                // only if a glow is assigned.
                if (requiredIntel > 0 && TheGame.instance.intel >= requiredIntel)
                {
                }
                else if (requiredIntel > 0 && glow)
                {
                    Destroy(gameObject);
                }
            }
            
            
        } else {
            Debug.Log("TheGame instance is null");
        }
    }

	/// <summary>
	/// The controller holds a single slot, so the last starter registered overwrites earlier ones;
	/// PerformPlayerEntered reads this slot to decide whether to show an intel reward.
	/// </summary>
	public void SetMeAsNoIntelMissionStarter()
	{
        Debug.Log("Intel not gathered it seems");
		if (TPSGameController.instance)
		{
			TPSGameController.instance.missionStarterWithNotEnoughIntel = this;
		} else {
            Debug.Log("No Controller");
		}
	}

	/// <summary>
	/// Registers this starter in the controller's separate slot for starters whose intel is
	/// sufficient.
	/// </summary>
	public void SetMeAsIntelMissionStarter()
	{
        Debug.Log("Intel gathered it seems");
		if (TPSGameController.instance)
		{
			TPSGameController.instance.missionStarterWhichHasIntel = this;
		} else {
            Debug.Log("No Controller");
		}
	}

	/// <summary>
	/// The trigger path passes true for both arguments. The final two steps, setting
	/// lastActivatedMissionStarter and hiding the visual, run whether or not the guard passes.
	/// </summary>
	public void PerformPlayerEntered(bool deactivateVisual, bool activateEnterButon)
	{
		if (TPSGameController.thePlayer && TPSGameController.thePlayer.goToMissionButton && SceneLoader.instance && TheGame.instance != null)
		{
            // Prayer needs full health: below 99% of starting hit points the button is suppressed.
            // With 100 starting hit points, 98.5 is blocked.
            if (isNamaz)
            {
                Hittable hi = TPSGameController.thePlayer.GetComponent<Hittable>();
                if (hi && hi.hitPoints < hi.startingHitPoints * 0.99f)
                {
                    activateEnterButon = false;
                    TPSGameController.thePlayer.ShowNotification2(null, "ablution_required");
                }
            }

			// Counters are read for lastEnteredChapter; if any requirement is unmet, no button and
			// no notification appear.
			int gangs = TheGame.instance.chapterGangsCleared[SceneLoader.instance.lastEnteredChapter];
            int parkours = TheGame.instance.chapterParkoursDone[SceneLoader.instance.lastEnteredChapter];
            Debug.Log("Cleared: " + parkours + " Required: " + requiredParkoursDone);
			if (gangs >= requiredGangsCleared && parkours >= requiredParkoursDone && TheGame.instance.intel >= requiredIntel)
			{
                // Ablution starters never show the button; they act directly on entry.
                if (activateEnterButon && !isAbdest)
                {
                    if (requiresRiding && TheGame.instance.horseRidingSkillLevel < 1)
                    {
						
                    }
                    else
                    {
						TPSGameController.thePlayer.goToMissionButton.gameObject.SetActive(true);
                    }
                }

                // Ablution acts only on a real trigger entry (deactivateVisual), with the button
                // allowed and the player not riding. Healing starts only below 99% health, and the
                // climbing, jumping, fall and crippled states are cleared. The sound plays even at
                // full health.
                if (isAbdest && deactivateVisual && activateEnterButon && !TPSGameController.thePlayer.ridingHorse)
                {
                    Hittable hi = TPSGameController.thePlayer.GetComponent<Hittable>();
                    if (hi && hi.hitPoints < hi.startingHitPoints * 0.99f)
                    {
                        TPSGameController.thePlayer.willFillHealth = true;
                        if (TPSGameController.thePlayer.anim)
                        {
                            TPSGameController.thePlayer.anim.SetTrigger("Abdest");
                            TPSGameController.thePlayer.AbdestStarted();
                            if (TPSGameController.thePlayer.meMover)
                            {
                                TPSGameController.thePlayer.meMover.lastAbdestObject = gameObject;
                                TPSGameController.thePlayer.anim.SetBool("isClimbing", false);
                                TPSGameController.thePlayer.meMover.isInClimbingState = false;
                                TPSGameController.thePlayer.anim.SetBool("isJumping", false);
                                TPSGameController.thePlayer.anim.ResetTrigger("Fall");
                                TPSGameController.thePlayer.meMover.isCrippled = false;
                                TPSGameController.thePlayer.meMover.isJumping = false;
                            }
                        }
                    }
                    if (TPSGameController.thePlayer.abdestSoundClip)
                    {
                        AudioSource.PlayClipAtPoint(TPSGameController.thePlayer.abdestSoundClip, TPSGameController.thePlayer.transform.position + Vector3.up);
                    }
                }
                

				// Each part is appended only when positive; for example, akce 150 and experience
				// 20 give the reward label, "150" and the akce word, then a new line with "+20"
				// and the experience word.
				if (rewardAkce > 0 || rewardExper > 0 || rewardIntel > 0)
				{
					if (TPSGameController.thePlayer)
					{

						string notificationText = LocalizationManager.instance.GetLocalizedValue("reward") + ": ";

						if (rewardAkce > 0)
						{
							notificationText = notificationText + TheGame.IntegerToString(rewardAkce) + " " + LocalizationManager.instance.GetLocalizedValue("akce_plural");
						}
						if (rewardExper > 0)
						{
							notificationText = notificationText + "\n+" + TheGame.IntegerToString(rewardExper) + " " + LocalizationManager.instance.GetLocalizedValue("exper_plural");
						}
						if (rewardIntel > 0)
						{
							// The intel line depends on any starter occupying the controller's
							// no-intel slot, not on this one.
							if (TPSGameController.instance && TPSGameController.instance.missionStarterWithNotEnoughIntel)
							{

								if (StartupManager.isIntellingActive || StartupManager.isTester)
								{
									// A single intel point is shown without a number.
									if (rewardIntel == 1)
									{
										notificationText = notificationText + "\n+ " + LocalizationManager.instance.GetLocalizedValue("intel");
									}
									else
									{
										notificationText = notificationText + "\n+" + TheGame.IntegerToString(rewardIntel) + " " + LocalizationManager.instance.GetLocalizedValue("intel");
									}
								}
							}
						}
						// The riding notice replaces the reward text, so the reward is not shown
						// until riding skill reaches 1.
						if (requiresRiding && TheGame.instance.horseRidingSkillLevel < 1)
						{
							TPSGameController.thePlayer.ShowNotification2(null, "mission_requires_riding");
						}
						else
						{
							TPSGameController.thePlayer.ShowRawText2(notificationText);
						}
					}
				}
			}
		} else {
            Debug.Log("Can't get: required gangs cleared count");
		}

		// Recorded even when the requirements failed, so lastActivatedMissionStarter can refer to
		// a starter whose button never appeared.
		TPSGameController.thePlayer.lastActivatedMissionStarter = this;
		if (visualObject && deactivateVisual)
		{
			visualObject.SetActive(false);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (TPSGameController.instance && TPSGameController.thePlayer)
		{
			if (other.gameObject == TPSGameController.thePlayer.gameObject)
			{
                // The civilian stops sitting and wandering, its agent halts at its current
                // position, and that position becomes its new starting point.
                if (attachedCivilian)
                {
                    attachedCivilian.isSitter = false;
                    attachedCivilian.isRandomWalker = false;
                    if (attachedCivilian.myAgent && attachedCivilian.myAgent.isActiveAndEnabled)
                    {
                        attachedCivilian.myAgent.SetDestination(attachedCivilian.transform.position);
                        attachedCivilian.startingPosition = attachedCivilian.transform.position;
                        attachedCivilian.turnsToPlayer = true;
                        attachedCivilian.myAgent.isStopped = true;
                    }
                    if (attachedCivilian.anim)
                    {
                        attachedCivilian.anim.SetBool("isSitting", false);
                    }
                }
				

                PerformPlayerEntered(true, true);
                

                // The briefing restarts on each entry only if it is not already playing.
                if (briefingAudioSource && !briefingAudioSource.isPlaying)
                {
                    briefingAudioSource.Play();
                }
			}
		} else {
            Debug.Log("TPSGC or thePlayer is missing null");
		}
	}

	/// <summary>
	/// Undoes the entry display but leaves lastActivatedMissionStarter set.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject == TPSGameController.thePlayer.gameObject)
		{
			if (TPSGameController.thePlayer.goToMissionButton)
			{
				TPSGameController.thePlayer.goToMissionButton.gameObject.SetActive(false);
			}
			if (visualObject)
			{
				visualObject.SetActive(true);
			}
		}
	}

	public void StartMyScene()
	{
        
        // Every Triggerer on this object runs first, whichever branch follows.
        Triggerer[] targs = GetComponents<Triggerer>();
        foreach (Triggerer targ in targs)
        {
            targ.Perform();
        }
				

		if (TPSGameController.instance)
		{
			// This branch follows the controller's endless hunt mode, not this starter's flag. On
			// ad failure, amounts are reduced and rounded up; with 200 akce at rate 0.25, the
			// player gets ceil(150) = 150.
			if (TPSGameController.instance.isEndlessHunt)
			{
				if (TheGame.instance != null)
				{
                    if (GPGController.instance && GPGController.instance.isThereAnAdFailure)
                    {
                        TheGame.instance.akce = TheGame.instance.akce + (int)Mathf.Ceil(TPSGameController.instance.akceToEarnOnCompletion * (1f - TPSGameController.instance.adFailureAkceReductionRate));
                        TheGame.instance.experience = TheGame.instance.experience + (int)Mathf.Ceil(TPSGameController.instance.experToEarnOnCompletion * (1f - TPSGameController.instance.adFailureAkceReductionRate));

                    } else {
                        TheGame.instance.akce = TheGame.instance.akce + TPSGameController.instance.akceToEarnOnCompletion;
                        TheGame.instance.experience = TheGame.instance.experience + TPSGameController.instance.experToEarnOnCompletion;
                    }

                    // Only a run that earned akce gives intel; it also sets the last type, which
                    // makes Start remove endless hunt starters on the next load.
                    if (TPSGameController.instance.akceToEarnOnCompletion > 0)
                    {
                        TheGame.instance.intel++;
                        TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_ENDLESSHUNT;
                        TPSGameController.instance.PlayAkceEarnSound();
                    }

                    // Pending amounts are zeroed before saving, so a repeated call adds nothing.
                    TPSGameController.instance.akceToEarnOnCompletion = 0;
                    TPSGameController.instance.experToEarnOnCompletion = 0;

                    TheGame.instance.SaveTheGame(true);

					if (TPSGameController.thePlayer)
					{
                        TPSGameController.thePlayer.UpdateAkceText();
                        TPSGameController.thePlayer.UpdateExperText();
                        if (TPSGameController.thePlayer.anim)
                        {
                            TPSGameController.thePlayer.anim.SetBool("isMoving", false);
                            TPSGameController.thePlayer.anim.SetBool("isWalking", false);
                        }
                        // Movement is disabled and PlayerDied ends the run; the button is hidden
                        // and the position recorded afterwards.
                        Mover mm = TPSGameController.thePlayer.GetComponent<Mover>();
                        if (mm)
                        {
                            mm.enabled = false;
                        }
                        TPSGameController.thePlayer.PlayerDied();
                        if (TPSGameController.thePlayer.goToMissionButton)
                        {
                            TPSGameController.thePlayer.goToMissionButton.gameObject.SetActive(false);
                        }
					}
				}
				if (TPSGameController.instance)
				{
					TPSGameController.instance.RecordPosition(false);
				}
			} else if (isMultiplayer) {
				if (TPSGameController.thePlayer && TPSGameController.thePlayer.goToMissionButton)
				{
					TPSGameController.thePlayer.goToMissionButton.gameObject.SetActive(false);
                    TPSGameController.thePlayer.runDisabled = false;
                    TPSGameController.thePlayer.MultiSearchStarted();
				}
                // The object named "WRC" survives scene loads, and its presence makes Start remove
                // multiplayer starters.
                GameObject waitingRoomManager = new GameObject("WRC");
                WaitingRoomController wrc = waitingRoomManager.AddComponent<WaitingRoomController>();
                wrc.lobbyOutput = TPSGameController.thePlayer.subtitleText;
                DontDestroyOnLoad(waitingRoomManager);
            } else {
                if (isAbdest)
                {

                }
                else
                {
                    if (TPSGameController.thePlayer)
                    {
                        // Position is recorded for shops, seclusion, hostage rescue or when
                        // willRecordPositionOnGo is set.
                        if (isWeaponShop || isArmorShop || isSeclusion || isHostageSaving || willRecordPositionOnGo)
                        {
                            if (TPSGameController.instance)
                            {
                                TPSGameController.instance.RecordPosition(false);
                            }
                        }
                        // Indoor scenes remember the scene they were entered from.
                        if (isWeaponShop || isArmorShop || isSeclusion)
                        {
                            if (SceneLoader.instance && TheGame.instance != null)
                            {
                                SceneLoader.instance.lastSceneWhereEnteredInside = TheGame.instance.lastEnteredSceneFileName;
                            }
                        }
                        
                        
                        
                        if (TPSGameController.thePlayer.anim)
                        {
                            TPSGameController.thePlayer.anim.SetBool("isMoving", false);
                            TPSGameController.thePlayer.anim.SetBool("isWalking", false);
                        }
                    }
                    if (willKeepTheHorseOnGo)
                    {
                        if (TPSGameController.thePlayer && TPSGameController.thePlayer.ridingHorse && TPSGameController.thePlayer.ridingHorse.canBeRecorded)
                        {
                            // The horse is unparented first because DontDestroyOnLoad only applies
                            // to root objects.
                            TPSGameController.thePlayer.ridingHorse.transform.parent = null;
                            if (SceneLoader.instance)
                            {
                                DontDestroyOnLoad(TPSGameController.thePlayer.ridingHorse);
                                SceneLoader.instance.keptHorse = TPSGameController.thePlayer.ridingHorse;
                                Debug.Log("Kepping the horse");
                            }
                        }
                    }

                    // When prayer is allowed, ad show times move to at least 5 s from now; at
                    // unscaled time 100, a show due at 103 (past 98) becomes 105. The player's
                    // mover, armature and skin are then hidden.
                    bool missionStartAllowed = true;
                    if (isNamaz && TPSGameController.thePlayer)
                    {
                        Hittable hi = TPSGameController.thePlayer.GetComponent<Hittable>();
                        if (hi)
                        {
                            if (hi.hitPoints < hi.startingHitPoints * 0.99f)
                            {
                                missionStartAllowed = false;
                                TPSGameController.thePlayer.ShowNotification2(null, "ablution_required");
                            }
                            else
                            {
                                StartupManager.isNamazVar = true;
                                if (GPGController.instance)
                                {
                                    if (Time.unscaledTime > GPGController.instance.nextSingleInterShowTime - 5)
                                    {
                                        GPGController.instance.nextSingleInterShowTime = Time.unscaledTime + 5;
                                    }
                                    if (Time.unscaledTime > GPGController.instance.nextVideoAdShowTime - 5)
                                    {
                                        GPGController.instance.nextVideoAdShowTime = Time.unscaledTime + 5;
                                    }
                                }
                                if (TPSGameController.thePlayer.meMover)
                                {
                                    TPSGameController.thePlayer.meMover.enabled = false;
                                }
                                if (TPSGameController.thePlayer.armature)
                                {
                                    TPSGameController.thePlayer.armature.SetActive(false);
                                }
                                if (TPSGameController.thePlayer.skin)
                                {
                                    TPSGameController.thePlayer.skin.SetActive(false);
                                }
                            }
                        }
                    }

                    if (missionStartAllowed)
                    {
                        if (isNamaz)
                        {
                            StartupManager.willSpawnBackRotated = true;
                        }
                        if (willLoadMyScene)
                        {
                            
                            // The harac center falls back from the civilian to the player to this
                            // object.
                            if (isHarac)
                            {
                                if (attachedCivilian)
                                {
                                    HaracSceneController.haracCenter = attachedCivilian.transform.position;
                                }
                                else if (TPSGameController.thePlayer)
                                {
                                    HaracSceneController.haracCenter = TPSGameController.thePlayer.transform.position;
                                } else {
                                    HaracSceneController.haracCenter = transform.position;
                                }
                            }
                            TPSGameController.instance.SwitchScene(sceneFileToStart);
                        } else {
                            if (TPSGameController.thePlayer && TPSGameController.thePlayer.goToMissionButton)
                            {
                                TPSGameController.thePlayer.goToMissionButton.gameObject.SetActive(false);
                            }
                        }
                        
                    }

                    // Base rewards are handed over on every path reaching here, even when prayer
                    // was blocked or no scene is loaded.
                    if (SceneLoader.instance)
                    {
                        SceneLoader.instance.nextMissionBaseRewardAkce = rewardAkce;
                        SceneLoader.instance.nextMissionBaseRewardExper = rewardExper;
                    }

                    

                }

            }

			// Runs in every branch while a controller exists, so a blocked prayer start still
			// removes the starter.
			Destroy(gameObject);
		}
	}
	

}
