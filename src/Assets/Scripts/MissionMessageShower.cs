/*
 * Shows the mission message for a MissionStarter when the player walks into this trigger or when
 * it is asked for from the map. ShowMyMessage picks one message by the first matching mission
 * flag, in the order written, showing a short title when called from the map and a fuller
 * description otherwise. It then reports the first unmet entry requirement (gangs cleared,
 * parkours done or intel) as a second line. Entering the trigger also removes the player's horse
 * at prayer missions. Nothing is shown until the localization manager reports it is ready.
 */
using UnityEngine;

public class MissionMessageShower : MonoBehaviour {

	public MissionStarter missionStarter;
	// Use this for initialization
	void Start () {
		if (missionStarter == null) {
			// GetComponentInParent also checks this object itself before its parents.
			missionStarter = GetComponentInParent<MissionStarter> ();
		}
		if (missionStarter == null) {
			Debug.Log ("MissionMessageShower is missing MissionStarter");
		}
	}

	/// <summary>
	/// isFromMap true gives the short title text; false gives the longer description used when the
	/// player enters the trigger.
	/// </summary>
	public void ShowMyMessage (bool isFromMap)
	{
		// If localization is missing or not ready, the call only writes a log line and nothing is
		// shown.
		if (LocalizationManager.instance != null && LocalizationManager.instance.GetIsReady ()) {
			if (missionStarter != null) {
				if (missionStarter.isEndlessHunt) {
					string s = LocalizationManager.instance.GetLocalizedValue ("hunt_t");
					// Here the description replaces the title, while the online branch below
					// appends it after a blank line.
					if (!isFromMap) {
						s = LocalizationManager.instance.GetLocalizedValue ("hunt_t_desc_offline");
					}
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowRawText (s);
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isMultiplayer) {
					string s = LocalizationManager.instance.GetLocalizedValue ("online_t");
					if (!isFromMap) {
						s = s + "\n\n";
						s = s + LocalizationManager.instance.GetLocalizedValue ("online_t_desc");
					}
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowRawText (s);
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isWeaponShop) {
					if (TPSGameController.thePlayer != null) {
						// These branches pass a fixed string to ShowNotification and show the same
						// thing whether or not isFromMap is set.
						TPSGameController.thePlayer.ShowNotification (null, "weapon_shop");
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isArmorShop) {
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowNotification (null, "armor_shop");
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isSeclusion) {
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowNotification (null, "seclusion");
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isAbdest) {
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowNotification (null, "ablution");
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isNamaz) {
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowNotification (null, "prayer");
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isHostageSaving) {
					if (TPSGameController.thePlayer != null) {
						if (isFromMap) {
							TPSGameController.thePlayer.ShowNotification (null, "hostage_case");
						} else {
							TPSGameController.thePlayer.ShowNotification (null, "hostage_case_desc");
						}
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isSpecial) {
					if (TPSGameController.thePlayer != null) {
						if (isFromMap) {
							TPSGameController.thePlayer.ShowNotification (null, "special_mission");
						} else {
							TPSGameController.thePlayer.ShowNotification (null, missionStarter.specialDescription);
						}
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isHarac) {
					if (TPSGameController.thePlayer != null) {
						if (isFromMap) {
							TPSGameController.thePlayer.ShowNotification (null, "harac_case");
						} else {
							TPSGameController.thePlayer.ShowNotification (null, "harac_case_desc");
						}
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isGangFight) {
					// Holds the next gang number, cleared count plus one; -2 marks that TheGame or
					// SceneLoader is missing.
					int gangsClearedCount = -2;
					if (TheGame.instance != null && SceneLoader.instance != null) {
						gangsClearedCount = (TheGame.instance.chapterGangsCleared [SceneLoader.instance.countingChapter] +1);
					}
					string s = LocalizationManager.instance.GetLocalizedValue ("gang_t");
					if (StartupManager.isTester) {
						// The tester suffix shows the gang number beside the title; it is lost
						// when a description replaces s.
						s = s + "(-" + gangsClearedCount + "-)";
					}
					if (!isFromMap && SceneLoader.instance != null) {
						// Beyond 20 gangs in chapter 1 or 30 in chapter 2 a generic description is
						// used; otherwise the key names the chapter and gang, so chapter 1 with 4
						// cleared reads gang_desc_1_5.
						if ((SceneLoader.instance.countingChapter == 1 && gangsClearedCount > 20)
							|| (SceneLoader.instance.countingChapter == 2 && gangsClearedCount > 30)) {
							s = LocalizationManager.instance.GetLocalizedValue ("gang_t_desc");
						} else {
							string k = "gang_desc_" + SceneLoader.instance.countingChapter + "_" + gangsClearedCount;
							s = LocalizationManager.instance.GetLocalizedValue (k);
						}
					}
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowRawText (s);
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isAid) {
					string s = LocalizationManager.instance.GetLocalizedValue ("aid_t");
					if (!isFromMap) {
						s = LocalizationManager.instance.GetLocalizedValue ("aid_t_desc");
					}
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowRawText (s);
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (missionStarter.isParkourRun) {
					int parkoursDoneCount = -2;
					if (TheGame.instance != null && SceneLoader.instance != null) {
						parkoursDoneCount = (TheGame.instance.chapterParkoursDone [SceneLoader.instance.countingChapter] + 1);
					}
					string s = LocalizationManager.instance.GetLocalizedValue ("parkour_t");
					if (StartupManager.isTester) {
						s = s + "(-" + parkoursDoneCount + "-)";
					}
					// The description replaces the title here, so the tester suffix only survives
					// when called from the map.
					if (!isFromMap) {
						s = LocalizationManager.instance.GetLocalizedValue ("parkour_t_desc");
					}
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowRawText (s);
					} else {
						Debug.Log ("thePlayer missing");
					}
				} else if (TPSGameController.instance != null && TPSGameController.instance.isEndlessHunt) {
					if (TPSGameController.thePlayer != null) {
						TPSGameController.thePlayer.ShowNotification (null, "end_the_mission");
					}
				} else {
					string s = LocalizationManager.instance.GetLocalizedValue ("next_mission");
					if (!isFromMap) {
						// When entered directly, the text starts empty and is filled only if
						// enough intel is held.
						s = string.Empty;
					}
					bool hasEnoughIntel = false;
					if (TheGame.instance != null) {
						if (TheGame.instance.intel >= missionStarter.requiredIntel) {
							hasEnoughIntel = true;
						}
					}
					if (SceneLoader.instance != null) {
						string nk = "msn_nm_ky";
						string dk = "msn_dsc_ky";
						for (int i = 0; i < SceneLoader.instance.chapters.Length; i++) {
							for (int j = 0; j < SceneLoader.instance.chapters [i].missions.Length; j++) {
								// Every chapter is scanned without stopping, so if several
								// missions share the scene file the last one's keys win; with no
								// match the fallback keys stay.
								if (SceneLoader.instance.chapters [i].missions [j].sceneFile == missionStarter.sceneFileToStart) {
									nk = SceneLoader.instance.chapters [i].missions [j].nameKey;
									dk = SceneLoader.instance.chapters [i].missions [j].descriptionKey;
								}
							}
						}
						if (hasEnoughIntel) {
							if (!isFromMap) {
								s = s + LocalizationManager.instance.GetLocalizedValue (nk) + ".";
								s = s + "\n\n";
								s = s + LocalizationManager.instance.GetLocalizedValue (dk) + ".";
							}
							// The intel-noticed flag is set on either path, from the map or from
							// the trigger.
							if (TPSGameController.instance != null) {
								TPSGameController.instance.isIntelNoticed = true;
							}
						}
						// Without enough intel this shows the title when called from the map, or
						// an empty string otherwise.
						if (TPSGameController.thePlayer != null) {
							TPSGameController.thePlayer.ShowRawText (s);
						} else {
							Debug.Log ("thePlayer missing");
						}
					} else {
						Debug.Log ("Sceneloader problem");
					}
				}
				// Runs after whichever branch above was taken, shops and prayers included; only
				// the first unmet requirement is shown, checked as gangs, then parkours, then
				// intel.
				if (SceneLoader.instance != null && TheGame.instance != null) {
					// These counts use lastEnteredChapter and the raw totals, unlike the
					// countingChapter plus one used for the gang and parkour messages above.
					int gangsClearedCount = (TheGame.instance.chapterGangsCleared [SceneLoader.instance.lastEnteredChapter]);
					int parkoursDoneCount = (TheGame.instance.chapterParkoursDone [SceneLoader.instance.lastEnteredChapter]);
					if (gangsClearedCount < missionStarter.requiredGangsCleared) {
						if (TPSGameController.thePlayer != null) {
							TPSGameController.thePlayer.ShowRawText2 (
								LocalizationManager.instance.GetLocalizedValue ("to_enter_this_mission") + ", " +
								LocalizationManager.instance.GetLocalizedValue ("at_least") + " " + missionStarter.requiredGangsCleared + " " +
								LocalizationManager.instance.GetLocalizedValue ("gangs_must_be_handled") + ".");
						}
					} else if (parkoursDoneCount < missionStarter.requiredParkoursDone) {
						if (TPSGameController.thePlayer != null) {
							TPSGameController.thePlayer.ShowRawText2 (
								LocalizationManager.instance.GetLocalizedValue ("to_enter_this_mission") + ", " +
								LocalizationManager.instance.GetLocalizedValue ("at_least") + " " + missionStarter.requiredParkoursDone + " " +
								LocalizationManager.instance.GetLocalizedValue ("parkours_must_be_handled") + ".");
						}
					} else if (TheGame.instance.intel < missionStarter.requiredIntel) {
						if (TPSGameController.thePlayer != null) {
							TPSGameController.thePlayer.ShowRawText2 (
								LocalizationManager.instance.GetLocalizedValue ("to_enter_this_mission") + ", " +
								LocalizationManager.instance.GetLocalizedValue ("at_least") + " " + missionStarter.requiredIntel + " " +
								LocalizationManager.instance.GetLocalizedValue ("intel_is_required") + ".");
						}
					}
				} else {
					Debug.Log ("Can't get: required gangs cleared count");
				}
			}
		} else {
			Debug.Log ("Locman problem");
		}
	}

	
	void OnTriggerEnter (Collider other) {
		// Only the player's own collider triggers the description message.
		if (TPSGameController.thePlayer != null && other.gameObject == TPSGameController.thePlayer.gameObject) {
			ShowMyMessage (false);
			if (missionStarter != null) {
				if (missionStarter.isNamaz) {
					if (TPSGameController.thePlayer != null) {
						if (TPSGameController.thePlayer.ridingHorse != null) {
							// The horse object is taken before ExitHorse so it can still be
							// destroyed after the player dismounts.
							GameObject horseG = TPSGameController.thePlayer.ridingHorse.gameObject;
							TPSGameController.thePlayer.ExitHorse ();
							Destroy (horseG);
						}
					}
				}
			}
		}
	}
}
