using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Fresh;

public class MissionTests
{
	const string Map = "Scenes/RamiMainScene";
	// The map's starters by their places in the row (Scenes.StarterPlace).
	const int Main = 0, Gang = 1, Parkour = 2, Aid = 3, Hunt = 4, GunShop = 5, ArmorShop = 6, Seclusion = 7, Prayer = 8, Ablution = 9, Special = 10;

	static ThirPersonCharacter Player { get { return TPSGameController.thePlayer; } }
	static TheGame Game { get { return TheGame.instance; } }

	// A game past the tutorial, the farm and the Rami find mission, with 5000 akçe and 300 experience; `save` changes
	// the save (and a paid build is set up as a test's own call); then, as from the Rami map, `scene` loads.
	static void Start(string scene = Map, Action<TheGame> save = null, bool paid = false)
	{
		Fresh.Setup ();
		StartupManager.isFreeGame = !paid;
		Device.Start ();
		Game.completedScenes.AddRange (new[] { "Scenes/TutorialScene", "Scenes/CiftlikScene", "Scenes/RamiFindScene" });
		Game.akce = 5000;
		Game.experience = 300;
		if (save != null) {
			save (Game);
		}
		SceneLoader.instance.lastEnteredMainMap = Map;
		SceneLoader.instance.countingChapter = SceneLoader.instance.lastEnteredChapter = 1;
		SceneLoader.instance.LoadScene (scene);
		EngineHost.Run (2.5f);
	}

	// The player walks into what stands at `at` (from the spawn point); returns the screen.
	static string Enter(Vector3 at)
	{
		Player.transform.position = Vector3.zero;
		EngineHost.Run (0.1f);
		Player.transform.position = at;
		EngineHost.Run (0.5f);
		return Screen ();
	}

	static string Enter(int slot)
	{
		return Enter (Scenes.StarterPlace (slot));
	}

	// The go button: returns the scene it loads.
	static string Go()
	{
		Device.Command ("click GoToMissionButtonClicked");
		EngineHost.Run (1.5f);
		return EngineHost.sceneName;
	}

	static void Kill(params GameObject[] men)
	{
		foreach (GameObject m in men) {
			m.GetComponent<Hittable> ().ReceiveDamage (1000);
		}
	}

	static void KillAll()
	{
		Kill (TPSGameController.instance.enemies.Where (e => e).Select (e => e.gameObject).ToArray ());
	}

	static MissionStarter[] Starters()
	{
		return UnityEngine.Object.FindObjectsOfType<MissionStarter> ();
	}

	[Fact]
	public void TheTutorialDoneWithItsMenDownGoesOnToTheFarmWithItsStartersAndSoDoesTheNextStart()
	{
		Fresh.Start ();
		Device.Command ("click StartButtonClicked");
		EngineHost.Run (1);
		Kill (Device.Find ("Enemy1"), Device.Find ("Enemy2"));
		EngineHost.Run (3);
		Assert.Equal ("Scenes/TutorialScene", EngineHost.sceneName);
		Kill (Device.Find ("Enemy3"));
		EngineHost.Run (4);
		Assert.Equal ("Scenes/CiftlikScene", EngineHost.sceneName);
		Assert.Equal (11, Starters ().Count (m => !m.attachedCivilian));
		foreach (string click in new[] { "PauserButtonClicked", "PauserExitButtonClicked", "ExitSureButtonClicked", "StartButtonClicked" }) {
			Device.Command ("click " + click);
			EngineHost.Run (1);
		}
		Assert.Equal ("Scenes/CiftlikScene", EngineHost.sceneName);

		// A set checker told to destroy two at start, with only one of its three slots filled, destroys none.
		EngineHost.LoadScene ("Scenes/TutorialScene");
		ObjectSetChecker set = UnityEngine.Object.FindObjectOfType<ObjectSetChecker> ();
		set.objects [1] = set.objects [2] = null;
		set.randomlyDestroySomeAtStart = 2;
		Assert.True (Task.Run (() => EngineHost.Run (0.1f)).Wait (5000));
		Assert.True (set.objects [0]);
	}

	// Job 1
	[Fact]
	public void AStarterShowsItsMessageAndRewardAndTheGoButtonStartsItsSceneWithTheReward()
	{
		Start ();
		string screen = Enter (Gang);
		Assert.Contains ("notificationText: Deserters are hiding near the barracks.", screen);
		Assert.Contains ("notificationText2: Reward: 50 akçe\n+4 experience", screen);
		Assert.Contains ("GoToMissionButton", screen);
		Assert.Equal ("Scenes/GangScene", Go ());
		Assert.Equal (50, TPSGameController.instance.akceToEarnOnCompletion);
		Assert.Equal (4, TPSGameController.instance.experToEarnOnCompletion);
	}

	// Job 2
	[Fact]
	public void AMainMissionDoneAddsTheSceneAndPaysAndGoesBackToTheMapAndAFailedOnePaysNothing()
	{
		Start (save: g => g.chapterGangsCleared [1] = 1);
		Assert.Contains ("GoToMissionButton", Enter (Main));
		Assert.Equal ("Scenes/RamiThrowScene", Go ());
		Kill (Device.Find ("Enemy1"), Device.Find ("Enemy2"), Device.Find ("Enemy3"));
		EngineHost.Run (4);
		Assert.Equal (Map, EngineHost.sceneName);
		TheGame saved = Saved ();
		Assert.Contains ("Scenes/RamiThrowScene", saved.completedScenes);
		Assert.Equal (new[] { 5130, 304, 0 }, new[] { saved.akce, saved.experience, saved.intel });

		Start ("Scenes/RamiDipcikScene", g => g.intel = 3);
		Kill (Device.Find ("Ally"));
		Assert.True (Player.isMissionFailed);
		Kill (Device.Find ("Enemy1"), Device.Find ("Enemy2"), Device.Find ("Enemy3"));
		EngineHost.Run (4);
		Assert.Equal ("Scenes/RamiDipcikScene", EngineHost.sceneName);
		Assert.Equal (new[] { 5000, 300, 3 }, new[] { Game.akce, Game.experience, Game.intel });
		Assert.DoesNotContain ("Scenes/RamiDipcikScene", Game.completedScenes);
	}

	// Job 3
	[Fact]
	public void TheRoundsGangFightsRunnersFleeOrSurrenderAndAllDownClearsIt()
	{
		Start ("Scenes/GangScene", g => g.chapterGangsCleared [1] = 2);
		Assert.Null (Device.Find ("Gang1"));
		GameObject[] gang = Enumerable.Range (0, 5).Select (k => Device.Find ("Gang0Man" + k)).ToArray ();
		Assert.Equal (12, gang [0].GetComponent<Gunner> ().gunDamage, 3);
		EngineHost.Run (1);
		Kill (gang [0], gang [1], gang [2]);
		EngineHost.Run (1.2f);
		Assert.True (gang [3].GetComponent<Enemy> ().willRunAwayFromPlayer);
		Assert.True (gang [4].GetComponent<Enemy> ().isSurrendered);
		Kill (gang [3], gang [4]);
		EngineHost.Run (8);
		Assert.Equal (Map, EngineHost.sceneName);
		Assert.Equal (3, Game.chapterGangsCleared [1]);
		Assert.Equal (TheGame.MISSIONTYPE_GANG, Game.lastCompletedMissionType);
	}

	// Job 4
	[Fact]
	public void HaracersWalkInOneByOneSurrenderAndAllDownCompletesIt()
	{
		Start (save: g => g.lastCompletedMissionType = TheGame.MISSIONTYPE_HOSTAGE);
		MissionStarter harac = Starters ().Single (m => m.isHarac);
		Vector3 civilian = harac.attachedCivilian.transform.position;
		Assert.Contains ("Extortioners are forcing the locals to pay.", Enter (civilian));
		Assert.Equal ("Scenes/HaracScene", Go ());
		EngineHost.Run (3);
		HaracSceneController scene = HaracSceneController.instance;
		Vector3 centre = HaracSceneController.haracCenter;
		Assert.True (Vector3.Distance (centre, civilian) < 2);
		Assert.Equal (6, scene.haracers.Count);
		Assert.InRange (Vector3.Distance (scene.haracers [1].transform.position, centre), 100, 200);
		float first = Vector3.Distance (scene.haracers [0].transform.position, centre);
		Vector3 second = scene.haracers [1].transform.position;
		EngineHost.Run (1);
		Assert.True (Vector3.Distance (scene.haracers [0].transform.position, centre) < first - 1);
		Assert.Equal (second, scene.haracers [1].transform.position);
		Kill (scene.haracers [0].gameObject, scene.haracers [1].gameObject);
		EngineHost.Run (1);
		Assert.Equal (1, scene.haracers.Count (e => e.isSurrendered));
		Kill (scene.haracers [2].gameObject, scene.haracers [3].gameObject);
		EngineHost.Run (1);
		Assert.Equal (2, scene.haracers.Count (e => e.isSurrendered));
		KillAll ();
		EngineHost.Run (6);
		Assert.Equal (Map, EngineHost.sceneName);
		Assert.Equal (TheGame.MISSIONTYPE_HARAC, Game.lastCompletedMissionType);
	}

	// Job 5
	[Fact]
	public void TheHostageIsHeldNearItsCaptorsDownCompleteAHostageMissionAndItsDeathFailsIt()
	{
		Start (save: g => g.lastCompletedMissionType = TheGame.MISSIONTYPE_HARAC);
		Vector3 at = Starters ().Single (m => m.isHostageSaving).transform.position;
		Assert.Contains ("Bandits are holding a hostage.", Enter (at));
		Assert.Equal ("Scenes/HostageScene", Go ());
		Assert.True (Vector3.Distance (at, Player.transform.position) < 1);
		Hittable hostage = UnityEngine.Object.FindObjectsOfType<Hittable> ().Single (h => h.name == "Hostage");
		Assert.InRange (Vector3.Distance (hostage.transform.position, at), 30, 150);
		Assert.Equal (hostage.transform, Player.compassTarget.transform);
		GameObject[] captors = TPSGameController.instance.enemies.Where (e => e.name.StartsWith ("Captor")).Select (e => e.gameObject).ToArray ();
		foreach (GameObject captor in captors) {
			captor.transform.position += new Vector3 (0, 0, Math.Sign (hostage.transform.position.z) * 20); // they leave the hostage
		}
		EngineHost.Run (3);
		Assert.Equal ("Scenes/HostageScene", EngineHost.sceneName);
		Kill (captors);
		EngineHost.Run (4);
		Assert.Equal (Map, EngineHost.sceneName);
		Assert.Equal (TheGame.MISSIONTYPE_HOSTAGE, Game.lastCompletedMissionType);
		Assert.True (Vector3.Distance (at, Player.transform.position) < 1);

		// A shot at the captor behind the hostage hits the hostage.
		Start ("Scenes/HostageScene");
		Enter (Device.Find ("Hostage").transform.position + new Vector3 (0, 0, -6));
		Device.Command ("tap Captor0");
		EngineHost.Run (1);
		Assert.True (Player.isMissionFailed);
	}

	// Job 6
	[Fact]
	public void ReachingTheWoundedCompletesAnAidMissionForItsExperience()
	{
		Start ();
		Assert.Contains ("notificationText2: Reward: \n+1 experience", Enter (Aid));
		Assert.Equal ("Scenes/AidScene", Go ());
		Device.Command ("click PauserMessageOkayButtonClicked");
		Enter (new Vector3 (Scenes.StarterX, 0, -22));
		Assert.NotNull (Device.Find ("Bandage"));
		EngineHost.Run (3);
		Assert.Equal (Map, EngineHost.sceneName);
		Assert.Equal (new[] { TheGame.MISSIONTYPE_AID, 301 }, new[] { Game.lastCompletedMissionType, Game.experience });
	}

	// Job 7
	[Fact]
	public void TheChaptersParkourRunsAgainstItsShortenedCountdownToTheFinish()
	{
		Start (save: g => g.chapterParkoursDone [1] = 9);
		Assert.Equal (2, Starters ().Single (m => m.isParkourRun).requiredParkourNumber);
		Enter (Parkour);
		Assert.Equal ("Scenes/ParkourScene", Go ());
		GameObject run = Device.Find ("ParkourGroup2");
		Assert.Single (UnityEngine.Object.FindObjectsOfType<CountDowner> ());
		Assert.Equal (35, run.GetComponent<CountDowner> ().period);
		Assert.Contains (" 34\n", Screen ());
		Enter (new Vector3 (Scenes.StarterX, 0, -20));
		EngineHost.Run (3);
		Assert.Equal (10, Game.chapterParkoursDone [1]);
		Assert.Equal (TheGame.MISSIONTYPE_PARKOUR, Game.lastCompletedMissionType);

		Start ("Scenes/ParkourScene");
		UnityEngine.Object.FindObjectOfType<CountDowner> ().timeLeft = 1;
		EngineHost.Run (1.5f);
		Assert.True (Player.isMissionFailed);
	}

	// Job 8
	[Fact]
	public void TheHuntsKillsAddUpAndItsStarterPaysThemOutAndSaves()
	{
		Start ();
		Enter (Hunt);
		Assert.Equal ("Scenes/TownScene", Go ());
		Kill (Device.Find ("Enemy1"), Device.Find ("Enemy2"));
		Assert.Equal (20, TPSGameController.instance.akceToEarnOnCompletion);
		Assert.Contains ("End the hunt here and collect your earnings.", Enter (0));
		Device.Command ("click GoToMissionButtonClicked");
		TheGame saved = Saved ();
		Assert.Equal (new[] { 5020, 300, 1, TheGame.MISSIONTYPE_ENDLESSHUNT }, new[] { saved.akce, saved.experience, saved.intel, saved.lastCompletedMissionType });
	}

	// Job 9
	[Fact]
	public void TheGunShopSellsAndEquipsGunsAndTheNextLevelArmsThePlayerWithIt()
	{
		Start ();
		Enter (GunShop);
		Assert.Equal ("Scenes/GunShopScene", Go ());
		foreach (string step in new[] { "Owned", "EquipButtonClicked", "Equipped", "NextGunButtonClicked", "600 akçe", "PurchaseButtonClicked", "Equipped",
			"PreviousGunButtonClicked", "Owned", "NextGunButtonClicked", "Equipped" }) {
			if (step.EndsWith ("Clicked")) {
				Device.Command ("click " + step);
			} else {
				Assert.Contains ("gunPriceText: " + step, Screen ());
			}
		}
		Assert.Equal (new[] { "Tufek" }, Saved ().purchasedGuns);
		Device.Command ("click ExitButtonClicked");
		EngineHost.Run (1);
		Assert.Equal (Map, EngineHost.sceneName);
		Assert.True (Vector3.Distance (Scenes.StarterPlace (GunShop), Player.transform.position) < 0.5f);
		Assert.Equal (4400, Game.akce);
		Assert.Equal (80, Player.meGunner.gunDamage);
		Assert.True (Player.pistols.Single (p => p.activeSelf).name == "Tufek");
	}

	// Job 10
	[Fact]
	public void TheArmorShopsLevelsBoughtWithAkceGiveTheNextLevelsHitPointsBulletsAndKnives()
	{
		Start ();
		Enter (ArmorShop);
		Assert.Equal ("Scenes/ArmorShopScene", Go ());
		foreach (string price in new[] { "480", "400", "300" }) {
			Assert.Contains ("gunPriceText: " + price + " akçe", Screen ());
			Device.Command ("click PurchaseButtonClicked");
			Assert.Contains ("gunPriceText: Equipped", Screen ());
			Device.Command ("click NextCatButtonClicked");
		}
		Assert.Equal (new[] { 1, 1, 1, 3820 }, new[] { Game.armorLevel, Game.bulletPouchLevel, Game.knifePouchLevel, Game.akce });
		Device.Command ("click ExitButtonClicked");
		EngineHost.Run (1);
		Assert.Equal (150, Player.GetComponent<Hittable> ().startingHitPoints);
		Assert.Equal (30, Player.meGunner.extraBulletCountMax);
		Assert.True (Player.bulletPouches [0].activeSelf && Player.knifePouches [0].activeSelf);
	}

	// Job 11
	[Fact]
	public void SeclusionTeachesSkillsForExperienceAndTheNextLevelFollowsThem()
	{
		Start ();
		Assert.DoesNotContain ("SlowButton", Screen ());
		Enter (Seclusion);
		Assert.Equal ("Scenes/SeclusionScene", Go ());
		Assert.Contains ("skillStatusText: Not learned", Screen ());
		Device.Command ("click LearnButtonClicked");
		Device.Command ("click LearnButtonClicked");
		string screen = Screen ();
		Assert.Contains ("skillStatusText: Level: 2", screen);
		Assert.Contains ("skillRequiresText: Next level requires: 40 experience", screen);
		Assert.Equal (new[] { 2, 270 }, new[] { Game.concentrationSkillLevel, Game.experience });
		Device.Command ("click ExitButtonClicked");
		EngineHost.Run (1);
		Assert.Contains ("SlowButton", Screen ());
	}

	// Job 12
	[Fact]
	public void AblutionHealsAndPrayerNeedsFullHealth()
	{
		Start (save: g => g.lastHealthRatio = 0.5f);
		Hittable health = Player.GetComponent<Hittable> ();
		string screen = Enter (Prayer);
		Assert.Contains ("You must take ablution first.", screen);
		Assert.DoesNotContain ("GoToMissionButton", screen);
		Enter (Ablution);
		EngineHost.Run (2);
		Assert.Equal (health.startingHitPoints, health.hitPoints);
		Assert.Contains ("GoToMissionButton", Enter (Prayer));
		Assert.Equal (Map, Go ());
		Assert.True (StartupManager.isNamazVar);
		Assert.True (Vector3.Distance (Scenes.StarterPlace (Prayer), Player.transform.position) < 0.5f);
	}

	// Job 13
	[Fact]
	public void TheChaptersNextRelicFoundPaysAndCounts()
	{
		Start (save: g => g.chapterRelicsFound [1] = 1);
		Assert.Null (Device.Find ("SecretRelic0"));
		string screen = Enter (Device.Find ("SecretRelic1").transform.position);
		Assert.Contains ("2 of the secret relics found!\n(+50 akçe)\n(+1 experience)\n\nRemaining: 1", screen);
		Assert.Equal (new[] { 5050, 301, 2 }, new[] { Game.akce + Game.rewardedAkce, Game.experience, Game.chapterRelicsFound [1] });
	}

	// Job 14
	[Fact]
	public void PauserMessagesAreasSetCheckersAndTheirTriggerersDoTheirEffects()
	{
		Start ("Scenes/AidScene");
		Assert.Equal (0, Time.timeScale);
		Assert.Contains ("pauserMessageText: Someone here needs help. Lend a hand.", Screen ());
		Device.Command ("click PauserMessageOkayButtonClicked");
		Assert.Equal (1, Time.timeScale);
		Enter (new Vector3 (Scenes.StarterX, 0, -16));
		Assert.True (Player.runDisabled);
		Assert.Contains ("You are leaving the area.", Enter (Vector3.zero));
		Assert.False (Player.runDisabled);

		Start ("Scenes/SpecialScene");
		Kill (Device.Find ("Target0"), Device.Find ("Target1"));
		EngineHost.Run (1.5f);
		Assert.NotNull (Device.Find ("Targets"));
		Kill (Device.Find ("Target2"));
		EngineHost.Run (4);
		Assert.Equal (100, Social.achievements ["achievement_special_mission"]);
		Assert.Contains ("Scenes/SpecialScene", Game.completedScenes);
	}

	// Job 15
	[Fact]
	public void TheFarmDoneTellsTheStoryAndItsNextSceneIsTheRamiChapter()
	{
		Start ("Scenes/CiftlikScene", g => g.completedScenes.Clear ());
		Kill (Device.Find ("Enemy1"), Device.Find ("Enemy2"), Device.Find ("Enemy3"));
		EngineHost.Run (4);
		Assert.Equal ("Scenes/StoryScene", EngineHost.sceneName);
		Device.Command ("click LoadTheNextScene");
		EngineHost.Run (0.5f);
		Assert.Equal ("Scenes/RamiFindScene", EngineHost.sceneName);
	}

	// The rules the jobs rest on.

	[Fact]
	public void AStarterIsOfferedUnlessItsTypeWasTheLastDoneItsSceneIsDoneOrLocked()
	{
		// The harac starter needs the one civilian that takes it, which the hostage starter may have taken first.
		Func<MissionStarter, bool>[] types = { m => m.isGangFight, m => m.isParkourRun, m => m.isHostageSaving, m => m.isAid, m => m.isEndlessHunt, m => m.isHarac };
		int[] last = { TheGame.MISSIONTYPE_GANG, TheGame.MISSIONTYPE_PARKOUR, TheGame.MISSIONTYPE_HOSTAGE, TheGame.MISSIONTYPE_AID, TheGame.MISSIONTYPE_ENDLESSHUNT, TheGame.MISSIONTYPE_HARAC };
		for (int t = 0; t < types.Length; t++) {
			Start (save: g => g.lastCompletedMissionType = last [t]);
			for (int u = 0; u < types.Length; u++) {
				if (u < 5 || t == 2 || t == 5) {
					Assert.Equal (u != t, Starters ().Any (types [u]));
				}
			}
		}
		Assert.Equal ("Scenes/RamiThrowScene", Starters ().Single (m => m.isMainMission).sceneFileToStart);
		Start (save: g => g.completedScenes.AddRange (new[] { "Scenes/RamiThrowScene", "Scenes/RamiDipcikScene", "Scenes/SpecialScene" }));
		Assert.DoesNotContain (Starters (), m => m.isMainMission || m.isSpecial);
		Start (save: g => g.completedScenes.Remove ("Scenes/TutorialScene"));
		Assert.Equal ("Scenes/RamiThrowScene", Starters ().Single ().sceneFileToStart);
	}

	[Fact]
	public void TheGoButtonWaitsForTheGangsRunsIntelAndRidingAStarterRequires()
	{
		Start (save: g => g.completedScenes.Add ("Scenes/RamiThrowScene"));
		string screen = Enter (Main);
		Assert.Contains ("notificationText2: To enter this mission, at least 2 gangs must be cleared.", screen);
		Assert.DoesNotContain ("GoToMissionButton", screen);
		Game.chapterGangsCleared [1] = 2;
		Assert.Contains ("at least 1 runs must be completed.", Enter (Main));
		Game.chapterParkoursDone [1] = 1;
		SceneLoader.instance.chapters [1].missions [2].requiredIntel = 2;
		SceneLoader.instance.LoadScene (Map);
		EngineHost.Run (1);
		Assert.Contains ("at least 2 pieces of intel are needed.", Enter (Main));
		Game.intel = 2;
		Assert.Contains ("GoToMissionButton", Enter (Main));

		Starters ().Single (m => m.isAid).requiresRiding = true;
		screen = Enter (Aid);
		Assert.Contains ("notificationText2: This mission needs horse riding.", screen);
		Assert.DoesNotContain ("GoToMissionButton", screen);
		Game.horseRidingSkillLevel = 1;
		Assert.Contains ("GoToMissionButton", Enter (Aid));
	}

	[Fact]
	public void TheLastCivilianCanGetAHostageOrHaracMissionToo()
	{
		Start (save: g => g.lastCompletedMissionType = TheGame.MISSIONTYPE_AID);
		foreach (MissionStarter m in Starters ().Where (m => m.attachedCivilian)) {
			UnityEngine.Object.Destroy (m.gameObject);
		}
		EngineHost.Run (0.1f);
		Civilian last = Player.civilians.Last ();
		foreach (Civilian c in Player.civilians) {
			c.canHaveRandomMissions = c.canHaveHaracMission = c == last;
		}
		TPSGameController.instance.PutAHaracMission ();
		for (int i = 0; i < 40 && last.GetComponentsInChildren<MissionStarter> ().Length < 2; i++) {
			last.canHaveRandomMissions = true;
			TPSGameController.instance.PutAHostageMission ();
		}
		EngineHost.Run (0.1f);
		MissionStarter[] starters = last.GetComponentsInChildren<MissionStarter> ();
		Assert.True (starters.Any (m => m.isHarac) && starters.Any (m => m.isHostageSaving));
	}

	[Fact]
	public void ArmorAndPouchPricesGrowByLevelAndThePaidBuildSellsThemInOrderForLess()
	{
		foreach (bool paid in new[] { false, true }) {
			Start ("Scenes/ArmorShopScene", paid: paid);
			string[] prices = paid ? new[] { "200", "540", "1458", "300", "900", "250", "750" } : new[] { "480", "1440", "4320", "400", "1600", "300", "1200" };
			string[] clicks = { "NextGunButtonClicked", "NextGunButtonClicked", "NextCatButtonClicked", "NextGunButtonClicked", "NextCatButtonClicked", "NextGunButtonClicked" };
			for (int i = 0; i < prices.Length; i++) {
				bool open = !paid || i == 0 || i == 3 || i == 5;
				Assert.Contains ("gunPriceText: " + (open ? prices [i] + " akçe" : "Not available yet"), Screen ());
				Assert.Equal (open, Device.Find ("purchaseButton") != null);
				if (i < clicks.Length) {
					Device.Command ("click " + clicks [i]);
				}
			}
		}
		foreach (string click in new[] { "PreviousCat", "PreviousCat", "PreviousGun", "PreviousGun", "Purchase", "NextGun", "Purchase", "PreviousGun" }) {
			Device.Command ("click " + click + "ButtonClicked");
		}
		Assert.Contains ("gunPriceText: You have a better one", Screen ());
		Assert.Equal (new[] { 2, 5000 - 540 - 200 }, new[] { Game.armorLevel, Game.akce });
	}

	[Fact]
	public void GunPricesAreQuarteredInThePaidBuildWhereAGunAfterTheThirdWaitsForThePreviousOne()
	{
		foreach (bool paid in new[] { false, true }) {
			Start ("Scenes/GunShopScene", paid: paid);
			string[] prices = paid ? new[] { "150", "450", "Not available yet" } : new[] { "600", "1800", "4000 akçe" };
			for (int i = 0; i < 3; i++) {
				Device.Command ("click NextGunButtonClicked");
				Assert.Contains ("gunPriceText: " + prices [i], Screen ());
			}
		}
		Assert.DoesNotContain ("purchaseButton", Screen ());
		Device.Command ("click PreviousGunButtonClicked");
		Device.Command ("click PurchaseButtonClicked");
		Device.Command ("click NextGunButtonClicked");
		Assert.Contains ("gunPriceText: 1000 akçe", Screen ());
	}

	[Fact]
	public void ASkillsCostDoublesByLevelIsLowerInThePaidBuildAndStopsAtItsMaxLevel()
	{
		foreach (bool paid in new[] { false, true }) {
			Start ("Scenes/SeclusionScene", g => g.experience = paid ? 13 : 30, paid);
			foreach (string cost in paid ? new[] { "Requires: 5", "Next level requires: 8" } : new[] { "Requires: 10", "Next level requires: 20" }) {
				Assert.Contains ("skillRequiresText: " + cost + " experience", Screen ());
				Device.Command ("click LearnButtonClicked");
			}
			Assert.Equal (0, Game.experience);
			Assert.Contains ("learnButton (disabled)", Screen ());
		}
		for (int i = 0; i < 5; i++) {
			Device.Command ("click NextSkillButtonClicked");
		}
		Game.sprintSkillLevel = 1;
		Device.Command ("click PreviousSkillButtonClicked");
		Device.Command ("click NextSkillButtonClicked");
		Assert.Contains ("skillStatusText: Fully learned", Screen ());
		Assert.Null (Device.Find ("learnButton"));
	}
}
