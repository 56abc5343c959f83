/*
 * Runs one gameplay scene from a single MonoBehaviour that exposes itself through the static
 * instance field and reaches the player through the static thePlayer field. Start applies the
 * selected gun and the quality-based distances, then schedules mission placement, a first
 * player-centred pass and a repeating UpdateEnemies tick every 0.1 seconds. Update eases
 * Time.timeScale toward targetedTimeScale and calls SecondlyUpdate about once per scaled second.
 * SecondlyUpdate switches enemies, allies, civilians and free horses on or off by distance from
 * the player, and it can spawn and scale enemies, drive music, heal the player and dispose
 * objects. The static FireBullet and the two alarm methods turn shots and noises into damage,
 * effects and enemy reactions, and CompleteTheScene pays rewards, records the mission type and
 * loads the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Utility;
using UnityEngine.EventSystems;

public class TPSGameController : MonoBehaviour
{
	/// <summary>
	/// Prefab instantiated and parented under the mission starters chosen in SecondlyUpdate when
	/// seconds reaches 2, so the glow moves with its starter.
	/// </summary>
	public GameObject missionGlow;
	/// <summary>
	/// Read by CompleteTheScene only after all scene-controller checks fail: when set, intel rises
	/// by one and the mission type is recorded as none instead of intel being reset to 0.
	/// </summary>
	public bool isSpecialMission = false;
	public GameObject kafaHitTakerPrefab;
	public GameObject govdeHitTakerPrefab;
	public GameObject bacakHitTakerPrefab;
	public AudioSource horseSoundsSource;
	public AudioClip[] horseNeighSounds;
	public AudioClip[] horsePuffSounds;
	public AudioClip[] horseBrssSounds;
	public AudioClip[] horseHirrSounds;
	/// <summary>
	/// Set when ezanlarObject is activated in SecondlyUpdate; while true, the calm music is not
	/// started at second one or when the player falls silent.
	/// </summary>
	public bool isEzanOkundu = false;
	public GameObject ezanlarObject;
	public AudioClip silenceClip;
	public AudioSource crowdAudioSource;
	public AudioSource ambientSound;
	/// <summary>
	/// Captured from ambientSound in Start; UpdateCivilians multiplies it by (1 - crowd volume), so
	/// the ambient source never rises above its level at scene start.
	/// </summary>
	private float ambientSoundStartingVolume = 1.0f;
	/// <summary>
	/// Raised by SecondlyUpdate and cleared at the end of the next UpdateEnemies tick, so following
	/// enemies re-path toward their followed object on one tick per second rather than on all ten.
	/// </summary>
	private bool enemiesPerformFollowing = false;
	public FPSCounter theFPSCounter;
	public GameObject[] markedSpawnPoints;
	public MissionStarter missionStarterWhichHasIntel;
	public MissionStarter missionStarterWithNotEnoughIntel;
	public bool isIntelNoticed = false;
	public AudioSource intelGatheredAudioSource;
	public AudioSource akceEarnAudioSource;
	/// <summary>
	/// Radius within which free horses are kept active; Start adds 25 per quality level, so level 3
	/// gives 50 + 3 * 25 = 125.
	/// </summary>
	private float freeHorseDistance = 50f;

	/// <summary>
	/// Fraction removed from completion rewards when an ad failure is flagged in a free build; with
	/// 0.75, a 100 akce reward pays Ceil(100 * 0.25) = 25.
	/// </summary>
	public float adFailureAkceReductionRate = 0.75f;

	public int akcePerSecretRelic = 50;
	public int experPerSecretRelic = 1;
	public bool exitsToMainMenuDirectly = false;

	public GameObject hostageMissionStarterPrefab;
	public GameObject haracMissionStarterPrefab;
	/// <summary>
	/// Compared against each civilian's squared distance from the player in UpdateCivilians; Start
	/// replaces the 2500 default according to the quality level.
	/// </summary>
	private float civilianDistanceSquared = 2500.0f;

	/// <summary>
	/// True when the last crossfade went to an action clip; PlayAnActionMusic skips starting a new
	/// clip while this holds and the player is still playing.
	/// </summary>
	private bool isLastPlayedMusicAction = false;

	public GameObject objectToRemoveWhenActionMusicStarts;
	public bool calmClipStartsWhenNoMusic = false;

	/// <summary>
	/// When set, each UpdateCivilians pass resets the fear counter to 10 on every active civilian
	/// that has an animator and agent and lacks neverFear, so they stay afraid.
	/// </summary>
	public bool isChaosForCivilians = false;
	/// <summary>
	/// When set, Start hides the holstered pistols and leaves the player's gunner with its scene
	/// values instead of copying the selected gun item.
	/// </summary>
	public bool isIndependantFromCurrentGunItem = false;
	/// <summary>
	/// Outside endless-hunt scenes, Start hides the player's score UI.
	/// </summary>
	public bool isEndlessHunt = false;

	public int akcePerKilledEnemy;
	public int experPerKilledEnemy;

	/// <summary>
	/// Base completion rewards; Start may replace them with the SceneLoader's pending values, and
	/// CompleteTheScene pays them and then sets both to 0.
	/// </summary>
	public int akceToEarnOnCompletion = 0;
	public int experToEarnOnCompletion = 0;

	/// <summary>
	/// Loaded by CompleteTheScene only when willGoToSceneAfterCompletion is set; otherwise the main
	/// menu scene is loaded.
	/// </summary>
	public string sceneAfterCompletion = string.Empty;

	/// <summary>
	/// Lets FireBullet run its turn-enemies-toward-player block for only the first enemy shot in
	/// each second; SecondlyUpdate clears it.
	/// </summary>
	private bool enemiesTurnedToPlayerInThisSecond = false;

	/// <summary>
	/// Radius of the physics sphere scanned in DoPlayerCenteredOperations;
	/// UpdateDeactivationDistanceForGunRanges keeps it at least 10 beyond deactivationDistance, so
	/// enemies just past that distance are still found and switched off.
	/// </summary>
	private float playerScanRange = 100f;

	public bool willRecordPosition = false;

	/// <summary>
	/// Holds the objects hidden by the last tree or light console command so the matching enable
	/// command can show exactly those objects again.
	/// </summary>
	private GameObject[] tmpObjectList;

	/// <summary>
	/// Integer alarm kinds passed to RaiseSoundAlarm and RaiseVisualAlarm; in this class only the
	/// gunfire value changes behaviour, and the two NONE fields keep the int default of 0.
	/// </summary>
	public static int SOUNDALARM_TYPE_GUNFIRE = 1;
	public static int SOUNDALARM_TYPE_FOOTSTEP = 2;
	public static int SOUNDALARM_TYPE_SHOUT = 3;
	public static int SOUNDALARM_TYPE_EXPLOSION = 4;
	public static int SOUNDALARM_TYPE_BODYDROP = 5;
	public static int VISUALALARM_TYPE_DEADBODY = 1;
	public static int SOUNDALARM_TYPE_NONE;
	public static int VISUALALARM_TYPE_NONE;

	public Text consoleText;

	public GameObject endingFadeIn;
	public GameObject startingFadeOut;

	public bool willShowAdOnCompletion = false;
	public bool willGoToSceneAfterCompletion = false;

	public AudioClip[] bulletJumpClips;

	/// <summary>
	/// Music player for the scene; each music change in this class goes through its CrossFade with
	/// a clip, a volume and a fade time.
	/// </summary>
	public DoubleAudioSource das;

	public AudioClip calmMusicClip;
	public AudioClip[] actionMusicClips;
	/// <summary>
	/// False until the first action clip starts; until then PlayAnActionMusic starts a clip even if
	/// calm music is playing.
	/// </summary>
	private bool anyActionMusicPlayedYet = false;
	/// <summary>
	/// Scale that Update moves Time.timeScale toward at timeScaleAcceleration per second of scaled
	/// frame time; slow motion, fast test mode and a console command set it.
	/// </summary>
	public float targetedTimeScale = 1f;
	private float timeScaleAcceleration = 2f;
	public GameObject bulletConcreteHitExplosion;
	public GameObject bloodHit;
	/// <summary>
	/// Registries filled outside this class; this controller iterates them each tick, and only
	/// DoSomeDisposal removes entries, from disposables.
	/// </summary>
	public List<Disposable> disposables;
	public List<Enemy> enemies;
	public List<Ally> allies;
	public List<FreeHorse> freeHorses;
	public List<SecretRelic> secretRelics;

	/// <summary>
	/// Whole scaled seconds counted by SecondlyUpdate; it selects one-off work (music at 1, glows
	/// at 2, intel at 10, ad message at 30), drives the modulo checks, and OnDestroy adds it to the
	/// saved play time.
	/// </summary>
	private int seconds = 0;
	/// <summary>
	/// Index into actionMusicClips taken modulo the array length, so clips play in order and wrap
	/// round.
	/// </summary>
	private int actionMusicClipsPlayed = 0;

	public int enemiesDropBulletsMax = 2;
	public int enemiesDropBulletsMin = 1;
	public GameObject enemyDropHealthBoxPrefab;
	public float enemyHealthBoxDropProb = .99f;
	public float enemyHealthBoxHealings = .25f;

    /// <summary>
    /// Cached from thePlayer in Start; many methods return early or skip work when these are
    /// missing.
    /// </summary>
    private Hittable playerHittable;
    private Gunner playerGunner;

    public bool randomlyRotateEnemies = false;

	/// <summary>
	/// Per-point-of-score increments and caps for enemies spawned in SecondlyUpdate; at score 20 a
	/// base gun damage of 10 becomes 10 + 20 * 0.25 = 15, and any value above 50 is cut to 50.
	/// </summary>
	public bool enemiesRandomlyProduced = true;
    public int maxEnemyCount = 50;
	public GameObject[] producedEnemyPrefabs;
    public float producedEnemyDamageIncrease = 0.25f;
    public float producedEnemyMaxDamage = 50f;
    public float producedEnemyRangeIncrease = 0.5f;
    public float producedEnemyMaxRange = 50f;
    public float producedEnemyHealthIncrease = 1f;
    public float producedEnemyMaxHealth = 150f;
    public float producedEnemyMissPMDecrease = 0.001f;
    public float producedEnemyMinMissPM = 0.01f;

    /// <summary>
    /// Allows at most one surprise voice clip per second across all enemies; RaiseSoundAlarm clears
    /// it when it plays a clip and SecondlyUpdate sets it again.
    /// </summary>
    private bool canSayWhatThe = true;
    /// <summary>
    /// Reset to true by SecondlyUpdate at seconds 1, 4, 7 and so on.
    /// </summary>
    public bool canSayISeeYou = true;

    /// <summary>
    /// Distance from the player beyond which enemies and allies are switched off; it only grows,
    /// through UpdateDeactivationDistanceForGunRanges.
    /// </summary>
    private float deactivationDistance = 20f;

    public static TPSGameController instance;

    /// <summary>
    /// Scaled Time.time at which slow motion ends; only acted on while mustReturnToNormalMotion is
    /// set.
    /// </summary>
    public float returnToNormalMotionTime = 0f;
    public bool mustReturnToNormalMotion = false;

    /// <summary>
    /// Player reference used by this class and by the static FireBullet; Start reads its components
    /// and many methods return early when it is null.
    /// </summary>
    public static ThirPersonCharacter thePlayer;

    public GameObject enemyDeathDropBox;
    public GameObject deadPusher;
    public GameObject bulletMarkPrefab;

    /// <summary>
    /// Spawn points closer than this to the player are skipped for that second.
    /// </summary>
    public float minProduceDistance = 70f;
    /// <summary>
    /// Filled once in Start from all spawn points in the scene; SecondlyUpdate picks one at random
    /// each second.
    /// </summary>
    public EnemySpawnPoint[] pointas;

    /// <summary>
    /// With the defaults, each heal call adds 2% of starting hit points while the player is below
    /// 20%; at 100 starting hit points, 15 rises to 17.
    /// </summary>
    public bool playerHealsSelf = true;
    public float playerBaseHealthRatio = 0.2f;
    public float playerHealRatePerSecond = 0.02f;

    /// <summary>
    /// Scaled time of the next SecondlyUpdate; Update moves it forward by one second each time it
    /// fires.
    /// </summary>
    private float nextSecondlyUpdateTime = 1f;

    /// <summary>
    /// Closest on-screen, visible enemy within gun range found by the last
    /// DoPlayerCenteredOperations scan while the player shows the barnah marker.
    /// </summary>
    public Enemy closestEnemyForBarnah;

    /// <summary>
    /// Quality level read in Start, -1 before that; FireBullet skips particle effects at level 0
    /// and UpdateCivilians silences the crowd at level 0.
    /// </summary>
    public int currentQL = -1;

    /// <summary>
    /// A finger target 50 from the camera gets radius start * (1 + 50 * 0.03), which is 2.5 times
    /// its starting radius.
    /// </summary>
    private float fingerColliderScalePerMeter = 0.03f;

    private float closestEnemyDistanceForBarnah = 10000000f;

    /// <summary>
    /// Publishes this controller as the static instance and makes sure a TheGame save object
    /// exists, creating and loading one when none is present; the load result is only logged.
    /// </summary>
    private void Awake()
    {
        instance = this;
        if(TheGame.instance == null)
        {
            Debug.Log("Creating new TheGame Instance");
            TheGame.instance = new TheGame();
            if(TheGame.instance.LoadTheGame())
            {
                Debug.Log("Loaded The Game");

            }
            else
            {
                Debug.Log("Load Failed");
            }
        }
    }

    private void OnDestroy()
    {
        // Restores normal time so the next scene does not inherit slow or fast motion;
        // fixedDeltaTime follows the scale the same way Update keeps it.
        Time.timeScale = 1f;
        targetedTimeScale = 1f;
        Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;
        instance = null;
        if (TheGame.instance != null)
        {
            // Adds this scene's counted seconds to the game-wide play time; only whole seconds
            // counted by SecondlyUpdate are added.
            TheGame.instance.totalSecondsPlayed += seconds;
        }
    }

    // Use this for initialization
    void Start()
	{
        // Resets time scale at scene start in case the previous scene left it changed.
        Time.timeScale = 1f;
        targetedTimeScale = 1f;
        Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;
        if (startingFadeOut)
        {
            startingFadeOut.SetActive(true);
        }

        if (ambientSound)
        {
            // Remembers the authored ambient level before UpdateCivilians starts scaling it.
            ambientSoundStartingVolume = ambientSound.volume;
        }

        if (thePlayer)
        {
            playerHittable = thePlayer.GetComponent<Hittable>();
            playerGunner = thePlayer.GetComponent<Gunner>();

            if (!isEndlessHunt && thePlayer.scoreUIObject)
            {
                thePlayer.scoreUIObject.SetActive(false);
            }

            if (playerGunner)
            {
                if (SceneLoader.instance)
                {
                    // With an independent gun, only the holster pistols are hidden; the gunner
                    // keeps its values from the scene.
                    if (isIndependantFromCurrentGunItem)
                    {
                        Debug.Log("Independant gun");
                        if (thePlayer.myGunAtHolster)
                        {
                            for (int i = 0; i < thePlayer.pistolsAtHolster.Length; i++)
                            {
                                GameObject tmpPistol = thePlayer.pistolsAtHolster[i];
                                if (tmpPistol)
                                {
                                    tmpPistol.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                    else if (SceneLoader.instance.currentGunItem != null)
                    {
                        // Copies the selected gun item's stats onto the player's gunner; the clip
                        // starts full at the item's clip size.
                        playerGunner.clipSize = SceneLoader.instance.currentGunItem.clipSize;
                        playerGunner.bulletsInClip = SceneLoader.instance.currentGunItem.clipSize;
                        playerGunner.gunDamage = SceneLoader.instance.currentGunItem.damage;
                        playerGunner.fireSound = SceneLoader.instance.currentGunItem.fireSound;

                        // On PC the item image goes on the knife button; elsewhere it goes on the
                        // gun button.
                        if (StartupManager.isPC && thePlayer.knifeButton && thePlayer.knifeButton.image)
                        {
                            thePlayer.knifeButton.image.sprite = SceneLoader.instance.currentGunItem.imageSprite;
                        }
                        else if (thePlayer.gunButton && thePlayer.gunButton.image)
                        {
                            thePlayer.gunButton.image.sprite = SceneLoader.instance.currentGunItem.imageSprite;
                        }

                        playerGunner.gunRange = SceneLoader.instance.currentGunItem.range;
                        playerGunner.gunSoundRange = SceneLoader.instance.currentGunItem.soundRange;
                        // Refreshes both bullet displays after the clip values change.
                        playerGunner.ClipBulletCountUpdated();
                        playerGunner.ExtraBulletCountUpdated();

                        // Only the hand pistol whose object name equals the gun item id stays
                        // active, so the visible model matches the equipped item; the holster loop
                        // below does the same.
                        for (int i = 0; i < thePlayer.pistols.Length; i++)
                        {
                            GameObject tmpPistol = thePlayer.pistols[i];
                            if (tmpPistol)
                            {
                                if (tmpPistol.name.Equals(SceneLoader.instance.currentGunItem.id))
                                {
                                    tmpPistol.gameObject.SetActive(true);
                                }
                                else
                                {
                                    tmpPistol.gameObject.SetActive(false);
                                }
                            }
                        }

                        if (thePlayer.myGunAtHolster)
                        {
                            for (int i = 0; i < thePlayer.pistolsAtHolster.Length; i++)
                            {
                                GameObject tmpPistol = thePlayer.pistolsAtHolster[i];
                                if (tmpPistol)
                                {
                                    if (tmpPistol.name.Equals(SceneLoader.instance.currentGunItem.id))
                                    {
                                        tmpPistol.gameObject.SetActive(true);
                                    }
                                    else
                                    {
                                        tmpPistol.gameObject.SetActive(false);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("CurrentGunItem is Null");
                    }
                }
                else
                {
                    Debug.Log("Sceneloader not found. Can't set gunItem");
                }

                // PC builds get 20% more range and sound range, so 40 becomes 48; this runs after
                // the item values are copied and before the deactivation distance is derived from
                // them.
                if (StartupManager.isPC)
                {
                    playerGunner.gunRange *= 1.2f;
                    playerGunner.gunSoundRange *= 1.2f;
                }
                UpdateDeactivationDistanceForGunRanges();
            }
        }

        // First SecondlyUpdate is due one second after Start.
        nextSecondlyUpdateTime = Time.time + 1f;

        pointas = FindObjectsOfType<EnemySpawnPoint>();

        // Loads the localized text when the manager exists but is not ready, then stays in the
        // loop on this thread until the manager reports ready.
        if (LocalizationManager.instance && !LocalizationManager.instance.GetIsReady())
        {
            Debug.Log("Readying Loc Man");
            LocalizationManager.instance.LoadLocalizedText("localizedText_all.json");

            while (!LocalizationManager.instance.GetIsReady())
            {

            }
        }

        // Levels 0 to 6 map to squared civilian distances 35², 45², 55², 65², 75², 85² and 95²;
        // any other level keeps the 2500 (50²) default.
        currentQL = QualitySettings.GetQualityLevel();
        if (currentQL == 0)
        {
            civilianDistanceSquared = 1225;
        }
        else if (currentQL == 1)
        {
            civilianDistanceSquared = 2025;
        }
        else if (currentQL == 2)
        {
            civilianDistanceSquared = 3025;
        }
        else if (currentQL == 3)
        {
            civilianDistanceSquared = 4225;
        }
        else if (currentQL == 4)
        {
            civilianDistanceSquared = 5625;
        }
        else if (currentQL == 5)
        {
            civilianDistanceSquared = 7225;
        }
        else if (currentQL == 6)
        {
            civilianDistanceSquared = 9025;
        }

        // Levels below 2 turn off occlusion culling on the main camera, and level 0 also turns off
        // fog.
        if (currentQL < 2)
        {
            Camera.main.useOcclusionCulling = false;
            if (currentQL < 1)
            {
                RenderSettings.fog = false;
            }
        }
        // Free horses stay active farther away at higher quality, from 50 at level 0 up to 200 at
        // level 6.
        freeHorseDistance += currentQL * 25f;

        // Pending rewards on the SceneLoader are taken once and set to 0, so a later scene does
        // not pay them again.
        if (SceneLoader.instance && SceneLoader.instance.nextMissionBaseRewardAkce > 0)
        {
            akceToEarnOnCompletion = SceneLoader.instance.nextMissionBaseRewardAkce;
            SceneLoader.instance.nextMissionBaseRewardAkce = 0;
        }

        if (SceneLoader.instance && SceneLoader.instance.nextMissionBaseRewardExper > 0)
        {
            experToEarnOnCompletion = SceneLoader.instance.nextMissionBaseRewardExper;
            SceneLoader.instance.nextMissionBaseRewardExper = 0;
        }

        if (thePlayer)
        {
            thePlayer.UpdateAkceText();
            thePlayer.UpdateExperText();
            if (StartupManager.isIntellingActive || StartupManager.isTester)
            {
                thePlayer.UpdateIntelText();
            }
            // Hostage placement runs at 0.05 s and harac placement at 0.1 s, so a civilian given a
            // hostage mission has canHaveRandomMissions cleared before the harac search looks at
            // it.
            Invoke("PutAHostageMission", 0.05f);
            Invoke("PutAHaracMission", 0.1f);
        }
        else
        {
            Debug.Log("zope");
        }

        // First activation pass runs shortly after Start, before SecondlyUpdate's first call at
        // about one second.
        Invoke("DoPlayerCenteredOperations", 0.2f);

        // UpdateEnemies runs every 0.1 s from 1 s on; Invoke timing follows Time.timeScale, so
        // slow motion also slows these ticks.
        InvokeRepeating("UpdateEnemies", 1f, 0.1f);
    }

    /// <summary>
    /// Attaches one harac mission starter to a random eligible civilian unless the last completed
    /// mission was harac. Up to 100 random picks are tried and the first civilian allowing both
    /// random and harac missions is taken; if that civilian has no agent, the pick still ends the
    /// search and clears its flags, but no starter is created.
    /// </summary>
    public void PutAHaracMission()
    {
        if(haracMissionStarterPrefab && thePlayer.civilians.Count > 0)
        {
            if(TheGame.instance != null && TheGame.instance.lastCompletedMissionType != TheGame.MISSIONTYPE_HARAC)
            {
                int trials = 0;
                bool isMissionPlaced = false;
                while(!isMissionPlaced && trials < 100)
                {
                    trials++;
                    int civilianIndex = Random.Range(0, thePlayer.civilians.Count);
                    Civilian theCivilian = thePlayer.civilians[civilianIndex];
                    if(theCivilian)
                    {
                        if(theCivilian.canHaveRandomMissions && theCivilian.canHaveHaracMission)
                        {
                            if (theCivilian.myAgent)
                            {
                                GameObject newHaracMissionStarter = Instantiate(haracMissionStarterPrefab);
                                // Keeps the civilian from being switched off by UpdateCivilians,
                                // so the attached starter stays in the world with it.
                                theCivilian.neverDeactivate = true;
                                newHaracMissionStarter.transform.position = theCivilian.transform.position;
                                newHaracMissionStarter.transform.parent = theCivilian.transform;
                                MissionStarter mstarter = newHaracMissionStarter.GetComponent<MissionStarter>();
                                if (mstarter)
                                {
                                    mstarter.attachedCivilian = theCivilian;
                                }
                            }
                            // Clears the flags so neither placer chooses this civilian again
                            // during the session.
                            theCivilian.canHaveRandomMissions = false;
                            theCivilian.canHaveHaracMission = false;
                            isMissionPlaced = true;
                        }
                    }
                }

                if(isMissionPlaced)
                {
                    Debug.Log("I put harac mission on trial: " + trials);
                }
                else
                {
                    Debug.Log("I CAN NOT put harac mission on trial: " + trials);
                }
            }
        }
    }

    /// <summary>
    /// Makes a single random pick with no retry: if that civilian is null or has random missions
    /// disallowed, no hostage mission is placed for this scene.
    /// </summary>
    public void PutAHostageMission()
    {
        if(hostageMissionStarterPrefab && thePlayer.civilians.Count > 0)
        {
            if(TheGame.instance != null && TheGame.instance.lastCompletedMissionType != TheGame.MISSIONTYPE_HOSTAGE)
            {
                int civilianIndex = Random.Range(0, thePlayer.civilians.Count);
                Civilian theHostage = thePlayer.civilians[civilianIndex];
                if(theHostage)
                {
                    if(theHostage.canHaveRandomMissions)
                    {
                        if(theHostage.myAgent)
                        {
                            GameObject newMissionStarter = Instantiate(hostageMissionStarterPrefab);
                            theHostage.neverDeactivate = true;
                            newMissionStarter.transform.position = theHostage.transform.position;
                            newMissionStarter.transform.parent = theHostage.transform;
                            MissionStarter mstarter = newMissionStarter.GetComponent<MissionStarter>();
                            if(mstarter)
                            {
                                mstarter.attachedCivilian = theHostage;
                            }
                        }
                        theHostage.canHaveRandomMissions = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises deactivationDistance to cover the player's reach and never lowers it: at least sound
    /// range + 5, gun range + 10 and knife throw distance + 10. With range 48, sound range 60, a
    /// shorter knife throw and the default 20, the result is 65, and the scan range stays 100
    /// because 65 + 10 is smaller.
    /// </summary>
    public void UpdateDeactivationDistanceForGunRanges()
    {
        if (!playerGunner)
        {
            return;
        }
        if (deactivationDistance < playerGunner.gunSoundRange + 5f)
        {
            deactivationDistance = playerGunner.gunSoundRange + 5f;
        }

        if (deactivationDistance < playerGunner.gunRange + 10f)
        {
            deactivationDistance = playerGunner.gunRange + 10f;
        }

        if (thePlayer && deactivationDistance < thePlayer.GetKnifeThrowDist() + 10f)
        {
            deactivationDistance = thePlayer.GetKnifeThrowDist() + 10f;
        }

        if(playerScanRange < deactivationDistance + 10f)
        {
            playerScanRange = deactivationDistance + 10f;
        }
    }

    private void Update()
    {
        // Uses scaled Time.time, so in slow motion the per-second work runs less often in real
        // time.
        if (Time.time > nextSecondlyUpdateTime)
        {
            nextSecondlyUpdateTime = Time.time + 1f;
            SecondlyUpdate();
        }

        // When the slow-motion end time passes, only the target is reset; the easing below brings
        // the real scale back.
        if (mustReturnToNormalMotion && Time.time >= returnToNormalMotionTime)
        {
            mustReturnToNormalMotion = false;
            targetedTimeScale = 1f;
        }

        // Scale is not eased while at or below 0.01, so a time scale of 0 stays as it is.
        if (Time.timeScale > 0.01f)
        {
            // Steps by 2 per scaled second and clamps at the target; from 1.0 toward 0.3 the scale
            // drops a little each frame until it would pass 0.3 and is then set to exactly 0.3.
            if (Time.timeScale > targetedTimeScale)
            {
                Time.timeScale -= timeScaleAcceleration * Time.deltaTime;
                if (Time.timeScale < targetedTimeScale)
                {
                    Time.timeScale = targetedTimeScale;
                }
            }
            else if (Time.timeScale < targetedTimeScale)
            {
                Time.timeScale += timeScaleAcceleration * Time.deltaTime;
                if (Time.timeScale > targetedTimeScale)
                {
                    Time.timeScale = targetedTimeScale;
                }
            }

            // fixedDeltaTime is scaled with timeScale so the number of physics steps per real
            // second stays the same.
            Time.fixedDeltaTime = StartupManager.defaultFixedDeltaTime * Time.timeScale;
        }
    }

    /// <summary>
    /// Runs once per scaled second from Update and holds most of the periodic gameplay work;
    /// several blocks fire only at a given value of seconds, so the increment at the top decides
    /// which run on this call.
    /// </summary>
    private void SecondlyUpdate()
    {
        seconds++;
        canSayWhatThe = true;

        // While the global enemy-removal flag is on and the scene is not the main map, each living
        // registered enemy is killed every second from the second tick on.
        if(StartupManager.willRmvEnesAllTm && !SceneLoader.instance.isOnMainMap && seconds > 1)
        {
            for(int i = 0; i < enemies.Count; i++)
            {
                Enemy tmpE = enemies[i];
                if(tmpE && tmpE.meHittable && !tmpE.meHittable.isDead)
                {
                    tmpE.meHittable.Die();
                }
            }
           
        }

        // At the second tick, one starter of each kind is taken from the scene (the last one found
        // of that kind wins) and chosen ones get a glow.
        if (seconds == 2 && TheGame.instance != null)
        {
            MissionStarter[] missionStarters = FindObjectsOfType<MissionStarter>();
            MissionStarter gangStarter = null;
            MissionStarter mainMissionStarter = null;
            MissionStarter hostageStarter = null;
            MissionStarter parkourStarter = null;
            MissionStarter haracStarter = null;
            MissionStarter aidStarter = null;
            MissionStarter specialStarter = null;
            for (int i = 0; i < missionStarters.Length; i++)
            {
                MissionStarter tmpMS = missionStarters[i];
                if(tmpMS)
                {
                    // Because of the else-if order, a starter with several flags is classed by the
                    // first flag in this sequence.
                    if(tmpMS.isAid)
                    {
                        aidStarter = tmpMS;
                    }
                    else if(tmpMS.isHarac)
                    {
                        haracStarter = tmpMS;
                    }
                    else if (tmpMS.isGangFight)
                    {
                        gangStarter = tmpMS;
                    }
                    else if (tmpMS.isParkourRun)
                    {
                        parkourStarter = tmpMS;
                    }
                    else if (tmpMS.isHostageSaving)
                    {
                        hostageStarter = tmpMS;
                    }
                    else if (tmpMS.isMainMission)
                    {
                        mainMissionStarter = tmpMS;
                    }
                    else if(tmpMS.isSpecial)
                    {
                        specialStarter = tmpMS;
                    }
                }
            }

            // A main mission starter takes priority; failing that, a gang starter glows while
            // chapter 1 has under 20 or chapter 2 under 30 gangs cleared; otherwise each side
            // mission glows unless its type was the one completed before the most recent mission.
            if(mainMissionStarter)
            {
                GameObject newGlow = Instantiate(missionGlow);
                newGlow.transform.position = mainMissionStarter.transform.position;
                newGlow.transform.parent = mainMissionStarter.transform;
            }
            else if (gangStarter && TheGame.instance != null && SceneLoader.instance &&
                ((SceneLoader.instance.countingChapter == 1 && TheGame.instance.chapterGangsCleared[1] < 20) || 
                (SceneLoader.instance.countingChapter == 2 && TheGame.instance.chapterGangsCleared[2] < 30)))
            {
                GameObject newGlow = Instantiate(missionGlow);
                newGlow.transform.position = gangStarter.transform.position;
                newGlow.transform.parent = gangStarter.transform;
            }
            else
            {
                if (TheGame.instance.previousCompletedMissionType != TheGame.MISSIONTYPE_HOSTAGE)
                {
                    if (hostageStarter)
                    {
                        GameObject newGlow = Instantiate(missionGlow);
                        newGlow.transform.position = hostageStarter.transform.position;
                        newGlow.transform.parent = hostageStarter.transform;
                    }

                }
                if (TheGame.instance.previousCompletedMissionType != TheGame.MISSIONTYPE_HARAC)
                {
                    if (haracStarter)
                    {
                        GameObject newGlow = Instantiate(missionGlow);
                        newGlow.transform.position = haracStarter.transform.position;
                        newGlow.transform.parent = haracStarter.transform;
                    }

                }
                if (TheGame.instance.previousCompletedMissionType != TheGame.MISSIONTYPE_PARKOUR)
                {
                    // Parkour starters glow only while fewer than 7 parkours are done in the
                    // current chapter.
                    if (parkourStarter && SceneLoader.instance && TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] < 7)
                    {
                        GameObject newGlow = Instantiate(missionGlow);
                        newGlow.transform.position = parkourStarter.transform.position;
                        newGlow.transform.parent = parkourStarter.transform;
                    }
                }

                if (TheGame.instance.previousCompletedMissionType != TheGame.MISSIONTYPE_AID)
                {
                    if (aidStarter)
                    {
                        GameObject newGlow = Instantiate(missionGlow);
                        newGlow.transform.position = aidStarter.transform.position;
                        newGlow.transform.parent = aidStarter.transform;
                    }
                }

                // Special starters glow regardless of mission history.
                if (specialStarter)
                {
                    GameObject newGlow = Instantiate(missionGlow);
                    newGlow.transform.position = specialStarter.transform.position;
                    newGlow.transform.parent = specialStarter.transform;
                }
            }
        }

        // True at seconds 1, 4, 7 and so on.
        if (seconds % 3 == 1)
        {
            canSayISeeYou = true;
        }

        // Tester builds play a confirmation clip for each pending disk save, one per second, one
        // unit in front of the first camera.
        if(StartupManager.savesDoneToDisk > 0 && StartupManager.isTester)
        {
            if(SceneLoader.instance && SceneLoader.instance.saveClipWithoutCloud)
            {
                Camera[] allCameras = Camera.allCameras;
                Debug.Log("AllCams length: " + allCameras.Length);
                if (allCameras.Length > 0)
                {
                    AudioSource.PlayClipAtPoint(SceneLoader.instance.saveClipWithoutCloud, allCameras[0].transform.position + allCameras[0].transform.forward.normalized);
                    StartupManager.savesDoneToDisk--;
                }
            }
            
        }
        
        if(StartupManager.savesDoneToCloud > 0 && StartupManager.isTester)
        {
            if (SceneLoader.instance && SceneLoader.instance.saveClipWithCloud)
            {
                Camera[] allCameras = Camera.allCameras;
                Debug.Log("AllCams length: " + allCameras.Length);
                if (allCameras.Length > 0)
                {
                    AudioSource.PlayClipAtPoint(SceneLoader.instance.saveClipWithCloud, allCameras[0].transform.position + allCameras[0].transform.forward.normalized);
                    StartupManager.savesDoneToCloud--;
                }
            }

        }


        // Re-paths each active following horse: toward its followed object when farther than its
        // close-enough distance, otherwise to its own position so it stops.
        for (int i = 0; i < freeHorses.Count; i++)
        {
            FreeHorse fh = freeHorses[i];
            if (fh.isActiveAndEnabled && fh.followedObject && fh.myAgent)
            {
                float distToFollowedPos = (fh.followedObject.transform.position - fh.transform.position).magnitude;
                if (distToFollowedPos > fh.followCloseEnoughDistance)
                {
                    fh.myAgent.SetDestination(fh.followedObject.transform.position);
                }
                else
                {
                    fh.myAgent.SetDestination(fh.transform.position);
                }
            }
        }

        // Opens a new second for FireBullet's enemy turning and for follower re-pathing on the
        // next UpdateEnemies tick, then refreshes which nearby actors are active.
        enemiesTurnedToPlayerInThisSecond = false;
        enemiesPerformFollowing = true;
        DoPlayerCenteredOperations();

        // Turns the reload warning on when fewer than 2 bullets remain in the clip and spares
        // exist, unless the player is in knife mode; this class does not turn it off.
        if(playerGunner && thePlayer && thePlayer.reloadWarnerImage && playerGunner.bulletsInClip < 2 && playerGunner.extraBulletCount > 0 && !thePlayer.isOnKnifeMode)
        {
            thePlayer.reloadWarnerImage.enabled = true;
        }

        // Shows the ad failure message at second 30 only, and at most twice in total because the
        // static counter survives scene changes.
        if (GPGController.instance && GPGController.instance.isThereAnAdFailure
            && SceneLoader.instance && SceneLoader.instance.lastEnteredChapter > 0 && LocalizationManager.instance && LocalizationManager.instance.GetIsReady()
            && !StartupManager.isPC && StartupManager.isFreeGame && seconds == 30 && StartupManager.adFailureMessagesShown < 2
            && SceneLoader.instance && SceneLoader.instance.lastEnteredChapter > 0 && thePlayer)
        {
            string messagee = "\n" + LocalizationManager.instance.GetLocalizedValue("ad_failure_msg");
            StartupManager.adFailureMessagesShown++;
            thePlayer.ShowRawText2(messagee);
        }

        if (StartupManager.isIntellingActive || StartupManager.isTester)
        {
            if (!isIntelNoticed)
            {
                // At second 10, the message uses the description key of the last chapter mission
                // whose scene file matches the intel starter's scene; with no match the default
                // key is looked up.
                if (seconds == 10 && missionStarterWhichHasIntel && LocalizationManager.instance && LocalizationManager.instance.GetIsReady())
                {
                    if (SceneLoader.instance)
                    {
                        string messagee = LocalizationManager.instance.GetLocalizedValue("intel_gathered") + ":\n\n";
                        string theMissionNameKey = "msn_nm_ky";
                        string theMissionDescriptionKey = "msn_dsc_ky";
                        for (int i = 0; i < SceneLoader.instance.chapters.Length; i++)
                        {
                            for (int j = 0; j < SceneLoader.instance.chapters[i].missions.Length; j++)
                            {
                                if (SceneLoader.instance.chapters[i].missions[j].sceneFile.Equals(missionStarterWhichHasIntel.sceneFileToStart))
                                {
                                    theMissionNameKey = SceneLoader.instance.chapters[i].missions[j].nameKey;
                                    theMissionDescriptionKey = SceneLoader.instance.chapters[i].missions[j].descriptionKey;
                                }
                            }
                        }

                        messagee = messagee + LocalizationManager.instance.GetLocalizedValue(theMissionDescriptionKey) + ".";
                        if (thePlayer)
                        {
                            thePlayer.ShowRawText(messagee);
                            if (intelGatheredAudioSource)
                            {
                                intelGatheredAudioSource.Play();
                            }
                        }
                        else
                        {
                            Debug.Log("thePlayer missing");
                        }

                    }
                    else
                    {
                        Debug.Log("Sceneloader problem");
                    }
                }
            }
        }

        // Spawns at most one enemy per second, at a random spawn point, while the registered enemy
        // count is under maxEnemyCount and the point is farther than minProduceDistance from the
        // player; a rejected pick simply waits for the next second.
        if (enemiesRandomlyProduced)
        {
            int currentEnemyCount = enemies.Count;
            if (currentEnemyCount < maxEnemyCount)
            {
                int numberOfSpawnPoints = pointas.Length;  
                if(numberOfSpawnPoints > 0)
                {
                    int randomSpawnPoint = Random.Range(0, numberOfSpawnPoints);
                    EnemySpawnPoint spawnPoint = pointas[randomSpawnPoint];
                    Vector3 dropLoc = spawnPoint.transform.position;
                    GameObject enemyPrefabToPutToGame = null;
                    int prefabCount = producedEnemyPrefabs.Length;
                    if(prefabCount > 0)
                    {
                        enemyPrefabToPutToGame = producedEnemyPrefabs[Random.Range(0, prefabCount)];
                    } 
                    if(enemyPrefabToPutToGame && thePlayer)
                    {
                        float distFromPlayer = (thePlayer.transform.position - dropLoc).magnitude;
                        if (distFromPlayer > minProduceDistance)
                        {
                            // Faces the enemy along a random horizontal direction; Warp then
                            // places the agent exactly on the spawn point.
                            GameObject newEnemy = Instantiate(enemyPrefabToPutToGame, dropLoc,Quaternion.LookRotation(new Vector3(Random.Range(-100f,100f), 0f, Random.Range(-100f, 100f))));
                            NavMeshAgent tmpAgent = newEnemy.GetComponent<NavMeshAgent>();
                            if (tmpAgent)
                            {
                                tmpAgent.Warp(dropLoc);
                            }
                            // Stats scale with the player's score and are clamped: damage, gun
                            // range, hit points and visual range rise to their caps while miss per
                            // metre falls to its floor; at score 100, miss per metre drops by 0.1
                            // and stops at 0.01.
                            float playerScore = thePlayer.score;
                            Gunner tmpGunner = newEnemy.GetComponent<Gunner>();
                            if (tmpGunner)
                            {
                                
                                tmpGunner.gunDamage += playerScore * producedEnemyDamageIncrease;
                                if(tmpGunner.gunDamage > producedEnemyMaxDamage)
                                {
                                    tmpGunner.gunDamage = producedEnemyMaxDamage;
                                }

                                tmpGunner.gunRange += playerScore * producedEnemyRangeIncrease;
                                if(tmpGunner.gunRange > producedEnemyMaxRange)
                                {
                                    tmpGunner.gunRange = producedEnemyMaxRange;
                                }
                                tmpGunner.missPerMeter -= playerScore * producedEnemyMissPMDecrease;
                                if(tmpGunner.missPerMeter < producedEnemyMinMissPM)
                                {
                                    tmpGunner.missPerMeter = producedEnemyMinMissPM;
                                }
                            }

                            Hittable tmpHittable = newEnemy.GetComponent<Hittable>();
                            if(tmpHittable)
                            {
                                tmpHittable.hitPoints += playerScore * producedEnemyHealthIncrease;
                                if (tmpHittable.hitPoints > producedEnemyMaxHealth)
                                {
                                    tmpHittable.hitPoints = producedEnemyMaxHealth;
                                }
                            }

                            Enemy tmpEnemy = newEnemy.GetComponent<Enemy>();
                            if(tmpEnemy)
                            {
                                tmpEnemy.visualRange += playerScore * producedEnemyRangeIncrease;
                                if (tmpEnemy.visualRange > producedEnemyMaxRange)
                                {
                                    tmpEnemy.visualRange = producedEnemyMaxRange;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Heals once now and, in chapters below 2, twice more at a third and two thirds of a
        // second, so early chapters heal three times as often.
        if (playerHealsSelf && thePlayer && playerHittable && !playerHittable.isDead)
        {
            AutoHealThePlayer();
            if (SceneLoader.instance && SceneLoader.instance.lastEnteredChapter < 2)
            {
                Invoke("AutoHealThePlayer", 0.33f);
                Invoke("AutoHealThePlayer", 0.66f);
            }
        }

        if (thePlayer && !thePlayer.isOnMapMode)
        {
            // Sphere colliders on tagged finger targets grow linearly with distance from the main
            // camera; the block is skipped in map mode.
            GameObject[] dynamicFingerTargets = GameObject.FindGameObjectsWithTag("DynamicFingerTarget");
            foreach (GameObject dynFingerTarg in dynamicFingerTargets)
            {
                SphereCollider tmpColl = dynFingerTarg.GetComponentInChildren<SphereCollider>();
                if (tmpColl)
                {
                    Vector3 camToFingerPos = Camera.main.transform.position - dynFingerTarg.transform.position;
                    float distFromCam = camToFingerPos.magnitude;

                    float tmpStartingRadius = 1f;
                    DynamicFingerTarget thisFTarg = dynFingerTarg.GetComponent<DynamicFingerTarget>();
                    if (thisFTarg)
                    {
                        tmpStartingRadius = thisFTarg.sphereColliderStartingRadius;
                    }

                    float colliderMultiplier = 1f + distFromCam * fingerColliderScalePerMeter;
                    tmpColl.radius = tmpStartingRadius * colliderMultiplier;
                }
            }
        }

        DoSomeDisposal();

        // Activates the ezan object once per scene after the global next time passes and the named
        // scene is completed; the next time moves 900 seconds ahead and the music crossfades to
        // the silence clip.
        if (Time.time > StartupManager.nextEzanTime && !isEzanOkundu && ezanlarObject && thePlayer && !thePlayer.IsLoadingModeInitiated() && TheGame.instance != null && TheGame.instance.IsSceneCompleted("Scenes/RamiThrowScene"))
        {
            StartupManager.nextEzanTime = Time.time + 900f;
            isEzanOkundu = true;
            if (ezanlarObject)
            {
                ezanlarObject.SetActive(true);
                if (das && das.isPlaying && silenceClip)
                {
                    das.CrossFade(silenceClip, TheGame.instance.musicVolume, .5f * 5f, 0);
                }
                
            }

        }

        // At second one the calm track starts at half music volume unless the ezan already began,
        // fast test mode applies if the loader asks for it, and the deactivation distance is
        // recomputed.
        if (seconds == 1)
		{
			if (das && calmMusicClip && TheGame.instance != null && !isEzanOkundu)
			{
				das.CrossFade(calmMusicClip, TheGame.instance.musicVolume / 2f, 2.5f, 0);
				isLastPlayedMusicAction = false;
			}

			if (SceneLoader.instance && SceneLoader.instance.isOnFastTest)
			{
				GetToFastTestMode();
			}

			UpdateDeactivationDistanceForGunRanges();
		}

		// In scenes that opt in, the calm track restarts at half volume whenever the music player
		// is silent and the ezan has not started.
		if (calmClipStartsWhenNoMusic && !isEzanOkundu && das && !das.isPlaying)
		{
			das.CrossFade(calmMusicClip, TheGame.instance.musicVolume / 2f, 2.5f, 0);
			isLastPlayedMusicAction = false;
		}

		if(thePlayer)
		{
            // While the go-to-mission button is shown, the message of the last activated starter
            // is shown again each second.
            if (thePlayer.goToMissionButton && thePlayer.goToMissionButton.IsActive() && thePlayer.lastActivatedMissionStarter)
			{
				MissionMessageShower theMms = thePlayer.lastActivatedMissionStarter.GetComponentInChildren<MissionMessageShower>();
				if(theMms)
				{
					theMms.ShowMyMessage(false);
				}
			}

            // Counts the slow button lock down once per second and shows the remaining seconds; at
            // zero the button becomes interactable and the countdown text is hidden.
            if (thePlayer.timeToUnlockSlowButton > 0)
            {
                thePlayer.timeToUnlockSlowButton--;
                if (thePlayer.timeToUnlockSlowButton == 0)
                {
                    if (thePlayer.slowButton)
                    {
                        thePlayer.slowButton.interactable = true;
                        if (thePlayer.slowTimeText)
                        {
                            thePlayer.slowTimeText.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    if(thePlayer.slowTimeText)
                    {
                        thePlayer.slowTimeText.text = TheGame.IntegerToString(thePlayer.timeToUnlockSlowButton);
                    }
                }
            }

            if(thePlayer.isOnMapMode)
            {
                thePlayer.MarkCompassTargetOnMap();
            }
		}

		// Random-walking enemies pick a new point within plus or minus randomWalkDistance of their
		// starting position every randomWalkRate seconds; a rate of 5 fires at seconds 5, 10, 15.
		for(int i = 0; i < enemies.Count; i++)
		{
			Enemy tmpEnemy = enemies[i];
			if (tmpEnemy)
			{
				if (tmpEnemy.isActiveAndEnabled && tmpEnemy.isRandomWalker && tmpEnemy.myAgent && tmpEnemy.myAgent.isActiveAndEnabled && !tmpEnemy.died && !tmpEnemy.isSurrendered)
				{
					if (seconds % tmpEnemy.randomWalkRate == 0)
					{
						Vector3 randPos = new Vector3(Random.Range(-tmpEnemy.randomWalkDistance, tmpEnemy.randomWalkDistance), 0.0f, Random.Range(-tmpEnemy.randomWalkDistance, tmpEnemy.randomWalkDistance));
						randPos = randPos + tmpEnemy.startingPos;
						tmpEnemy.GetToWalkMode();
						tmpEnemy.myAgent.SetDestination(randPos);
					}

				}
			}
		}
	}

	/// <summary>
	/// Test mode: healing becomes 10% per call below 75% health, the time target becomes 3, auto
	/// fire is shown, gun range is quadrupled and clip and bullets doubled; the multiplications
	/// apply to the current values, so a second call compounds them.
	/// </summary>
	public void GetToFastTestMode()
	{
		playerBaseHealthRatio = 0.75f;
		playerHealRatePerSecond = 0.1f;
		targetedTimeScale = 3f;
		if (thePlayer && thePlayer.autoFireButton)
		{
			thePlayer.autoFireButton.gameObject.SetActive(true);
			thePlayer.autoFireButton.enabled = true;
			if (thePlayer.autoFireButton.image)
			{
				thePlayer.autoFireButton.image.enabled = true;
			}
		}

		if (playerGunner)
		{
			playerGunner.gunRange *= 4f;
			playerGunner.extraBulletCountMax = 40;
			playerGunner.extraBulletCount = 40;
			playerGunner.bulletsInClip *= 2;
			playerGunner.clipSize *= 2;
		}
		
	}

	/// <summary>
	/// Disables running at once and completes the scene after delay seconds of scaled time.
	/// </summary>
	public void CompleteTheSceneIn(float delay)
	{
		thePlayer.runDisabled = true;
		Invoke("CompleteTheScene", delay);
	}

	/// <summary>
	/// Stores player and camera positions on the SceneLoader so the next load starts there. The
	/// ridden horse, or else the last ridden one, is unparented and kept across scene loads, with
	/// recordedOnHorse telling which; passing true for forgetRideableHorse clears the stored horse
	/// instead.
	/// </summary>
	public void RecordPosition(bool forgetRideableHorse = false)
	{
		if (SceneLoader.instance)
		{
			SceneLoader.instance.willStartAtRecordedPosition = true;
			if (thePlayer)
			{
				SceneLoader.instance.recordedPosition = thePlayer.transform.position;
				if (thePlayer.mainCamera)
				{
					SceneLoader.instance.recordedCameraPosition = thePlayer.mainCamera.transform.position;
				}

				if (forgetRideableHorse)
				{
					SceneLoader.instance.recordedHorse = null;
				}
				else if (thePlayer.ridingHorse && thePlayer.ridingHorse.canBeRecorded)
				{
					thePlayer.ridingHorse.transform.parent = null;
					DontDestroyOnLoad(thePlayer.ridingHorse.gameObject);
					SceneLoader.instance.recordedHorse = thePlayer.ridingHorse;
					SceneLoader.instance.recordedHorsePosition = thePlayer.ridingHorse.transform.position;
					SceneLoader.instance.recordedHorseRotation = thePlayer.ridingHorse.transform.rotation;
					SceneLoader.instance.recordedOnHorse = true;
				}
				else if (thePlayer.lastRidingHorse && thePlayer.lastRidingHorse.canBeRecorded)
				{
					thePlayer.lastRidingHorse.transform.parent = null;
					DontDestroyOnLoad(thePlayer.lastRidingHorse.gameObject);
					SceneLoader.instance.recordedHorse = thePlayer.lastRidingHorse;
					SceneLoader.instance.recordedHorsePosition = thePlayer.lastRidingHorse.transform.position;
					SceneLoader.instance.recordedHorseRotation = thePlayer.lastRidingHorse.transform.rotation;
					SceneLoader.instance.recordedOnHorse = false;
				}
			}
		}
	}

	/// <summary>
	/// Finishes the mission: returns without effect if the player is missing, has failed or is
	/// dead. Otherwise it records the position or clears the start flag, fades out, marks the scene
	/// completed, pays rewards, updates intel and mission type, then loads the follow-up scene or
	/// the main menu.
	/// </summary>
	public void CompleteTheScene()
	{
		if ((!thePlayer) || thePlayer.isMissionFailed)
		{
			return;
		}
		if (!playerHittable || playerHittable.isDead)
		{
			return;
		}
		thePlayer.runDisabled = true;

		if (willRecordPosition)
		{
			RecordPosition();
		}
		else if (SceneLoader.instance)
		{
			SceneLoader.instance.willStartAtRecordedPosition = false;
		}

		if (endingFadeIn)
		{
			endingFadeIn.SetActive(true);
		}

		if (TheGame.instance != null)
		{
            // Gang scenes are not added to the completed scenes.
            if (!GangSceneController.instance)
            {
                TheGame.instance.addToCompletedScenes(TheGame.instance.lastEnteredSceneFileName);
            }
            

            // With an ad failure in a free build, rewards are cut and rounded up: 30 experience at
            // rate 0.75 pays Ceil(7.5) = 8.
            if (GPGController.instance && GPGController.instance.isThereAnAdFailure && StartupManager.isFreeGame)
			{
				TheGame.instance.akce += (int)Mathf.Ceil(akceToEarnOnCompletion * (1 - adFailureAkceReductionRate));
				TheGame.instance.experience += (int)Mathf.Ceil(experToEarnOnCompletion * (1 - adFailureAkceReductionRate));
			}
			else
			{
				TheGame.instance.akce += akceToEarnOnCompletion;
				TheGame.instance.experience += experToEarnOnCompletion;
			}

			if (akceToEarnOnCompletion > 0)
			{
				PlayAkceEarnSound();
			}

			// Shifts the last type into previous before overwriting it; SecondlyUpdate's glows and
			// the mission placers read these two values.
			TheGame.instance.previousCompletedMissionType = TheGame.instance.lastCompletedMissionType;
			// Scene controller singletons decide the type, the first present in this order
			// winning; side missions add one intel, while a scene matching none resets intel to 0.
			if(StartupManager.willRmvEnesAllTm)
            {
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_NONE;
			}
			else if (ParkourSceneController.instance && SceneLoader.instance)
			{
				TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] += 1;
				TheGame.instance.intel++;

				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_PARKOUR;
			}
			else if (HostageSavingSceneController.instance)
			{
				TheGame.instance.intel++;
				StartupManager.isNamazVar = false;
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_HOSTAGE;
			}
			else if (GangSceneController.instance)
			{
				TheGame.instance.intel++;
				StartupManager.isNamazVar = false;
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_GANG;
			}
			else if (AidSceneController.instance)
			{
				TheGame.instance.intel++;
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_AID;
			}
			else if(HaracSceneController.instance)
            {
				TheGame.instance.intel++;
				StartupManager.isNamazVar = false;
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_HARAC;
			}
			else if (isSpecialMission)
			{
				TheGame.instance.intel++;
				StartupManager.isNamazVar = false;
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_NONE;
			}
			else
			{
				TheGame.instance.intel = 0;
				StartupManager.isNamazVar = false;
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_NONE;
			}

			// Rewards are cleared after paying so a repeated call cannot pay them twice.
			akceToEarnOnCompletion = 0;
			experToEarnOnCompletion = 0;

			if (thePlayer)
			{
				thePlayer.UpdateAkceText();
				thePlayer.UpdateExperText();
			}
		}

		if (SceneLoader.instance)
		{
			if (thePlayer)
			{
				thePlayer.GetToLoadingMode();
			}

			if(willGoToSceneAfterCompletion)
            {
				SceneLoader.instance.LoadScene(sceneAfterCompletion);
			}
			else
            {
				SceneLoader.instance.LoadScene("Scenes/MainMenuScene");
			}

			// The interstitial is requested after the scene load has been started.
			if (willShowAdOnCompletion && StartupManager.isFreeGame && thePlayer)
			{
				thePlayer.ShowTheInter();
			}
		}
	}

	public void PlayAkceEarnSound()
	{
		if (akceEarnAudioSource)
		{
			akceEarnAudioSource.Play();
		}
	}

	/// <summary>
	/// Fades out, puts the player into loading mode and loads the given scene; free builds also
	/// request an interstitial.
	/// </summary>
	public void SwitchScene(string sceneFileName)
	{
		if (endingFadeIn)
		{
			endingFadeIn.SetActive(true);
		}

		if (SceneLoader.instance)
		{
			if (thePlayer)
			{
				thePlayer.GetToLoadingMode();
			}

			SceneLoader.instance.LoadScene(sceneFileName);
            if (thePlayer && StartupManager.isFreeGame)
            {
                thePlayer.ShowTheInter();
            }
        }
	}

	/// <summary>
	/// Overlapping calls keep the later end time: a 2 s call at t = 10 then a 1 s call at t = 10.5
	/// ends at 12, not 11.5, while the scale target is the latest one requested.
	/// </summary>
	public void GetToSlowMoForSomeTime(float timeScaleToGet, float duration)
	{
		mustReturnToNormalMotion = true;
		targetedTimeScale = timeScaleToGet;
		if (returnToNormalMotionTime < Time.time + duration)
		{
			returnToNormalMotionTime = Time.time + duration;
		}
	}

	/// <summary>
	/// Walks the list backwards so RemoveAt does not shift unvisited entries. An entry is destroyed
	/// and removed only when ready, past its time, farther than its minimum distance from the
	/// player and off screen; on-screen entries stay listed for a later pass.
	/// </summary>
	private void DoSomeDisposal()
	{
		for (int i = disposables.Count - 1; i >= 0; i--)
		{
			Disposable tmpDispo = disposables[i];
			if (tmpDispo)
			{
				if (tmpDispo.isReadyToDispose)
				{
					if (Time.time > tmpDispo.disposeAfterTimeSec)
					{
						float distFromPlayer = (tmpDispo.transform.position - thePlayer.transform.position).magnitude;
						if (distFromPlayer > tmpDispo.minDisposeDistanceFromPlayer)
						{
							if (IsOnScreen(tmpDispo.transform.position))
							{
								continue;
							}
							else if (tmpDispo && tmpDispo.gameObject)
							{
								Destroy(tmpDispo.gameObject);
							}
							disposables.RemoveAt(i);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Viewport x and y lie strictly between 0 and 1 for visible points and z &gt; 0 means in front
	/// of the camera; points exactly on the edge count as off screen, as does any point when there
	/// is no main camera.
	/// </summary>
	public bool IsOnScreen(Vector3 point)
	{
		if (!Camera.main)
		{
			return false;
		}
		var screenPoint = Camera.main.WorldToViewportPoint(point);
		if (screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Scans bullet-target colliders within playerScanRange and switches enemies and allies on
	/// inside deactivationDistance and off beyond it, skipping those marked neverDeactivate. While
	/// scanning it finds the closest visible, on-screen enemy within gun range for the barnah
	/// marker, then updates civilians and free horses. Actors outside the scan sphere keep their
	/// state.
	/// </summary>
	public void DoPlayerCenteredOperations()
	{
		if (!thePlayer)
		{
			return;
		}
		if (!playerHittable)
		{
			return;
		}
		if (playerHittable.isDead)
		{
			return;
		}

        // Resets the closest-enemy search before the scan so the result reflects only this pass.
        if (thePlayer.isShowingClosestEnemyWithBarnah)
        {
            closestEnemyDistanceForBarnah = 10000000f;
            closestEnemyForBarnah = null;
        }

        Collider[] affectedColliders = Physics.OverlapSphere(thePlayer.transform.position, playerScanRange, LayerMask.GetMask("BulletTargetLayer"));
        foreach(Collider c in affectedColliders)
        {
            Enemy tmpE = c.GetComponent<Enemy>();
            Ally tmpA = null;
            if(tmpE)
            {
                if (!tmpE.neverDeactivate)
                {
                    Vector3 dist = tmpE.transform.position - thePlayer.transform.position;
                    float distMag = dist.magnitude;

                    if(distMag > deactivationDistance)
                    {
                        SetActiveThisEnemy(tmpE, false);
                    }
                    else if(!tmpE.died)
                    {
                        SetActiveThisEnemy(tmpE, true);
                        if(thePlayer.isShowingClosestEnemyWithBarnah && distMag < closestEnemyDistanceForBarnah && playerGunner && distMag < playerGunner.gunRange && IsOnScreen(tmpE.transform.position))
                        {
                            Hittable tmpHitt = tmpE.GetComponent<Hittable>();
                            if(tmpHitt)
                            {
                                if(thePlayer.DoISeeThatHittable(tmpHitt))
                                {
                                    closestEnemyDistanceForBarnah = distMag;
                                    closestEnemyForBarnah = tmpE;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Only colliders without an Enemy component are checked for an Ally.
                tmpA = c.GetComponent<Ally>();
            }

            if(tmpA && !tmpA.neverDeactivate)
            {
                Vector3 dist = tmpA.transform.position - thePlayer.transform.position;
                float distMag = dist.magnitude;

                if(distMag > deactivationDistance)
                {
                    SetActiveThisAlly(tmpA, false);
                }
                else
                {
                    SetActiveThisAlly(tmpA, true);
                }
            }
        }

        // The marker image is only enabled here.
        if(thePlayer.isShowingClosestEnemyWithBarnah && closestEnemyForBarnah)
        {
            thePlayer.barnahImage.enabled = true;
        }

        UpdateCivilians();
        // Gives animator states two extra refreshes within the second; UpdateCivilians itself also
        // sets them.
        Invoke("UpdateCivilianAnimators", 0.33f);
        Invoke("UpdateCivilianAnimators", 0.66f);

        for (int i = 0; i < freeHorses.Count; i++)
        {
            FreeHorse fh = freeHorses[i];
            if (fh)
            {
                float distFromPlayer = (fh.transform.position - thePlayer.transform.position).magnitude;
                bool wasFhActive = fh.gameObject.activeSelf;
                // A horse switched back on resumes toward its last destination, and any cart it
                // pulls is toggled with it.
                if (distFromPlayer < freeHorseDistance)
                {
                    fh.gameObject.SetActive(true);
                    if(!wasFhActive && fh.myAgent)
                    {
                        fh.myAgent.SetDestination(fh.lastDestPoint);
                    }
                    if(fh.followingCart)
                    {
                        fh.followingCart.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (fh.neverDeactivate)
                    {
                        continue;
                    }
                    fh.gameObject.SetActive(false);
                    if (fh.followingCart)
                    {
                        fh.followingCart.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-civilian pass: activates within civilianDistanceSquared times the civilian's multiplier,
    /// deactivates beyond it unless never-disabled, then drives turning, walking, sitting, fear and
    /// the return to the start point. Calm civilians with squared distance under 2500 are counted
    /// to set crowd and ambient volume.
    /// </summary>
    public void UpdateCivilians()
	{
		int closeCiviliansCount = 0;
		for (int i = 0; i < thePlayer.civilians.Count; i++)
		{
			Civilian tmpCivi = thePlayer.civilians[i];
			if (tmpCivi)
			{
				Vector3 dist = tmpCivi.transform.position - thePlayer.transform.position;
				float sqdist;
				if (currentQL < 1)//if the civilian is present at low rendering distance lower ql, her near sound will not be played
				{
					sqdist = 100000f;
				}
				else
				{
					sqdist = dist.sqrMagnitude;
				}
				// Captured before SetActive so a civilian that was off and has just come on gets
				// its first walk or its sitting pose.
				bool tmpIsActiveANdEnabled = tmpCivi.isActiveAndEnabled;
				if (tmpCivi.neverDeactivate || dist.sqrMagnitude < civilianDistanceSquared * tmpCivi.deactivationDistanceMultiplier)
				{
					tmpCivi.gameObject.SetActive(true);
				}
				else if (!tmpCivi.isNeverDisabled)
				{
					tmpCivi.gameObject.SetActive(false);
				}

				if (tmpCivi.isActiveAndEnabled && tmpCivi.turnsToPlayer)
				{
					tmpCivi.TurnToPlayer();
				}

				if (tmpCivi.isActiveAndEnabled && tmpCivi.anim && tmpCivi.myAgent)
				{
					if (!tmpIsActiveANdEnabled)
					{
						if (tmpCivi.isRandomWalker)
						{
							tmpCivi.WalkToARandomPosition();
						}
						else if (tmpCivi.isSitter)
						{
							tmpCivi.anim.SetBool("isSitting", true);
						}
					}

					// willTakeAnotherWalkIn counts these passes down; at 0 a new random walk
					// starts.
					if (tmpCivi.isRandomWalker && tmpCivi.willTakeAnotherWalkIn == 0)
					{
						tmpCivi.WalkToARandomPosition();
					}
					else if (tmpCivi.isRandomWalker && tmpCivi.willTakeAnotherWalkIn > 0)
					{
						tmpCivi.willTakeAnotherWalkIn--;
					}

					float velMag = tmpCivi.myAgent.velocity.magnitude;

					// Speed thresholds: under 0.1 idle, under 1.5 walking, otherwise running; a
					// sitter that moves stops sitting and becomes a random walker.
					if (velMag < 0.1f)
					{
						tmpCivi.anim.SetBool("isWalking", false);
						tmpCivi.anim.SetBool("isRunning", false);
					}
					else if (velMag < 1.5f)
					{
						tmpCivi.anim.SetBool("isWalking", true);
						tmpCivi.anim.SetBool("isRunning", false);
						if (tmpCivi.isSitter)
						{
							tmpCivi.isSitter = false;
							tmpCivi.anim.SetBool("isSitting", false);
							tmpCivi.isRandomWalker = true;
						}
					}
					else
					{
						tmpCivi.anim.SetBool("isWalking", false);
						tmpCivi.anim.SetBool("isRunning", true);
						if (tmpCivi.isSitter)
						{
							tmpCivi.isSitter = false;
							tmpCivi.anim.SetBool("isSitting", false);
							tmpCivi.isRandomWalker = true;
						}
					}

					if (isChaosForCivilians && !tmpCivi.neverFear)
					{
						tmpCivi.hasFearFor = 10;
						tmpCivi.anim.SetBool("isAfraid", true);
					}

					// Fear counts down once per pass; only calm civilians count toward the crowd
					// and head back to their start.
					if (tmpCivi.hasFearFor > 0)
					{
						tmpCivi.hasFearFor--;
					}
					else
					{
						// At quality 0 sqdist was forced to 100000, so no civilian counts and the
						// crowd stays silent.
						if (sqdist < 2500.0f)
						{
							closeCiviliansCount++;
						}
						tmpCivi.anim.SetBool("isAfraid", false);

						if (!tmpCivi.isRandomWalker)
						{
							Vector3 distToStartingPoint = tmpCivi.startingPosition - tmpCivi.transform.position;
							float sqDistToStartingPoint = distToStartingPoint.sqrMagnitude;
							// Within about 1.1 of the start (squared 1.2), a civilian that does
							// not turn to the player takes back its starting rotation; farther
							// away it walks back.
							if (sqDistToStartingPoint < 1.2f)
							{
								if (!tmpCivi.turnsToPlayer)
								{
									tmpCivi.transform.rotation = tmpCivi.startingRotation;
								}
							}
							else if (!tmpCivi.turnsToPlayer)
							{
								tmpCivi.myAgent.SetDestination(tmpCivi.startingPosition);
								if (tmpCivi.isSitter)
								{
									tmpCivi.isSitter = false;
									tmpCivi.anim.SetBool("isSitting", false);
									tmpCivi.isRandomWalker = true;
								}
							}
						}
					}
				}
			}
		}

		if (crowdAudioSource)
		{
			// Fifty close calm civilians give full crowd volume; 25 give 0.5 crowd volume and half
			// the ambient starting volume.
			crowdAudioSource.volume = closeCiviliansCount / 50f;
			if (crowdAudioSource.volume > 1f)
			{
				crowdAudioSource.volume = 1f;
			}

			if (ambientSound)
			{
				ambientSound.volume = (1f - crowdAudioSource.volume) * ambientSoundStartingVolume;
			}
		}
	}

	/// <summary>
	/// Repeats the turn and speed-to-animation part of UpdateCivilians without activation, walks,
	/// fear or sound, so animations follow agent speed between the once-per-second passes.
	/// </summary>
	public void UpdateCivilianAnimators()
	{
		for (int i = 0; i < thePlayer.civilians.Count; i++)
		{
			Civilian tmpCivi = thePlayer.civilians[i];
			if (tmpCivi)
			{
				if (tmpCivi.isActiveAndEnabled && tmpCivi.turnsToPlayer)
				{
					tmpCivi.TurnToPlayer();
				}

				if (tmpCivi.isActiveAndEnabled && tmpCivi.anim && tmpCivi.myAgent)
				{
					float velMag = tmpCivi.myAgent.velocity.magnitude;

					if (velMag < 0.1f)
					{
						tmpCivi.anim.SetBool("isWalking", false);
						tmpCivi.anim.SetBool("isRunning", false);
					}
					else if (velMag < 1.5f)
					{
						tmpCivi.anim.SetBool("isWalking", true);
						tmpCivi.anim.SetBool("isRunning", false);
						if (tmpCivi.isSitter)
						{
							tmpCivi.isSitter = false;
							tmpCivi.anim.SetBool("isSitting", false);
							tmpCivi.isRandomWalker = true;
						}
					}
					else
					{
						tmpCivi.anim.SetBool("isWalking", false);
						tmpCivi.anim.SetBool("isRunning", true);
						if (tmpCivi.isSitter)
						{
							tmpCivi.isSitter = false;
							tmpCivi.anim.SetBool("isSitting", false);
							tmpCivi.isRandomWalker = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns an enemy's finger target, gunner, hit component and script on or off together. Its
	/// agent is enabled on activation but disabled only when not marked to stay active, which also
	/// clears isMoving. With animator deactivation on, animator and armature return at once but go
	/// off through a half-second delay.
	/// </summary>
	public void SetActiveThisEnemy(Enemy e, bool willBeActive)
	{
		if (e.fingerTargetObject)
		{
			e.fingerTargetObject.SetActive(willBeActive);
		}
		if (e.meGunner)
		{
			e.meGunner.enabled = willBeActive;
		}
		if (e.myAgent)
		{
			if (willBeActive)
			{
				e.myAgent.enabled = willBeActive;
			}
			else if (!e.navmeshAgentStaysActive)
			{
				e.myAgent.enabled = willBeActive;
				if (e.anim)
				{
					e.anim.SetBool("isMoving", false);
				}
			}
		}

		if (e.meHittable)
		{
			e.meHittable.enabled = willBeActive;
		}

		if (StartupManager.willDeactivateAnimators && e.anim && !e.navmeshAgentStaysActive)
		{
			if (willBeActive)
			{
				e.anim.enabled = willBeActive;
				if (e.armature)
				{
					e.armature.SetActive(willBeActive);
				}
			}
			else
			{
				e.DeactivateAnimatorInSeconds(.5f);
			}
		}
		e.enabled = willBeActive;
	}

	/// <summary>
	/// Same as SetActiveThisEnemy but without a finger target, and isMoving is cleared on every
	/// deactivation even when the agent stays active.
	/// </summary>
	public void SetActiveThisAlly(Ally e, bool willBeActive)
	{
		if (e.meGunner)
		{
			e.meGunner.enabled = willBeActive;
		}
		if (e.myAgent)
		{
			if (willBeActive || !e.navmeshAgentStaysActive)
			{
				e.myAgent.enabled = willBeActive;
			}
		}

		if (!willBeActive && e.anim)
		{
			e.anim.SetBool("isMoving", false);
		}

		if (e.meHittable)
		{
			e.meHittable.enabled = willBeActive;
		}

		if (StartupManager.willDeactivateAnimators && e.anim && !e.navmeshAgentStaysActive)
		{
			if (willBeActive)
			{
				e.anim.enabled = willBeActive;
				if (e.armature)
				{
					e.armature.SetActive(willBeActive);
				}
			}
			else
			{
				e.DeactivateAnimatorInSeconds(.5f);
			}
		}
		e.enabled = willBeActive;
	}

	/// <summary>
	/// Switches off every Enemy in the scene, registered or not, through SetActiveThisEnemy.
	/// </summary>
	public void DeactivateAllEnemies()
	{
		Enemy[] allEnemies = FindObjectsOfType<Enemy>();
		foreach (Enemy e in allEnemies)
		{
			SetActiveThisEnemy(e, false);
		}
	}

	/// <summary>
	/// A dropped body is heard within 10 as a footstep-type sound and also raises a visual alarm
	/// around the spot.
	/// </summary>
	public void EnemyBodyDroppedHere(Vector3 dropLoc)
	{
		RaiseSoundAlarm(dropLoc, 10f, SOUNDALARM_TYPE_FOOTSTEP);
		RaiseVisualAlarm(dropLoc, VISUALALARM_TYPE_DEADBODY);
	}

	/// <summary>
	/// Alerts each non-surrendered enemy on the bullet target layer within radius. Living enemies
	/// with an active agent and an idle gunner either flee gunfire (runners within 50) or walk to a
	/// point near the source; idle enemies turn toward the sound and may say one surprise line.
	/// More than two affected gunners on gunfire start action music.
	/// </summary>
	public void RaiseSoundAlarm(Vector3 source, float radius, int soundAlarmType)
	{
		Hittable playerTargetHittable = null;
		if (thePlayer && thePlayer.meGunner && thePlayer.meGunner.targetHittable)
		{
			playerTargetHittable = thePlayer.meGunner.targetHittable;
		}

		Collider[] hitColliders = Physics.OverlapSphere(source, radius, LayerMask.GetMask("BulletTargetLayer"));
		int affEnemiCount = 0;
		int gunnerCountAfected = 0;
		foreach (var hitCollider in hitColliders)
		{
			Enemy et = hitCollider.GetComponent<Enemy>();
			if (et && !et.isSurrendered)
			{
				affEnemiCount++;
				et.GetToAlertMode();
				Hittable tmpHittable = et.meHittable;
				if (tmpHittable && !tmpHittable.isDead)
				{
					if (soundAlarmType == SOUNDALARM_TYPE_GUNFIRE && et.activatesObjectOnShots && et.objecToActivateOnShots)
					{
						et.objecToActivateOnShots.gameObject.SetActive(true);
						et.activatesObjectOnShots = false;
					}
					Vector3 posDist = source - et.transform.position;
					float posDistMag = posDist.magnitude;
					if (et.isActiveAndEnabled && et.myAgent && et.myAgent.isActiveAndEnabled)
					{
						Gunner enemyGun = et.meGunner;
						if (enemyGun)
						{
							gunnerCountAfected++;
							if (!enemyGun.targetHittable)
							{
                                // Scatter grows with distance: an enemy 20 away heads to a point
                                // within plus or minus 4 on each axis of the source.
                                float randRad = posDistMag / 5f;
                                if (et.willRunAwayFromPlayer)
                                {
                                    if (soundAlarmType == SOUNDALARM_TYPE_GUNFIRE)
                                    {
                                        if (et.isOnWalkMode)
                                        {
                                            et.GetToRunMode();
                                        }
                                        // Runners are sent to the point 50 from the source on the
                                        // line through the enemy, so one 20 away moves 30 farther
                                        // out.
                                        if (posDistMag < 50f)
                                        {
                                            float diffBetweenEnemyAndPointMag = 50f;
                                            Vector3 diffBetweenEnemyAndPoint = (et.transform.position - source).normalized * diffBetweenEnemyAndPointMag;
                                            Vector3 destPoint = source + diffBetweenEnemyAndPoint;
                                            destPoint.y = et.transform.position.y;
                                            et.myAgent.SetDestination(destPoint);
                                        }

                                    }

                                }
                                else
                                {
                                    et.myAgent.SetDestination(source + new Vector3(Random.Range(-randRad, randRad), 0, Random.Range(-randRad, randRad)));
                                }
							}
						}
					}

					// Flattened so the turn is a yaw only.
					posDist.y = 0f;
					if (!et.targetInMind && et.meGunner && !et.meGunner.targetHittable)
					{
						if (et.myAgent)
						{
							// Only agents slower than 2 are snapped around, so running enemies
							// keep their heading.
							if (et.myAgent.velocity.magnitude < 2f)
							{
								et.gameObject.transform.rotation = Quaternion.LookRotation(posDist);
							}
						}
						else
						{
							et.gameObject.transform.rotation = Quaternion.LookRotation(posDist);
						}

						if (canSayWhatThe && !et.haveSaidWhatThe && !et.iHaveSeenThePlayerOnce && EnemySoundsManager.instance)
						{
							int clipsLength = EnemySoundsManager.instance.enemyWhatTheSounds.Length;
							if (clipsLength > 0)
							{
								int randomClip = Random.Range(0, clipsLength);
								AudioClip tmpClip = EnemySoundsManager.instance.enemyWhatTheSounds[randomClip];
								if (tmpClip && thePlayer && thePlayer.mainCamera)
								{
									Vector3 enemyPosUp = et.transform.position + Vector3.up * 1.7f;
									Vector3 whatAudioPos = enemyPosUp;
									Vector3 distBetweenToBeHeardFromPlayer = enemyPosUp - thePlayer.mainCamera.transform.position;
									float heardDistance = distBetweenToBeHeardFromPlayer.magnitude;
									// The clip is never placed more than 25 from the camera; a
									// farther enemy's clip plays 25 along the same direction.
									if (heardDistance > 25f)
									{
										heardDistance = 25f;
										distBetweenToBeHeardFromPlayer = distBetweenToBeHeardFromPlayer.normalized * heardDistance;
										whatAudioPos = thePlayer.mainCamera.transform.position + distBetweenToBeHeardFromPlayer;
									}
									canSayWhatThe = false;
									et.haveSaidWhatThe = true;
									AudioSource.PlayClipAtPoint(tmpClip, whatAudioPos);
								}
							}
						}
					}


				}
			}
		}

		if (soundAlarmType == SOUNDALARM_TYPE_GUNFIRE && gunnerCountAfected > 2)
		{
			PlayAnActionMusic();
		}
	}

	/// <summary>
	/// Cycles through action clips in order. A clip starts when the player is silent, no action
	/// clip has played yet, or the last crossfade was calm; while an action clip is playing, calls
	/// do nothing.
	/// </summary>
	public void PlayAnActionMusic()
	{
		if (actionMusicClips.Length > 0)
		{
			AudioClip chosenActMus = actionMusicClips[actionMusicClipsPlayed % actionMusicClips.Length];
			if (das && chosenActMus && TheGame.instance != null)
			{
				if (!das.isPlaying || !anyActionMusicPlayedYet || !isLastPlayedMusicAction)
				{
					anyActionMusicPlayedYet = true;
					isLastPlayedMusicAction = true;
					das.CrossFade(chosenActMus, TheGame.instance.musicVolume / 2f, 1f, 0);
					actionMusicClipsPlayed++;
					if (objectToRemoveWhenActionMusicStarts)
					{
						Destroy(objectToRemoveWhenActionMusicStarts);
					}
				}
			}
		}
	}

	/// <summary>
	/// Enemies within 70 that are alive, not surrendered and not runners, with the source inside
	/// visual range and field of view and an active agent, switch to run mode. Those with an
	/// untargeted gunner cast a ray to the source and, if a dead hittable is the first bullet
	/// target hit, move near it.
	/// </summary>
	public void RaiseVisualAlarm(Vector3 source, int visualAlarmType)
	{
		Collider[] hitColliders = Physics.OverlapSphere(source, 70f, LayerMask.GetMask("BulletTargetLayer"));
		foreach (var hitCollider in hitColliders)
		{
			Enemy et = hitCollider.GetComponent<Enemy>();
			if (et && !et.isSurrendered && !et.willRunAwayFromPlayer)
			{
				Hittable tmpHittable = et.meHittable;
				if (tmpHittable && !tmpHittable.isDead)
				{
					Vector3 alarmerPos = et.transform.position;
					if (et.eyeCenter)
					{
						alarmerPos = et.eyeCenter.transform.position;
					}
					Vector3 dirOfThisEnemyToSource = source - alarmerPos;
					float distOfThisEnemyToAlarmMag = dirOfThisEnemyToSource.magnitude;
					if (distOfThisEnemyToAlarmMag <= et.visualRange)
					{
						// The full angle between facing and the source direction is compared with
						// fieldOfViewAngle, so that value acts as a half-angle on each side.
						float alarmerRotation = Quaternion.Angle(Quaternion.LookRotation(dirOfThisEnemyToSource), et.transform.rotation);
						if (alarmerRotation <= et.fieldOfViewAngle)
						{
							if (et.myAgent && et.myAgent.isActiveAndEnabled)
							{
								if (et.isOnWalkMode)
								{
									et.GetToRunMode();
								}
								Gunner alarmersGunner = et.meGunner;
								RaycastHit visualAlarmHit;
								if (alarmersGunner && !alarmersGunner.targetHittable && Physics.Raycast(alarmerPos, dirOfThisEnemyToSource, out visualAlarmHit, et.visualRange, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer")))
								{
									int visHittedLayerHit = visualAlarmHit.collider.gameObject.layer;
									if (visHittedLayerHit == LayerMask.NameToLayer("BulletTargetLayer"))
									{
										Hittable visHittable = visualAlarmHit.collider.gameObject.GetComponent<Hittable>();
										if (visHittable && visHittable.isDead)
										{
											float randRad = distOfThisEnemyToAlarmMag / 5f;
											et.myAgent.SetDestination(source + new Vector3(Random.Range(-randRad, randRad), 0, Random.Range(-randRad, randRad)));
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

	/// <summary>
	/// Plays one random ricochet clip at 0.4 volume at the hit point.
	/// </summary>
	public void PlayABulletJumpClipAtPos(Vector3 pos)
	{
		if (bulletJumpClips.Length > 0)
		{
			int clipId = Random.Range(0, bulletJumpClips.Length);
			AudioClip tmpClip = bulletJumpClips[clipId];
			if (tmpClip)
			{
				AudioSource.PlayClipAtPoint(tmpClip, pos, .4f);
			}
		}
	}

    /// <summary>
    /// Static so any shooter can call it; it reads the scene through instance and thePlayer. One
    /// ray is cast toward endPos, damage and force fall with hit distance, effects spawn above
    /// quality 0 and a tracer is drawn. Afterwards nearby civilians are frightened and, for the
    /// first enemy shot in a second, idle enemies turn toward the player.
    /// </summary>
    public static void FireBullet(bool isFromPlayer, bool isFromAlly, bool isFromEnemy, Vector3 startPos, Vector3 endPos, float gunDamage, float weaponRange, float gunDamageReductionRateMax, GameObject gunBlow, float gunSoundRange)
    {
        RaycastHit shotHit;
		Vector3 bulletDir = endPos - startPos;
		int theBulletLayerMask = 0;
		// Player shots in PC firing hit enemy bodies, walls and floor, so cover blocks them;
		// otherwise player rays only see bullet targets and enemy bodies, and enemy shots also
		// include the player layer.
		if (isFromPlayer)
		{
			if (StartupManager.isPC || StartupManager.pcModeFiring)
			{
				theBulletLayerMask = LayerMask.GetMask("EnemyBodiesLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("FloorLayer");
			}
			else
			{
				theBulletLayerMask = LayerMask.GetMask("BulletTargetLayer") | LayerMask.GetMask("EnemyBodiesLayer");
			}
		}
		else if (isFromAlly)
		{
			theBulletLayerMask = LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer");
		}
		else
		{
			theBulletLayerMask = LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer") | LayerMask.GetMask("BulletTargetLayer") | LayerMask.GetMask("PlayerLayer");
		}

        bool ql2 = false;
        if (instance.currentQL > 0)
        {
            ql2 = true;
        }

        // Rays reach 5.5 times the weapon range, so hits past the range still land but with the
        // reduction capped at 1.
        if (Physics.Raycast(startPos, bulletDir, out shotHit, weaponRange * 5.5f, theBulletLayerMask))
		{
			bulletDir = shotHit.point - startPos;
			int hittedLayer = shotHit.collider.gameObject.layer;
			if (hittedLayer == LayerMask.NameToLayer("WallsLayer") || hittedLayer == LayerMask.NameToLayer("FloorLayer"))
			{
				if (ql2 && instance.bulletConcreteHitExplosion)
				{
					GameObject concreteBulletParticle = Instantiate(instance.bulletConcreteHitExplosion, shotHit.point, Quaternion.LookRotation(shotHit.normal));
					Destroy(concreteBulletParticle, .5f);
				}
				if (instance)
				{
					instance.PlayABulletJumpClipAtPos(shotHit.point);
				}
			}

			// Range 40, reduction max 0.5, hit at 20: reduction 20 / 40 * 0.5 = 0.25 gives 75%
			// damage, and the force factor is (1 - 0.5) * gun damage; both rates stop at 1.
			float damageReductionRate = bulletDir.magnitude / weaponRange * gunDamageReductionRateMax;
			float forceMultiplierRate = bulletDir.magnitude / weaponRange;
			if (damageReductionRate > 1f)
			{
				damageReductionRate = 1f;
			}
			if (forceMultiplierRate > 1f)
			{
				forceMultiplierRate = 1f;
			}
			float damageDealt = (1.0f - damageReductionRate) * gunDamage;
			float forceMultiplierFloat = (1.0f - forceMultiplierRate) * gunDamage;

			if (ql2 && gunBlow)
			{
				GameObject blowInst = Instantiate(gunBlow, startPos, Quaternion.LookRotation(bulletDir));
				Destroy(blowInst, 1.5f);
			}

			Rigidbody pushedRb = shotHit.rigidbody;
			bool isHittableDead = false;
			Hittable tmpHittableComp = shotHit.collider.gameObject.GetComponent<Hittable>();
			// Falls back to a parent Hittable so body-part colliders pass damage to the owning
			// character.
			if (!tmpHittableComp)
			{
				tmpHittableComp = shotHit.collider.gameObject.GetComponentInParent<Hittable>();
			}
			if (tmpHittableComp)
			{
				if (ql2)
				{
					if (tmpHittableComp.isBloody)
					{
						if (instance.bloodHit)
						{
							GameObject bloodParticle = Instantiate(instance.bloodHit, shotHit.point, Quaternion.LookRotation(shotHit.normal));
							Destroy(bloodParticle, .5f);
						}
					}
				}

				if (isFromAlly && tmpHittableComp.isAlly)
				{
					//ally does not damage other allies by mistake
				}
				else
				{
					// In PC firing, player hits on enemies use the part's damage multiplier, or
					// 0.3 when the collider has no part component.
					if (StartupManager.isPC || StartupManager.pcModeFiring)
					{
						if (isFromPlayer && tmpHittableComp.isEnemy)
						{
							AvatarHittablePart tmpAvatarHittableComp = shotHit.collider.gameObject.GetComponent<AvatarHittablePart>();
							if (tmpAvatarHittableComp)
							{
								damageDealt *= tmpAvatarHittableComp.damageMultiplier;
							}
							else
							{
								damageDealt *= 0.3f;
							}
						}
					}
					isHittableDead = tmpHittableComp.ReceiveDamage(damageDealt);
				}

				// A kill by the player spawns a pusher 0.8 below the hit point with target scale 2
				// * force / 200, capped at 1.5; force 100 gives 1.0.
				if (isHittableDead && isFromPlayer && instance.deadPusher)
				{
					Vector3 deadPusherPos = shotHit.point;
					deadPusherPos.y -= 0.8f;
					GameObject tmpPusher = Instantiate(instance.deadPusher, deadPusherPos, Quaternion.LookRotation(bulletDir));
					float desiredScale = 2f * forceMultiplierFloat / 200f;
					if (desiredScale > 1.5f)
					{
						desiredScale = 1.5f;
					}
					PusherSphere tmpPushersphere = tmpPusher.GetComponent<PusherSphere>();
					if (tmpPushersphere)
					{
						tmpPushersphere.targetScale = desiredScale;
					}
				}
			}
			else
			{
				// Non-hittable bodies get a push of 2000 times the force factor along the shot.
				Rigidbody tmpRb = shotHit.collider.gameObject.GetComponent<Rigidbody>();
				if (!tmpRb)
				{
					tmpRb = shotHit.collider.gameObject.GetComponentInParent<Rigidbody>();
				}
				if (tmpRb)
				{
					tmpRb.AddForce(bulletDir.normalized * 10 * 200 * forceMultiplierFloat);
				}
			}

			// Non-player shots also push the rigidbody that was hit, hittables included.
			if (!isFromPlayer && pushedRb)
			{
				pushedRb.AddForce(bulletDir.normalized * 10 * 10 * forceMultiplierFloat);
			}

			// Tracer starts 0.5 ahead of the muzzle and its z scale is half the remaining length,
			// so a 20 shot gives 9.75.
			if (instance && instance.bulletMarkPrefab)
			{
				float backBulletsLength = bulletDir.magnitude;
				if (backBulletsLength > .5f)
				{
					startPos = startPos + bulletDir.normalized * .5f;
					backBulletsLength -= .5f;
				}
				GameObject bulletMarkInst = Instantiate(instance.bulletMarkPrefab, startPos, Quaternion.LookRotation(bulletDir));

				if (bulletMarkInst)
				{
					bulletMarkInst.transform.localScale = new Vector3(.4f, .4f, backBulletsLength * 0.5f);
				}
			}
        }
		else
		{
			if (ql2 && gunBlow)
			{
				GameObject blowInst = Instantiate(gunBlow, startPos, Quaternion.LookRotation(bulletDir));
				Destroy(blowInst, 1.5f);
			}

			// A missed player shot whose aim vector is shorter than 0.5 (1 in PC firing) still
			// deals full gun damage to the player's current target.
			if (isFromPlayer)
			{
				float backBulletsLength = bulletDir.magnitude;
				if (backBulletsLength < 0.5f || ((StartupManager.isPC || StartupManager.pcModeFiring) && backBulletsLength < 1f))
				{
					if (thePlayer && thePlayer.meGunner && thePlayer.meGunner.targetHittable)
					{
						thePlayer.meGunner.targetHittable.ReceiveDamage(thePlayer.meGunner.gunDamage);
					}
				}
			}
			else
			{
				// Missed non-player shots draw a tracer five times the aimed vector.
				bulletDir = bulletDir * 5f;
				if (instance && instance.bulletMarkPrefab)
				{
					float backBulletsLength = bulletDir.magnitude;
					if (backBulletsLength > .5f)
					{
						startPos = startPos + bulletDir.normalized * .5f;
						backBulletsLength -= .5f;
					}
					GameObject bulletMarkInst = Instantiate(instance.bulletMarkPrefab, startPos, Quaternion.LookRotation(bulletDir));

					if (bulletMarkInst)
					{
						bulletMarkInst.transform.localScale = new Vector3(.4f, .4f, backBulletsLength * 0.5f);
					}
				}
			}

		}

		if (thePlayer)
		{
			for (int i = 0; i < thePlayer.civilians.Count; i++)
			{
				Civilian ci = thePlayer.civilians[i];

				if (ci && ci.isActiveAndEnabled && !ci.neverFear)
				{
					Vector3 axisZ = startPos;
					axisZ.y = ci.transform.position.y;
					// Civilians look toward the shot origin only when their fear is nearly spent,
					// then fear is reset to 10 and random walkers flee and wait 10 passes.
					if (ci.hasFearFor < 2)
					{
						ci.transform.LookAt(axisZ);
					}
					ci.hasFearFor = 10;
					if (ci.anim)
					{
						ci.anim.SetBool("isAfraid", true);
					}
					if (ci.isRandomWalker)
					{
						ci.willTakeAnotherWalkIn = 10;
						ci.RunAwayFromPoint(startPos);
					}
				}
			}
			// Runs for the first enemy shot of each second only; the flag stays set until
			// SecondlyUpdate clears it.
			if (!instance.enemiesTurnedToPlayerInThisSecond && isFromEnemy)
			{
				instance.enemiesTurnedToPlayerInThisSecond = true;
				int countOfEnemies = 0;
				for (int i = 0; i < instance.enemies.Count; i++)
				{
					Enemy tmpEnemy = instance.enemies[i];

					if (tmpEnemy && tmpEnemy.isActiveAndEnabled && !tmpEnemy.iHaveSeenThePlayerOnce && tmpEnemy.anim && !tmpEnemy.anim.GetBool("isMoving") && tmpEnemy.targetInMind == null)
					{
						Vector3 toPlayer = thePlayer.transform.position - tmpEnemy.transform.position;
						toPlayer.y = 0f;
						tmpEnemy.gameObject.transform.rotation = Quaternion.LookRotation(toPlayer);
						if (!tmpEnemy.isAlerted)
						{
							tmpEnemy.GetToAlertMode();
						}

						countOfEnemies++;
					}

					// Enemies within 50 of the shot origin show their linked object once and clear
					// the trigger.
					if (tmpEnemy.activatesObjectOnShots && tmpEnemy.objecToActivateOnShots && tmpEnemy.isActiveAndEnabled)
					{
						if ((startPos - tmpEnemy.transform.position).magnitude < 50f)
						{
							tmpEnemy.objecToActivateOnShots.gameObject.SetActive(true);
							tmpEnemy.activatesObjectOnShots = false;
						}
					}
				}

				if (countOfEnemies > 2)
				{
					instance.PlayAnActionMusic();
				}
			}

		}
	}

	/// <summary>
	/// Handles a developer console command taken from consoleText. Exact commands switch flags,
	/// edit save values or spawn and destroy objects; prefixed commands parse the number after the
	/// prefix and space. Invalid numbers make int.Parse or float.Parse throw.
	/// </summary>
	public void ConsoleStringEntered(string command)
	{
		if (consoleText)
		{
			string cnstr = consoleText.text;
			Debug.Log("Entered: " + cnstr);
			if (cnstr.Equals("dsblcivs"))
			{
				// A squared distance of 2 switches off nearly every civilian on the next update.
				TPSGameController.instance.civilianDistanceSquared = 2.0f;
			}
			else if (cnstr.Equals("rmvcivs"))
			{
				for (int i = 0; i < thePlayer.civilians.Count; i++)
				{
					Destroy(thePlayer.civilians[i].gameObject, 1f);
				}
			}
			else if (cnstr.Equals("hileee"))
			{
				StartupManager.isCheater = true;
			}
			else if (cnstr.Equals("rmvacm"))
			{
				// Removes the last entry of completed scenes and saves.
				thePlayer.ShowRawText2("Removing: " + TheGame.instance.completedScenes[TheGame.instance.completedScenes.Count - 1]);
				TheGame.instance.completedScenes.RemoveAt(TheGame.instance.completedScenes.Count - 1);
				TheGame.instance.SaveTheGame(false);
			}
			else if (cnstr.Equals("rstprkrs"))
			{
				TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] = 0;
			}
			else if (cnstr.Equals("rstmny"))
			{
				TheGame.instance.akce = 0;
			}
			else if (cnstr.Equals("rstxp"))
			{
				TheGame.instance.experience = 0;
			}
			else if (cnstr.Equals("rstgngs"))
			{
				TheGame.instance.chapterGangsCleared[SceneLoader.instance.countingChapter] = 0;
			}
			else if (cnstr.Equals("rstrlcs"))
			{
				TheGame.instance.chapterRelicsFound[SceneLoader.instance.countingChapter] = 0;
			}
			else if (cnstr.Equals("rmvenes"))
			{
				Enemy[] allEnemies = FindObjectsOfType<Enemy>();
				foreach (Enemy e in allEnemies)
				{
					Destroy(e.gameObject);
				}
			}
			else if (cnstr.Equals("rmvenesalltm"))
			{
				StartupManager.willRmvEnesAllTm = true;
				thePlayer.ShowNotification2(null, "will rmv enes all time");
            }
			else if (cnstr.Equals("normvenes"))
			{
				StartupManager.willRmvEnesAllTm = false;
				thePlayer.ShowNotification2(null, "won't rmv enes all time");
			}
			else if (cnstr.Equals("showmi"))
			{
				if (thePlayer && thePlayer.movementIndicator)
				{
					thePlayer.movementIndicator.gameObject.SetActive(true);
				}
			}
			else if (cnstr.Equals("showdt"))
			{
				// Starts showing the default physics rate every half second; this class never
				// cancels that repeat.
				InvokeRepeating("ShowDFDT", .1f, .5f);
			}
			else if (cnstr.Equals("hidemi"))
			{
				if (thePlayer && thePlayer.movementIndicator)
				{
					thePlayer.movementIndicator.gameObject.SetActive(false);
				}

			}
			else if (cnstr.Equals("shwrlc"))
			{
				for (int i = 0; i < secretRelics.Count; i++)
				{
					SecretRelic tmpRelic = secretRelics[i];
					if (tmpRelic.isActiveAndEnabled && thePlayer && thePlayer.mapTargetPrefab)
					{
						GameObject newTrgt = Instantiate(thePlayer.mapTargetPrefab);
						newTrgt.transform.position = tmpRelic.transform.position;
					}
				}
			}
			else if (cnstr.Equals("rndenes"))
			{
				randomlyRotateEnemies = true;
				// Spawns 20 enemies, cycling through the prefabs, at random points within 50 of a
				// spot 150 ahead of the player; a downward ray from 100 above drops each onto
				// floor or walls, and a missed ray skips that enemy.
				Vector3 desiredPosition = thePlayer.transform.position + thePlayer.transform.forward.normalized * 150f;
				if (producedEnemyPrefabs.Length > 0)
				{
					for (int i = 0; i < 20; i++)
					{
						GameObject enemyPrefabToPutToGame = producedEnemyPrefabs[i % producedEnemyPrefabs.Length];
						if (enemyPrefabToPutToGame)
						{
							Vector3 randomPoint = desiredPosition + new Vector3(Random.Range(50f, -50f), 0f, Random.Range(50f, -50f));
							Vector3 raycastPosition = randomPoint + new Vector3(0, 100f, 0);
							RaycastHit hit;
							if (Physics.Raycast(raycastPosition, randomPoint - raycastPosition, out hit, 120f, LayerMask.GetMask("FloorLayer") | LayerMask.GetMask("WallsLayer")))
							{
								GameObject newEnemy = Instantiate(enemyPrefabToPutToGame, hit.point, thePlayer.transform.rotation);
								NavMeshAgent tmpAgent = newEnemy.GetComponent<NavMeshAgent>();
								if (tmpAgent)
								{
									tmpAgent.Warp(hit.point);
								}
							}

						}
					}
				}
			}
			else if (cnstr.Equals("cmpltscn"))
			{
				if (thePlayer)
				{
					thePlayer.GetToLoadingMode();
				}
				CompleteTheSceneIn(1f);
			}
			else if (cnstr.Equals("eznk"))
			{
				StartupManager.nextEzanTime = Time.time + 3f;
			}
			else if (cnstr.Equals("trnstd"))
			{
				Terrain terrain = FindObjectOfType<Terrain>();
				if (terrain)
				{
					Debug.Log("FOUND");
					terrain.materialType = Terrain.MaterialType.BuiltInStandard;
				}
				else
				{
					Debug.Log("NULL");
				}
			}
			else if (cnstr.Equals("trndfs"))
			{
				Terrain terrain = FindObjectOfType<Terrain>();
				if (terrain)
				{
					terrain.materialType = Terrain.MaterialType.BuiltInLegacyDiffuse;
				}
			}
			else if (cnstr.Equals("trnspc"))
			{
				Terrain terrain = FindObjectOfType<Terrain>();
				if (terrain)
				{
					terrain.materialType = Terrain.MaterialType.BuiltInLegacySpecular;
				}
			}
			else if (cnstr.Equals("cmpltall"))
			{
				if (SceneLoader.instance && TheGame.instance != null)
				{
					// Marks each chapter mission completed, paying newly completed missions their
					// reward plus parkour start rewards times required intel, then saves and
					// restarts from the startup scene with a fresh loader.
					if (!(TheGame.instance.IsSceneCompleted("Scenes/RamiFindScene")))
					{
						TheGame.instance.addToCompletedScenes("Scenes/RamiFindScene");
					}

					if (!(TheGame.instance.IsSceneCompleted("Scenes/SamatyaFindScene")))
					{
						TheGame.instance.addToCompletedScenes("Scenes/SamatyaFindScene");
					}

					if (!(TheGame.instance.IsSceneCompleted("Scenes/TutorialScene")))
					{
						TheGame.instance.addToCompletedScenes("Scenes/TutorialScene");
					}

					for (int i = 0; i < SceneLoader.instance.chapters.Length; i++)
					{
						for (int j = 0; j < SceneLoader.instance.chapters[i].missions.Length; j++)
						{
							if (!(TheGame.instance.IsSceneCompleted(SceneLoader.instance.chapters[i].missions[j].sceneFile)))
							{
								TheGame.instance.addToCompletedScenes(SceneLoader.instance.chapters[i].missions[j].sceneFile);
								TheGame.instance.akce += SceneLoader.instance.chapters[i].missions[j].rewardAkce;
								TheGame.instance.experience += SceneLoader.instance.chapters[i].missions[j].rewardExper;

								//add parkour
								TheGame.instance.akce += SceneLoader.instance.chapters[i].parkourRewardAkceStart * SceneLoader.instance.chapters[i].missions[j].requiredIntel;
								TheGame.instance.experience += SceneLoader.instance.chapters[i].parkourRewardExperStart * SceneLoader.instance.chapters[i].missions[j].requiredIntel;
							}
						}
					}

					TheGame.instance.SaveTheGame(false);

					if (thePlayer)
					{
						thePlayer.UpdateAkceText();
						thePlayer.UpdateExperText();
					}

					Destroy(SceneLoader.instance.gameObject);
					SceneManager.LoadScene("Scenes/StartupScene");
				}
			}
			else if (cnstr.Equals("rstthgm"))
			{
				if (TheGame.instance != null)
				{
					TheGame.instance.ResetTheGame();
					Destroy(SceneLoader.instance.gameObject);
					SceneManager.LoadScene("Scenes/StartupScene");
				}
			}
			else if (cnstr.Equals("rmvmvr"))
			{
				Destroy(thePlayer.meMover);
			}
			else if (cnstr.Equals("dsblmvr"))
			{
				thePlayer.meMover.enabled = false;
			}
			else if (cnstr.Equals("strtp"))
			{
				Destroy(SceneLoader.instance.gameObject);
				SceneManager.LoadScene("Scenes/StartupScene");
			}
			else if (cnstr.Equals("fsttstmd"))
			{
				if (SceneLoader.instance)
				{
					SceneLoader.instance.isOnFastTest = true;
					GetToFastTestMode();
				}
			}
			else if (cnstr.Equals("rstsklls"))
			{
				TheGame.instance.ResetSkills();
			}
			else if (cnstr.Equals("gvmatfr"))
			{
				TheGame.instance.autoAim = true;
				TheGame.instance.SaveTheGame(true);
			}
			else if (cnstr.Equals("rvkatfr"))
			{
				TheGame.instance.autoAim = false;
				TheGame.instance.SaveTheGame(true);
			}
			else if (cnstr.Equals("gvmfllvrsn"))
			{
				TheGame.instance.isFullVersionPurchased = true;
				TheGame.instance.SaveTheGame(true);
				GPGController.instance.isThereAnAdFailure = false;
				HandleAdSuccess();
			}
			else if (cnstr.Equals("rvkfllvrsn"))
			{
				TheGame.instance.isFullVersionPurchased = false;
				TheGame.instance.SaveTheGame(true);
			}
			else if (cnstr.Equals("cldsvs"))
			{
				if (TheGame.instance != null)
				{
					TheGame.instance.ShowSelectUI();
				}
			}
			else if (cnstr.Equals("clrmsntyp"))
			{
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_NONE;
				RecordPosition();
				SceneLoader.instance.LoadScene(TheGame.instance.lastEnteredSceneFileName);
			}
			else if (cnstr.Equals("rstmsntyp"))
			{
				TheGame.instance.lastCompletedMissionType = TheGame.MISSIONTYPE_NONE;
				RecordPosition();
				SceneLoader.instance.LoadScene(TheGame.instance.lastEnteredSceneFileName);
			}
			else if (cnstr.Equals("shwprms"))
			{
				string anstr = "PRMS:\n\n ";
				if (thePlayer.anim)
				{
					if (thePlayer.anim.GetBool("isMoving"))
					{
						anstr = anstr + "isMoving ";
					}
					if (thePlayer.anim.GetBool("isShooting"))
					{
						anstr = anstr + "isShooting ";
					}
					if (thePlayer.anim.GetBool("isWalking"))
					{
						anstr = anstr + "isWalking ";
					}
					if (thePlayer.anim.GetBool("isDipciking"))
					{
						anstr = anstr + "isDipciking ";
					}
					if (thePlayer.anim.GetBool("isReloading"))
					{
						anstr = anstr + "isReloading ";
					}
					if (thePlayer.anim.GetBool("isPullingKnife"))
					{
						anstr = anstr + "isPullingKnife ";
					}
					if (thePlayer.anim.GetBool("isPullingGun"))
					{
						anstr = anstr + "isPullingGun ";
					}
					if (thePlayer.anim.GetBool("isThrowing"))
					{
						anstr = anstr + "isThrowing ";
					}
					if (thePlayer.anim.GetBool("isOnCrouch"))
					{
						anstr = anstr + "isOnCrouch ";
					}
					if (thePlayer.anim.GetBool("isJumping"))
					{
						anstr = anstr + "isJumping ";
					}
					if (thePlayer.anim.GetBool("isOnGround"))
					{
						anstr = anstr + "isOnGround ";
					}
					if (thePlayer.anim.GetBool("enemyToTheLeft"))
					{
						anstr = anstr + "enemyToTheLeft ";
					}
					if (thePlayer.anim.GetBool("enemyToTheRight"))
					{
						anstr = anstr + "enemyToTheRight ";
					}
					if (thePlayer.anim.GetBool("isClimbing"))
					{
						anstr = anstr + "isClimbing ";
					}
					if (thePlayer.anim.GetBool("isOnHorse"))
					{
						anstr = anstr + "isOnHorse ";
					}
					if (thePlayer.anim.GetBool("enemyClose"))
					{
						anstr = anstr + "enemyClose ";
					}

					anstr = anstr + "\n\n";
					if (thePlayer.meMover.isJumping)
					{
						anstr = anstr + "mover-Jumping ";
					}
					if (thePlayer.meMover.isCrippled)
					{
						anstr = anstr + "mover-Crippled ";
					}
					if (thePlayer.meMover.enemyToTheLeft)
					{
						anstr = anstr + "mover-enemyToTheLeft ";
					}
					if (thePlayer.meMover.enemyToTheRight)
					{
						anstr = anstr + "mover-enemyToTheRight ";
					}
					if (thePlayer.meMover.isOnGround)
					{
						anstr = anstr + "mover-isOnGround ";
					}
					if (thePlayer.meMover.isInClimbingState)
					{
						anstr = anstr + "mover-isInClimbingState ";
					}
					if (thePlayer.meMover.willTurnToTargetHittable)
					{
						anstr = anstr + "mover-willTurnToTargetHittable ";
					}
				}

				thePlayer.ShowRawText(anstr);
			}
			else if (cnstr.Equals("dsbloc"))
			{
				thePlayer.mainCamera.useOcclusionCulling = false;
			}
			else if (cnstr.Equals("enbloc"))
			{
				thePlayer.mainCamera.useOcclusionCulling = true;
			}
			else if (cnstr.Equals("enblsbmt"))
			{
				if (TheGame.instance != null)
				{
					TheGame.instance.sumbissionDisabled = false;
					TheGame.instance.SaveTheGame(true);
					thePlayer.ShowNotification(null, "Submission Enabled");
				}
			}
			else if (cnstr.Equals("dsblsbmt"))
			{
				if (TheGame.instance != null)
				{
					TheGame.instance.sumbissionDisabled = true;
					TheGame.instance.SaveTheGame(true);
					thePlayer.ShowNotification(null, "Submission Disabled");
				}
			}
            else if (cnstr.Equals("fgf"))
			{
				RenderSettings.fog = false;
				thePlayer.ShowNotification(null, "Fog off");
			}
			else if (cnstr.Equals("pcmdn"))
			{
				StartupManager.pcModeFiring = true;
				thePlayer.ShowNotification(null, "pc mode on");
				if (thePlayer.crosshairImage)
				{
					thePlayer.crosshairImage.gameObject.SetActive(true);
				}
			}
			else if (cnstr.Equals("pcmdf"))
			{
				StartupManager.pcModeFiring = false;
				thePlayer.ShowNotification(null, "pc mode off");
				if (thePlayer.crosshairImage)
				{
					thePlayer.crosshairImage.gameObject.SetActive(false);
				}
			}
			else if (cnstr.Equals("fgn"))
			{
				RenderSettings.fog = true;
				thePlayer.ShowNotification(null, "Fog on");
			}
            else if (cnstr.Equals("tstmp"))
			{
				thePlayer.GetToLoadingMode();
				SceneLoader.instance.LoadScene("Scenes/BuildingScene");
			}
			else if (cnstr.Equals("dsbltrees"))
			{
				GameObject[] trees = GameObject.FindGameObjectsWithTag("Tree");
				// Remembers the hidden objects so the matching enable command can restore exactly
				// these.
				tmpObjectList = trees;
				for (int i = 0; i < trees.Length; i++)
				{
					trees[i].SetActive(false);
				}
			}
			else if (cnstr.Equals("enbltrees"))
			{
				GameObject[] trees = tmpObjectList;
				for (int i = 0; i < trees.Length; i++)
				{
					trees[i].SetActive(true);
				}
			}
			else if (cnstr.Equals("da0"))
			{
				StartupManager.willDeactivateAnimators = false;
			}
			else if (cnstr.Equals("tstr"))
			{
				StartupManager.isTester = true;
			}
			else if (cnstr.Equals("tstr0"))
			{
				StartupManager.isTester = false;
			}
			else if (cnstr.Equals("da1"))
			{
				StartupManager.willDeactivateAnimators = true;
			}
			else if (cnstr.Equals("dsbllghts"))
			{
				GameObject[] lights = GameObject.FindGameObjectsWithTag("Light");
				tmpObjectList = lights;
				for (int i = 0; i < lights.Length; i++)
				{
					lights[i].SetActive(false);
				}
			}
			else if (cnstr.Equals("enbllghts"))
			{
				GameObject[] lights = tmpObjectList;
				for (int i = 0; i < lights.Length; i++)
				{
					lights[i].SetActive(true);
				}
			}
			else if (cnstr.Equals("stats"))
			{
				thePlayer.ShowNotification(null, "Gun: Dmg:" + playerGunner.gunDamage + ", Rng:" + playerGunner.gunRange + ", Noi:" + playerGunner.gunSoundRange + "\n\nHTBl: hp:" + playerHittable.hitPoints + ", strt:" + playerHittable.startingHitPoints + "\n\nintel: " + TheGame.instance.intel);
			}
			else if (cnstr.StartsWith("civdist "))
			{
				// Reads the number after the 8-character prefix and squares it: 60 gives 3600.
				int subint = int.Parse(cnstr.Substring(8));
				TPSGameController.instance.civilianDistanceSquared = subint * subint;
				Debug.Log("NewDist = " + subint + " (" + TPSGameController.instance.civilianDistanceSquared + ")");
			}
			else if (cnstr.StartsWith("intrrt "))
			{
				int subint = int.Parse(cnstr.Substring(7));
				if (GPGController.instance != null)
				{
					GPGController.instance.nextSingleInterShowTime = Time.unscaledTime + subint;
					if (thePlayer != null)
					{
						thePlayer.ShowRawText("Next inter in: " + subint + " seconds");
					}
				}
			}
			else if (cnstr.StartsWith("srcfrmn "))
			{
				int subint = int.Parse(cnstr.Substring(8));
				SceneLoader.instance.enemiesToSearchForMulti = subint;
			}
			else if (cnstr.StartsWith("camdist "))
			{
				int subint = int.Parse(cnstr.Substring(8));
				Camera.main.farClipPlane = subint;
				Debug.Log("NewDist = " + subint);
			}
			else if (cnstr.StartsWith("rlcsfnd "))
			{
				int subint = int.Parse(cnstr.Substring(8));
				TheGame.instance.chapterRelicsFound[SceneLoader.instance.countingChapter] = subint;
			}
			else if (cnstr.StartsWith("gngstkn "))
			{
				int subint = int.Parse(cnstr.Substring(8));
				TheGame.instance.chapterGangsCleared[SceneLoader.instance.countingChapter] = subint;
			}
			else if (cnstr.StartsWith("prkrsdn "))
			{
				int subint = int.Parse(cnstr.Substring(8));
				TheGame.instance.chapterParkoursDone[SceneLoader.instance.countingChapter] = subint;
			}
			else if (cnstr.StartsWith("rstarmr"))
			{
				TheGame.instance.armorLevel = 0;
			}
            else if (cnstr.StartsWith("camangl "))
			{
				int subint = int.Parse(cnstr.Substring(8));
				Camera.main.fieldOfView = subint;
				Debug.Log("NewFoW = " + subint);
			}
			else if (cnstr.StartsWith("tmscl "))
			{
				// Sets a new time target and cancels any pending return to normal speed.
				float subfloat = float.Parse(cnstr.Substring(6));
				targetedTimeScale = subfloat;
				mustReturnToNormalMotion = false;
			}
			else if (cnstr.StartsWith("gnrng "))
			{
				float subfloat = float.Parse(cnstr.Substring(6));
				if (playerGunner)
				{
					playerGunner.gunRange = subfloat;
					playerGunner.gunSoundRange = subfloat;
					UpdateDeactivationDistanceForGunRanges();
				}
			}
			else if (cnstr.StartsWith("gmmny "))
			{
				float subfloat = float.Parse(cnstr.Substring(6));
				// Fractions are truncated by the int cast: 12.9 adds 12.
				int subint = (int)subfloat;
				TheGame.instance.akce += subint;
				thePlayer.UpdateAkceText();
				if (subint > 0)
				{
					PlayAkceEarnSound();
				}
			}
			else if (cnstr.StartsWith("gvmxp "))
			{
				float subfloat = float.Parse(cnstr.Substring(6));
				int subint = (int)subfloat;
				TheGame.instance.experience += subint;
				thePlayer.UpdateExperText();
			}
			else if (cnstr.StartsWith("gvmntl "))
			{
				float subfloat = float.Parse(cnstr.Substring(7));
				int subint = (int)subfloat;
				TheGame.instance.intel += subint;
				thePlayer.UpdateIntelText();
			}
			else if (cnstr.StartsWith("rsltn "))
			{
				float subfloat = float.Parse(cnstr.Substring(6));
				Resolution dfres = Screen.currentResolution;
				// Scales the current resolution: 0.5 on 1920x1080 requests 960x540 full screen.
				Screen.SetResolution((int)(dfres.width * subfloat), (int)(dfres.height * subfloat), true);
			}
		}
		else
		{
			Debug.Log("consoleText problem");
		}
		thePlayer.PauserButtonClicked();//collapse the console view so that we can enter another command at once
	}

    /// <summary>
    /// Only refreshes the akce and experience texts.
    /// </summary>
    public void HandleAdFailure()
    {
        Debug.Log("Handling ad failure");
        if (thePlayer)
        {
            thePlayer.UpdateAkceText();
            thePlayer.UpdateExperText();
        }
    }

    public void HandleAdSuccess()
    {
        Debug.Log("Handling ad success");
        if (thePlayer)
        {
            thePlayer.UpdateAkceText();
            thePlayer.UpdateExperText();
        }
    }

	/// <summary>
	/// Runs every 0.1 s: picks a horse sound from the speed gap, refills health gradually when
	/// asked, pays queued rewarded akce, and ticks active enemies, allies and free horses.
	/// </summary>
	public void UpdateEnemies()
	{
		if (thePlayer && thePlayer.ridingHorse)
		{
			// Speeding up by more than 3 neighs above rahvan speed and brss below it, slowing by
			// more than 3 hirrs; steady speeds space sounds by seconds, and those second tests
			// hold for the whole second.
			if (thePlayer.ridingHorse.targetedSpeed - thePlayer.ridingHorse.currentSpeed > 3f)
			{
				if (thePlayer.ridingHorse.targetedSpeed > thePlayer.ridingHorse.rahvanSpeed)
				{
					thePlayer.ridingHorse.SayNeigh();
				}
				else
				{
					thePlayer.ridingHorse.SayBrss();
				}

			}
			else if (thePlayer.ridingHorse.currentSpeed - thePlayer.ridingHorse.targetedSpeed > 3f)
			{
				thePlayer.ridingHorse.SayHirr();

			}
			else if (thePlayer.ridingHorse.currentSpeed < 7f && thePlayer.ridingHorse.currentSpeed > 4f && seconds % 10 == 1)
			{
				thePlayer.ridingHorse.SayBrss();

			}
			else if (thePlayer.ridingHorse.currentSpeed > 12f)
			{
				if (seconds % 21 == 1)
				{
					thePlayer.ridingHorse.SayPuff();
				}
				else if (seconds % 21 == 8)
				{
					thePlayer.ridingHorse.SayHirr();
				}
				else if (seconds % 21 == 15)
				{
					thePlayer.ridingHorse.SayBrss();
				}
			}
			else if (thePlayer.ridingHorse.currentSpeed < 2f && seconds % 5 == 3)
			{
				thePlayer.ridingHorse.SayHirr();
			}

		}

		if (thePlayer && thePlayer.willFillHealth && playerHittable)
		{
			// Adds 5% of starting health per tick, so a full refill takes at most 20 ticks;
			// reaching full clamps, clears the request and saves a full health ratio.
			if (playerHittable.hitPoints < playerHittable.startingHitPoints)
			{
				playerHittable.hitPoints += playerHittable.startingHitPoints * 0.05f;
			}
			if (playerHittable.hitPoints >= playerHittable.startingHitPoints)
			{
				playerHittable.hitPoints = playerHittable.startingHitPoints;
				thePlayer.willFillHealth = false;
				if (TheGame.instance != null)
				{
					TheGame.instance.lastHealthRatio = 1f;
					TheGame.instance.SaveTheGame(false);
				}
			}
			playerHittable.HealthUpdated();
		}

		// Pays queued akce gradually: 1 per tick plus 4 more while over 4 remain, so 12 queued
		// pays 5, 5, 1, 1 over four ticks, then plays the sound and saves.
		if (thePlayer && !thePlayer.IsLoadingModeInitiated() && TheGame.instance != null && TheGame.instance.rewardedAkce > 0)
		{
			TheGame.instance.akce++;
			TheGame.instance.rewardedAkce--;

			if (TheGame.instance.rewardedAkce > 4)
			{
				TheGame.instance.akce += 4;
				TheGame.instance.rewardedAkce -= 4;
			}

			thePlayer.UpdateAkceText();
			if (TheGame.instance.rewardedAkce == 0)
			{
				PlayAkceEarnSound();
				TheGame.instance.SaveTheGame(false);
			}
		}

		for (int i = 0; i < enemies.Count; i++)
		{
			Enemy tmpEnemy = enemies[i];
			if (tmpEnemy)
			{
				if (tmpEnemy.isActiveAndEnabled)
				{
					tmpEnemy.SecondlyUpdate();
					if (tmpEnemy.meGunner)
					{
						tmpEnemy.meGunner.ZUpdate();
					}
					// Followers head to their followed object only on the first tick after a
					// SecondlyUpdate, and only while unaware of the player and without a target.
					if (enemiesPerformFollowing && tmpEnemy.followedObject && tmpEnemy.myAgent && !tmpEnemy.iHaveSeenThePlayerOnce && tmpEnemy.targetInMind == null)
					{
						if ((!tmpEnemy.meGunner || (tmpEnemy.meGunner && tmpEnemy.meGunner.targetHittable == null)))
						{
							tmpEnemy.myAgent.SetDestination(tmpEnemy.followedObject.transform.position);
						}

					}

				}
			}
		}
		enemiesPerformFollowing = false;

		for (int i = 0; i < allies.Count; i++)
		{
			Ally tmpAlly = allies[i];
			if (tmpAlly)
			{
				if (tmpAlly.isActiveAndEnabled)
				{
					tmpAlly.ZUpdate();
				}
			}
		}

		for (int i = 0; i < freeHorses.Count; i++)
		{
			FreeHorse tmpFreeHorse = freeHorses[i];
			if (tmpFreeHorse)
			{
				if (tmpFreeHorse.isActiveAndEnabled)
				{
					tmpFreeHorse.ZUpdate();
				}
			}
		}


	}

	/// <summary>
	/// Heals only while below the base ratio, so the last step can take the player over it by up to
	/// one heal step.
	/// </summary>
	private void AutoHealThePlayer()
	{
		if (playerHealsSelf && thePlayer && playerHittable && !playerHittable.isDead)
		{
			if (playerHittable.hitPoints < playerBaseHealthRatio * playerHittable.startingHitPoints)
			{
				playerHittable.hitPoints += playerHealRatePerSecond * playerHittable.startingHitPoints;
				playerHittable.HealthUpdated();
			}
		}
	}

	/// <summary>
	/// Shows the default physics rate: a fixed delta of 0.02 displays 50.
	/// </summary>
	private void ShowDFDT()
	{
		if (thePlayer)
		{
			thePlayer.ShowNotification2(null, "Def. FDT = " + (1.0f / StartupManager.defaultFixedDeltaTime));
		}
	}
}
