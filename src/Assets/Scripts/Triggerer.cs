/*
 * Applies scene-scripting actions set in the Inspector when Perform is called, affecting enemies,
 * allies, the player, NavMesh agents, music and scene flow. ReversePerform flips the toggle-style
 * actions back. An action runs only when its field is assigned or its flag is set, and most of
 * them first check that TPSGameController.instance, TPSGameController.thePlayer or
 * SceneLoader.instance exists. Blocks run in a fixed order, so when two conflicting flags are both
 * set, the later block decides the final state. One-shot actions have no counterpart in
 * ReversePerform: destroying, damaging, killing, switching scenes and completing or failing the
 * mission.
 */
using UnityEngine;

public class Triggerer : MonoBehaviour
{
    public Enemy enemyToGetAlerted;
    public Enemy enemyToStopAlerted;
    public Enemy enemyToBecomeARunner;
    public bool willFillPlayerHealth = false;
    public Enemy enemyToSurrender;
    /// <summary>
    /// The player is teleported to this object's position and rotation at the very end of Perform.
    /// </summary>
    public GameObject willTransportPlayerTo;
    /// <summary>
    /// The stop, resume, destination and speed settings below drive this agent. Stop is checked
    /// before resume, so if both flags are set only stop applies.
    /// </summary>
    public UnityEngine.AI.NavMeshAgent agentToAffect;
    public bool agentWillStop = false;
    public bool agentWillResume = false;

    public GameObject agentWillMoveTo;
    public bool agentWillChangeSpeed = false;
    public float agentNewSpeed = 2;

    public Enemy enemyToFollowSth;
    public GameObject enemyFollowedObject;
    public Enemy enemyToStopFollowing;

    public FreeHorse freeHorseToStop;
    public bool willMarkASpawnPoint = false;
    /// <summary>
    /// When willMarkASpawnPoint is set, this name is stored on SceneLoader.instance together with
    /// willStartAtMarkedSpawnPoint set to true.
    /// </summary>
    public string spawnPointNameToMark = "default";

    public GameObject objectToActivate;
    public GameObject objectToDeactivate;
    public GameObject objectToRemove;

    public Ally allyToFollowSomething;
    public Ally allyToFollowPlayer;
    public GameObject thingToBeFollowed;
    public Gunner gunnerToFillExtraBullets;

    /// <summary>
    /// These flags come in enable/disable pairs. Perform applies each set flag, and ReversePerform
    /// applies the opposite effect for each one.
    /// </summary>
    public bool willGetToGunMode = false;
    public bool willGetToKnifeMode = false;
    public bool willDisableGunAtHand = false;
    public bool willEnableGunAtHand = false;
    public bool willDisableKnifeAtHand = false;
    public bool willEnableKnifeAtHand = false;

    public bool willDisableRunning = false;
    public bool willEnableRunning = false;

    public bool willDisableJump = false;
    public bool willEnableJump = false;

    public bool willStartEnemyBarnahing = false;
    public bool willEndEnemyBarnahing = false;

    public bool willDisableReloadButton = false;
    public bool willEnableReloadButton = false;

    public bool willDisableCrouchButton = false;
    public bool willEnableCrouchButton = false;

    public bool willDisableSlowButton = false;
    public bool willEnableSlowButton = false;

    public bool willDisableDipcikButton = false;
    public bool willEnableDipcikButton = false;

    public bool willDisableMapButton = false;
    public bool willEnableMapButton = false;

    /// <summary>
    /// Slow motion runs only when this exceeds 0.01 seconds, so the default 0 turns it off.
    /// targetTimeScaleForSlowmo is passed along with it.
    /// </summary>
    public float willSlowMoForSeconds = 0f;
    public float targetTimeScaleForSlowmo = 1.0f;

    /// <summary>
    /// Whether Perform asks TPSGameController to complete the scene after completeSceneDelay
    /// seconds.
    /// </summary>
    public bool willCompleteTheScene = false;
    public bool willSayMissionCompleted = true;
    public AudioSource audioSourceToPlay;

    public Hittable hittableToKill;
    public Hittable hittableToSetHealth;
    public bool willFailTheMission;

    public Hittable hittableToGiveDamage;
    /// <summary>
    /// Fraction of the hittable's startingHitPoints dealt as damage; for example, 0.25 on 100
    /// starting points deals 25.
    /// </summary>
    public float damageRatioGivenToHittable = 0f;

    public AudioClip clipToMakeCalmClip;
    public bool willMakeCalmClipContinuous;
    public bool willRemoveActionMusicClips;

    public Rigidbody rbToMakeDynamic;

    public bool willUnlockAnAchievement;
    public string achievementID;

    public bool willForceExitHorse;
    public bool willSwitchToAScene;
    public float completeSceneDelay = 2f;
    public string sceneToSwitchTo = string.Empty;
    public bool willKeepTheHorse;
    /// <summary>
    /// Written directly into hittableToSetHealth.hitPoints, replacing the current value rather than
    /// adding to it.
    /// </summary>
    public float healthSetForHittable = 5f;

    /// <summary>
    /// Undoes the toggle-style effects of Perform for whichever fields are set: alerts, the runner
    /// flag, calm music continuity, the rigidbody, activation, ally following, gun and knife at
    /// hand, running, jump, the buttons, closest-enemy marking, and agent stop/resume. Each value
    /// is set to the opposite of what Perform writes, not restored to what it was before Perform
    /// ran.
    /// </summary>
    public void ReversePerform()
    {
        if (enemyToGetAlerted)
        {
            enemyToGetAlerted.isAlerted = false;
        }

        if (enemyToStopAlerted)
        {
            enemyToStopAlerted.isAlerted = true;
        }

        if (willMakeCalmClipContinuous && TPSGameController.instance)
        {
            TPSGameController.instance.calmClipStartsWhenNoMusic = false;
        }

        if (enemyToBecomeARunner)
        {
            enemyToBecomeARunner.willRunAwayFromPlayer = false;
        }

        // Returns the body to kinematic with gravity off, the opposite of Perform, whatever its
        // settings were before Perform ran.
        if (rbToMakeDynamic)
        {
            rbToMakeDynamic.isKinematic = true;
            rbToMakeDynamic.useGravity = false;
        }
        if (objectToActivate)
        {
            objectToActivate.SetActive(false);
        }

        if (objectToDeactivate)
        {
            objectToDeactivate.SetActive(true);
        }
        // Clears following only when thingToBeFollowed is also set, which is the same condition
        // under which Perform assigned it.
        if (allyToFollowSomething && thingToBeFollowed)
        {
            allyToFollowSomething.followedObject = null;
        }

        if (allyToFollowPlayer)
        {
            allyToFollowPlayer.followedObject = null;
        }
        // Reverses a gun disable: the gun in hand is shown again (hiding the holstered gun) only
        // when the player is not in knife mode, and the gun, reload and auto-fire buttons come
        // back.
        if (willDisableGunAtHand && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.isGunDisabled = false;
            if (TPSGameController.thePlayer.meGunner && TPSGameController.thePlayer.meGunner.myGunAH && !TPSGameController.thePlayer.isOnKnifeMode)
            {
                TPSGameController.thePlayer.meGunner.myGunAH.gameObject.SetActive(true);
                if (TPSGameController.thePlayer.myGunAtHolster)
                {
                    TPSGameController.thePlayer.myGunAtHolster.gameObject.SetActive(false);
                }
            }
            if (TPSGameController.thePlayer.gunButton)
            {
                TPSGameController.thePlayer.gunButton.gameObject.SetActive(true);
            }
            if (TPSGameController.thePlayer.reloadButton)
            {
                TPSGameController.thePlayer.reloadButton.gameObject.SetActive(true);
            }
            if (TPSGameController.thePlayer.autoFireButton)
            {
                TPSGameController.thePlayer.autoFireButton.gameObject.SetActive(true);
            }
        }
        // Reverses a gun enable by holstering: the disabled flag is set, the gun in hand is
        // hidden, the holstered gun is shown and the gun buttons are hidden.
        if (willEnableGunAtHand)
        {
            if (TPSGameController.thePlayer)
            {
                TPSGameController.thePlayer.isGunDisabled = true;
                if (TPSGameController.thePlayer.meGunner && TPSGameController.thePlayer.meGunner.myGunAH)
                {
                    TPSGameController.thePlayer.meGunner.myGunAH.gameObject.SetActive(false);
                    if (TPSGameController.thePlayer.myGunAtHolster)
                    {
                        TPSGameController.thePlayer.myGunAtHolster.gameObject.SetActive(true);
                    }
                }
                if (TPSGameController.thePlayer.gunButton)
                {
                    TPSGameController.thePlayer.gunButton.gameObject.SetActive(false);
                }
                if (TPSGameController.thePlayer.reloadButton)
                {
                    TPSGameController.thePlayer.reloadButton.gameObject.SetActive(false);
                }
                if (TPSGameController.thePlayer.autoFireButton)
                {
                    TPSGameController.thePlayer.autoFireButton.gameObject.SetActive(false);
                }
            }
        }

        // Reversing a knife disable shows the knife object only while the player is in knife mode,
        // so a player in gun mode does not get a knife in hand.
        if (willDisableKnifeAtHand)
        {
            if (TPSGameController.thePlayer)
            {
                TPSGameController.thePlayer.isKnifeDisabled = false;
                if (TPSGameController.thePlayer.myKnife && TPSGameController.thePlayer.isOnKnifeMode)
                {
                    TPSGameController.thePlayer.myKnife.SetActive(true);
                    Debug.Log("Triggerer Activates");
                }
                if (TPSGameController.thePlayer.knifeButton)
                {
                    TPSGameController.thePlayer.knifeButton.gameObject.SetActive(true);
                }
                if (TPSGameController.thePlayer.knivesImage)
                {
                    TPSGameController.thePlayer.knivesImage.gameObject.SetActive(true);
                }
            }
        }
        if (willEnableKnifeAtHand)
        {
            if (TPSGameController.thePlayer)
            {
                TPSGameController.thePlayer.isKnifeDisabled = true;
                if (TPSGameController.thePlayer.myKnife)
                {
                    TPSGameController.thePlayer.myKnife.SetActive(false);
                }
                if (TPSGameController.thePlayer.knifeButton)
                {
                    TPSGameController.thePlayer.knifeButton.gameObject.SetActive(false);
                }
                if (TPSGameController.thePlayer.knivesImage)
                {
                    TPSGameController.thePlayer.knivesImage.gameObject.SetActive(false);
                }
            }
        }

        if (willDisableRunning && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.runDisabled = false;
        }
        if (willEnableRunning && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.runDisabled = true;
        }
        if (willDisableJump && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableJumpButton();
        }
        if (willEnableJump && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableJumpButton();
        }

        // From here, each button pair calls the opposite Enable/Disable method to the one Perform
        // calls for the same flag.
        if (willEnableCrouchButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableCrouchButton();
        }

        if (willDisableCrouchButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableCrouchButton();
        }

        if (willEnableDipcikButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableDipcikButton();
        }

        if (willDisableDipcikButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableDipcikButton();
        }

        if (willEnableMapButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableMapButton();
        }

        if (willDisableMapButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableMapButton();
        }

        if (willEnableSlowButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableSlowButton();
        }

        if (willDisableSlowButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableSlowButton();
        }

        if (willEnableReloadButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableReloadButton();
        }

        if (willDisableReloadButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableReloadButton();
        }

        if (willStartEnemyBarnahing && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.isShowingClosestEnemyWithBarnah = false;
        }

        // Turning the closest-enemy marking back on uses the same platform check as Perform: not
        // on PC and not in PC-mode firing.
        if (willEndEnemyBarnahing && TPSGameController.thePlayer)
        {
            if (!StartupManager.isPC && !StartupManager.pcModeFiring)
            {
                TPSGameController.thePlayer.isShowingClosestEnemyWithBarnah = true;
            }
        }
        // Stop and resume swap meanings here. A destination or speed change made by Perform is not
        // reverted.
        if (agentToAffect)
        {
            if (agentWillStop)
            {
                agentToAffect.isStopped = false;
            }
            else if (agentWillResume)
            {
                agentToAffect.isStopped = true;
            }
        }
    }

    /// <summary>
    /// Runs every configured action in the order written below. That order matters where flags
    /// conflict and where one action relies on another: for example, the horse is kept before the
    /// scene switch is requested and before a forced horse exit.
    /// </summary>
    public void Perform()
    {
        if (enemyToGetAlerted)
        {
            enemyToGetAlerted.isAlerted = true;
        }

        if (enemyToStopAlerted)
        {
            enemyToStopAlerted.isAlerted = false;
        }

        // Only sets a request flag on the player; health is not changed directly here.
        if (willFillPlayerHealth && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.willFillHealth = true;
        }

        if (hittableToSetHealth)
        {
            hittableToSetHealth.hitPoints = healthSetForHittable;
        }

        if (enemyToSurrender)
        {
            enemyToSurrender.Surrender();
        }

        if (enemyToBecomeARunner)
        {
            enemyToBecomeARunner.willRunAwayFromPlayer = true;
        }

        //Spawn point marking
        if (willMarkASpawnPoint && SceneLoader.instance)
        {
            SceneLoader.instance.willStartAtMarkedSpawnPoint = true;
            SceneLoader.instance.markedSpawnPointName = spawnPointNameToMark;
        }

        // Detaching makes the horse a root object, which DontDestroyOnLoad needs. The detach
        // happens even without SceneLoader, but the horse is preserved and stored in keptHorse
        // only when SceneLoader.instance exists.
        if (willKeepTheHorse && TPSGameController.thePlayer && TPSGameController.thePlayer.ridingHorse && TPSGameController.thePlayer.ridingHorse.canBeRecorded)
        {
            TPSGameController.thePlayer.ridingHorse.transform.parent = null;
            if (SceneLoader.instance)
            {
                DontDestroyOnLoad(TPSGameController.thePlayer.ridingHorse);
                SceneLoader.instance.keptHorse = TPSGameController.thePlayer.ridingHorse;
                Debug.Log("Kepping the horse");
            }
        }

        if (willSwitchToAScene && TPSGameController.instance)
        {
            TPSGameController.instance.SwitchScene(sceneToSwitchTo);

        }

        //FORCE EXIT HORSE
        if (willForceExitHorse && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.ExitHorse();
        }

        if (willUnlockAnAchievement)
        {
            // Reports 100, the full progress value, for achievementID. The callback only logs
            // whether the report succeeded.
            Social.ReportProgress(achievementID, 100, (bool success) => { Debug.Log("Achievement " + achievementID + ": " + success); });
        }

        if (willMakeCalmClipContinuous && TPSGameController.instance)
        {
            TPSGameController.instance.calmClipStartsWhenNoMusic = true;
        }

        if (willRemoveActionMusicClips && TPSGameController.instance)
        {
            // Replaced with an empty array rather than null, so the field still holds an array,
            // with length zero.
            TPSGameController.instance.actionMusicClips = new AudioClip[0];
        }

        if (clipToMakeCalmClip && TPSGameController.instance)
        {
            TPSGameController.instance.calmMusicClip = clipToMakeCalmClip;
        }

        if (rbToMakeDynamic)
        {
            rbToMakeDynamic.isKinematic = false;
            rbToMakeDynamic.useGravity = true;
        }

        if (objectToRemove)
        {
            // Unity defers Destroy to the end of the frame, so later blocks in this same call can
            // still reach the object if it is also assigned to another field.
            Destroy(objectToRemove);
        }
        if (objectToActivate)
        {
            objectToActivate.SetActive(true);
        }

        if (objectToDeactivate)
        {
            objectToDeactivate.SetActive(false);
        }

        if (hittableToKill)
        {
            hittableToKill.Die();
        }

        if (hittableToGiveDamage)
        {
            // Damage scales with starting health, not current health: a ratio of 0.5 on 80
            // starting points deals 40, whatever is left.
            hittableToGiveDamage.ReceiveDamage(hittableToGiveDamage.startingHitPoints * damageRatioGivenToHittable);
        }

        //ALLY NPC
        if (allyToFollowSomething && thingToBeFollowed)
        {
            allyToFollowSomething.followedObject = thingToBeFollowed;
        }
        if (allyToFollowPlayer)
        {
            allyToFollowPlayer.followedObject = TPSGameController.thePlayer.gameObject;
        }
        if (gunnerToFillExtraBullets)
        {
            gunnerToFillExtraBullets.extraBulletCount = gunnerToFillExtraBullets.extraBulletCountMax;
        }
        // Running checks disable first and enable second, so when both flags are set running ends
        // enabled. Jump below follows the same order.
        if (willDisableRunning && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.runDisabled = true;
        }
        if (willEnableRunning && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.runDisabled = false;
        }
        if (willDisableJump && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableJumpButton();
        }
        if (willEnableJump && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableJumpButton();
        }
        // For crouch, dipcik, map, slow and reload, enable comes first and disable second, so when
        // both flags are set the button ends disabled.
        if (willEnableCrouchButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableCrouchButton();
        }

        if (willDisableCrouchButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableCrouchButton();
        }

        if (willEnableDipcikButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableDipcikButton();
        }

        if (willDisableDipcikButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableDipcikButton();
        }

        if (willEnableMapButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableMapButton();
        }

        if (willDisableMapButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableMapButton();
        }

        if (willEnableSlowButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableSlowButton();
        }

        if (willDisableSlowButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableSlowButton();
        }

        if (willEnableReloadButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.EnableReloadButton();
        }

        if (willDisableReloadButton && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.DisableReloadButton();
        }

        // The closest-enemy marking is turned on only when not on PC and not in PC-mode firing.
        // When start and end are both set, end runs last and leaves the marking off.
        if (willStartEnemyBarnahing && TPSGameController.thePlayer)
        {
            if (!StartupManager.isPC && !StartupManager.pcModeFiring)
            {
                TPSGameController.thePlayer.isShowingClosestEnemyWithBarnah = true;
            }
        }

        if (willEndEnemyBarnahing && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.isShowingClosestEnemyWithBarnah = false;
        }

        //SLOWMO
        if (willSlowMoForSeconds > 0.01f && TPSGameController.instance)
        {
            // Passes the target time scale and the duration; a scale of 1.0, the default, means
            // normal speed.
            TPSGameController.instance.GetToSlowMoForSomeTime(targetTimeScaleForSlowmo, willSlowMoForSeconds);
        }

        //COMPLETE THE SCENE
        if (willCompleteTheScene && TPSGameController.thePlayer)
        {
            // A missing or dead player Hittable skips this block, so neither the notification nor
            // the completion timer starts.
            Hittable playerHittable = TPSGameController.thePlayer.GetComponent<Hittable>();
            if (playerHittable && !playerHittable.isDead)
            {
                // The notification also needs willSayMissionCompleted, and it is suppressed once
                // the mission has failed.
                if (TPSGameController.thePlayer && !TPSGameController.thePlayer.isMissionFailed && willSayMissionCompleted)
                {
                    TPSGameController.thePlayer.ShowNotification(null, "mission_completed");
                }

                if (TPSGameController.instance)
                {
                    TPSGameController.instance.CompleteTheSceneIn(completeSceneDelay);
                }
            }
        }

        //FAIL THE MISSION
        if (willFailTheMission && TPSGameController.thePlayer)
        {
            // Set before PlayerDied, so the flag is already true while PlayerDied runs. Because
            // the completion block above runs first, this flag only blocks the completion
            // notification on later Perform calls.
            TPSGameController.thePlayer.isMissionFailed = true;
            TPSGameController.thePlayer.PlayerDied();
        }

        //GUN AT HAND & KNIFE AT HAND
        if (willDisableGunAtHand)
        {
            Debug.Log("Triggerer disables Gun AH");
            if (TPSGameController.thePlayer)
            {
                TPSGameController.thePlayer.isGunDisabled = true;
                if (TPSGameController.thePlayer.meGunner && TPSGameController.thePlayer.meGunner.myGunAH)
                {
                    TPSGameController.thePlayer.meGunner.myGunAH.gameObject.SetActive(false);
                    if (TPSGameController.thePlayer.myGunAtHolster)
                    {
                        TPSGameController.thePlayer.myGunAtHolster.gameObject.SetActive(true);
                    }
                }
                else
                {
                    Debug.Log("meGunner myGunAh no found");
                }
                if (TPSGameController.thePlayer.gunButton)
                {
                    TPSGameController.thePlayer.gunButton.gameObject.SetActive(false);
                }
                else
                {
                    Debug.Log("gunButton no found");
                }
                if (TPSGameController.thePlayer.reloadButton)
                {
                    TPSGameController.thePlayer.reloadButton.gameObject.SetActive(false);
                }
                else
                {
                    Debug.Log("rldbutton no found");
                }
                if (TPSGameController.thePlayer.autoFireButton)
                {
                    TPSGameController.thePlayer.autoFireButton.gameObject.SetActive(false);
                }
                else
                {
                    Debug.Log("firebutton no found");
                }
            }
            else
            {
                Debug.Log("Player no found");
            }
        }
        if (willEnableGunAtHand)
        {
            if (TPSGameController.thePlayer)
            {
                TPSGameController.thePlayer.isGunDisabled = false;
                // The gun in hand is shown only outside knife mode, so enabling the gun does not
                // put both weapons in hand at once.
                if (TPSGameController.thePlayer.meGunner && TPSGameController.thePlayer.meGunner.myGunAH && !TPSGameController.thePlayer.isOnKnifeMode)
                {
                    TPSGameController.thePlayer.meGunner.myGunAH.gameObject.SetActive(true);
                    if (TPSGameController.thePlayer.myGunAtHolster)
                    {
                        TPSGameController.thePlayer.myGunAtHolster.gameObject.SetActive(false);
                    }
                }
                if (TPSGameController.thePlayer.gunButton)
                {
                    TPSGameController.thePlayer.gunButton.gameObject.SetActive(true);
                }
                if (TPSGameController.thePlayer.reloadButton)
                {
                    TPSGameController.thePlayer.reloadButton.gameObject.SetActive(true);
                }
                if (TPSGameController.thePlayer.autoFireButton)
                {
                    TPSGameController.thePlayer.autoFireButton.gameObject.SetActive(true);
                }
            }
        }

        if (willDisableKnifeAtHand)
        {
            if (TPSGameController.thePlayer)
            {
                TPSGameController.thePlayer.isKnifeDisabled = true;
                if (TPSGameController.thePlayer.myKnife)
                {
                    Debug.Log("Triggerer disables knife AH");
                    TPSGameController.thePlayer.myKnife.SetActive(false);
                }
                else
                {
                    Debug.Log("No myKnife");
                }
                if (TPSGameController.thePlayer.knifeButton)
                {
                    TPSGameController.thePlayer.knifeButton.gameObject.SetActive(false);
                }
                if (TPSGameController.thePlayer.knivesImage)
                {
                    TPSGameController.thePlayer.knivesImage.gameObject.SetActive(false);
                }
            }
        }
        // Enabling the knife shows the knife object whatever the current mode, and this block runs
        // after the disable block, so enable wins when both flags are set.
        if (willEnableKnifeAtHand)
        {
            if (TPSGameController.thePlayer)
            {
                TPSGameController.thePlayer.isKnifeDisabled = false;
                if (TPSGameController.thePlayer.myKnife)
                {
                    TPSGameController.thePlayer.myKnife.SetActive(true);
                    Debug.Log("Triggerer activates");
                }
                if (TPSGameController.thePlayer.knifeButton)
                {
                    TPSGameController.thePlayer.knifeButton.gameObject.SetActive(true);
                }
                if (TPSGameController.thePlayer.knivesImage)
                {
                    TPSGameController.thePlayer.knivesImage.gameObject.SetActive(true);
                }
            }
        }

        // Uses the player's own select-button handlers, so the mode switch goes through the same
        // code as a button press. If both flags are set, knife mode is selected last.
        if (willGetToGunMode && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.GunSelectButtonClicked();
            TPSGameController.thePlayer.willCancelASingleTap = false;
        }
        if (willGetToKnifeMode && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.KnifeSelectButtonClicked();
            TPSGameController.thePlayer.willCancelASingleTap = false;
        }

        if (audioSourceToPlay)
        {
            audioSourceToPlay.Play();
        }

        //FREE HORSE
        if (freeHorseToStop)
        {
            // The speed parameter is zeroed first so the animation stops. Then the agent, any
            // following cart and the FreeHorse component are destroyed, leaving the horse object
            // itself in the scene.
            freeHorseToStop.anim.SetFloat("currentSpeed", 0f);
            Destroy(freeHorseToStop.myAgent);
            if (freeHorseToStop.followingCart)
            {
                Destroy(freeHorseToStop.followingCart);
            }
            Destroy(freeHorseToStop);
        }

        //ENEMY FOLLOW
        if (enemyToFollowSth && enemyFollowedObject)
        {
            enemyToFollowSth.followedObject = enemyFollowedObject;
        }

        if (enemyToStopFollowing)
        {
            enemyToStopFollowing.followedObject = null;
        }
        // Stop takes priority over resume. Destination and speed are applied independently of
        // either flag.
        if (agentToAffect)
        {
            if (agentWillStop)
            {
                agentToAffect.isStopped = true;
            }
            else if (agentWillResume)
            {
                agentToAffect.isStopped = false;
            }
            if (agentWillMoveTo)
            {
                agentToAffect.SetDestination(agentWillMoveTo.transform.position);
            }
            if (agentWillChangeSpeed)
            {
                agentToAffect.speed = agentNewSpeed;
                // Acceleration is kept at 1.5 times the speed: the default speed of 2 gives
                // acceleration 3, and a speed of 4 gives 6.
                agentToAffect.acceleration = agentNewSpeed * 1.5f;
            }
        }

        // The teleport runs last in Perform, after every other action has been applied.
        if (willTransportPlayerTo && TPSGameController.thePlayer)
        {
            TPSGameController.thePlayer.transform.position = willTransportPlayerTo.transform.position;
            TPSGameController.thePlayer.transform.rotation = willTransportPlayerTo.transform.rotation;
            if (TPSGameController.thePlayer.meMover)
            {
                // Called after both the position and rotation are written, so the mover's reset
                // starts from the new spot.
                TPSGameController.thePlayer.meMover.ResetYPosAndVelocity();

            }


        }
    }
}
