using System;
using System.Collections.Generic;
using UnityEngine;

// The side missions' scenes, the shops, the seclusion and the story scene, and the chapter maps' mission starters.
public static partial class Scenes
{
	static readonly Dictionary<string, Action<string>> missionScenes = new Dictionary<string, Action<string>> {
		{ "Scenes/GangScene", Level },
		{ "Scenes/HaracScene", Level },
		{ "Scenes/HostageScene", Level },
		{ "Scenes/AidScene", Level },
		{ "Scenes/ParkourScene", Level },
		{ "Scenes/SpecialScene", Level },
		{ "Scenes/GunShopScene", GunShopScene },
		{ "Scenes/ArmorShopScene", ArmorShopScene },
		{ "Scenes/SeclusionScene", SeclusionScene },
		{ "Scenes/StoryScene", StoryScene },
	};

	public const float StarterX = 0.6f;

	// Where a map's starter stands: a column 25 m left of the player's spawn point, clear of the horse, the relics and the
	// enemies, the first 8 m back, one every 12 m (a map tap takes the first starter within 10 m).
	public static Vector3 StarterPlace(int slot)
	{
		return new Vector3 (-25, 0, -8 - 12 * slot);
	}

	// The online starter stands aside: coming back from a duel, the player spawns 4 m from it.
	public static readonly Vector3 OnlineStarterPlace = new Vector3 (8, 0, -30);

	static GameObject Trigger(GameObject go, float radius)
	{
		go.layer = LayerMask.NameToLayer ("Ignore Raycast");
		SphereCollider s = go.AddComponent<SphereCollider> ();
		s.isTrigger = true;
		s.radius = radius;
		return go;
	}

	static MissionStarter Starter(string name, Transform parent, Vector3 at, string scene, string unlock = "Scenes/TutorialScene")
	{
		MissionStarter m = Root<MissionStarter> (name, parent, at);
		m.sceneFileToStart = scene;
		m.sceneFileToUnlock = unlock;
		Trigger (m.gameObject, 1.1f);
		Trigger (Make ("Message", m.transform), 1.1f).AddComponent<MissionMessageShower> ();
		return m;
	}

	static Gunner Man(string name, Transform parent, Vector3 at, GameObject gunBlow)
	{
		Gunner g = Armed<Enemy> (name, parent, at, 180, gunBlow);
		g.gameObject.SetActive (true);
		return g;
	}

	// Done when the men are down: each carries a mark that its death destroys, and when none is left the set checker's
	// triggerer completes the scene.
	static Triggerer MenDown(string name, Transform parent, params GameObject[] men)
	{
		ObjectSetChecker set = Part (name, parent, Vector3.zero).AddComponent<ObjectSetChecker> ();
		set.objects = Array.ConvertAll (men, m => Part ("Mark", m.transform, Vector3.zero));
		foreach (GameObject mark in set.objects) {
			mark.AddComponent<ChildDestroyedOnDeath> ();
		}
		Triggerer done = set.gameObject.AddComponent<Triggerer> ();
		done.willCompleteTheScene = true;
		return done;
	}

	// The camp's men, those that a main mission and the tutorial are done with.
	static GameObject[] Camp(Transform npcs)
	{
		return new[] { npcs.Find ("Enemy1").gameObject, npcs.Find ("Enemy2").gameObject, npcs.Find ("Enemy3").gameObject };
	}

	// Level calls this before it activates the scene: the mission objects that the scene `name` holds.
	static void Missions(string name, TPSGameController gc, Transform world, Transform npcs)
	{
		foreach (GameObject prefab in new[] { gc.hostageMissionStarterPrefab, gc.haracMissionStarterPrefab }) {
			Trigger (Make ("Message", prefab.transform), 3).AddComponent<MissionMessageShower> ();
		}
		SceneLoader loader = SceneLoader.instance;
		bool mainMap = loader && loader.isOnMainMap && name != "Scenes/TutorialScene";
		if (!mainMap) {
			// Only a chapter's map offers hostage and harac missions on its civilians.
			gc.hostageMissionStarterPrefab = gc.haracMissionStarterPrefab = null;
		}
		if (!loader) {
			return;
		}
		Transform prefabs = gc.transform.Find ("Prefabs");
		GameObject enemy = gc.producedEnemyPrefabs [0];
		GameObject gunBlow = enemy.GetComponent<Gunner> ().gunBlow;
		if (missionScenes.ContainsKey (name)) {
			// A side mission: its own men only, and back to the map when it is done.
			Transform unused = Make ("UnusedEnemies", null, false).transform;
			foreach (Enemy e in npcs.GetComponentsInChildren<Enemy> (true)) {
				e.transform.SetParent (unused);
			}
			gc.enemiesRandomlyProduced = false;
			gc.willGoToSceneAfterCompletion = loader.lastEnteredMainMap.Length > 0;
			gc.sceneAfterCompletion = loader.lastEnteredMainMap;
		}
		if (name == "Scenes/TutorialScene") {
			// The tutorial: done when the camp's men are down; the farm comes next, as the main menu's Start has it.
			MenDown ("MissionGoal", npcs, Camp (npcs));
			gc.willGoToSceneAfterCompletion = true;
			gc.sceneAfterCompletion = "Scenes/CiftlikScene";
		}
		foreach (Chapter chapter in loader.chapters) {
			foreach (Mission mission in chapter.missions) {
				if (mission.sceneFile == name) {
					// A main mission: done when the camp's men are down, failed if the ally falls.
					MenDown ("MissionGoal", npcs, Camp (npcs));
					npcs.Find ("Ally").gameObject.AddComponent<Triggerer> ().willFailTheMission = true;
					gc.willGoToSceneAfterCompletion = true;
					gc.sceneAfterCompletion = chapter.sceneFileName == name ? "Scenes/StoryScene" : chapter.sceneFileName;
				}
			}
		}

		if (mainMap) {
			Chapter chapter = loader.chapters [loader.countingChapter];
			for (int j = 0; j < chapter.missions.Length; j++) {
				if (chapter.missions [j].sceneFile != name) {
					Starter ("MainMissionStarter", npcs, StarterPlace (0), chapter.missions [j].sceneFile, j > 0 ? chapter.missions [j - 1].sceneFile : "Scenes/TutorialScene");
				}
			}
			Starter ("GangStarter", npcs, StarterPlace (1), "Scenes/GangScene").isGangFight = true;
			for (int p = 0; p < chapter.parkoursInThisChapter; p++) {
				MissionStarter parkour = Starter ("ParkourStarter", npcs, StarterPlace (2), "Scenes/ParkourScene");
				parkour.isParkourRun = true;
				parkour.requiredParkourNumber = p;
			}
			Starter ("AidStarter", npcs, StarterPlace (3), "Scenes/AidScene").isAid = true;
			Starter ("HuntStarter", npcs, StarterPlace (4), "Scenes/TownScene").isEndlessHunt = true;
			Starter ("GunShopStarter", npcs, StarterPlace (5), "Scenes/GunShopScene").isWeaponShop = true;
			Starter ("ArmorShopStarter", npcs, StarterPlace (6), "Scenes/ArmorShopScene").isArmorShop = true;
			Starter ("SeclusionStarter", npcs, StarterPlace (7), "Scenes/SeclusionScene").isSeclusion = true;
			MissionStarter prayer = Starter ("PrayerPlace", npcs, StarterPlace (8), name);
			prayer.isNamaz = prayer.willRecordPositionOnGo = true;
			Starter ("AblutionFountain", npcs, StarterPlace (9), null).isAbdest = true;
			MissionStarter special = Starter ("SpecialStarter", npcs, StarterPlace (10), "Scenes/SpecialScene");
			special.isSpecial = special.hasASpecialDescription = true;
			special.specialDescription = "special_mission";
			Starter ("OnlineStarter", npcs, OnlineStarterPlace, "Scenes/Curcuna").isMultiplayer = true;
			for (int id = 0; id < 3; id++) {
				SecretRelic relic = Root<SecretRelic> ("SecretRelic" + id, npcs, new Vector3 (-8, 0.5f, -10 - 10 * id));
				relic.id = id;
				Trigger (relic.gameObject, 1);
			}
		}

		if (gc.isEndlessHunt) {
			Starter ("HuntEndStarter", npcs, StarterPlace (0), null);
		} else if (name == "Scenes/GangScene") {
			for (int g = 0; g < 2; g++) {
				GangControl gang = Root<GangControl> ("Gang" + g, npcs, new Vector3 (5, 0, 10 + 30 * g));
				gang.gangIndex = g;
				for (int k = 0; k < 5; k++) {
					Man ("Gang" + g + "Man" + k, gang.transform, gang.transform.position + new Vector3 (4 * k, 0, 0), gunBlow);
				}
			}
			GangSceneController gangs = Root<GangSceneController> ("GangSceneController", npcs, Vector3.zero);
			gangs.gangMarkPrefab = Template ("GangMark", prefabs);
			gangs.gangMarkPrefab.AddComponent<CompassTarget> ();
		} else if (name == "Scenes/HaracScene") {
			HaracSceneController harac = Root<HaracSceneController> ("HaracSceneController", npcs, Vector3.zero);
			harac.haracerPoints = new[] { Part ("HaracerPoint", world, new Vector3 (20, 0, 170)), Part ("HaracerPoint", world, new Vector3 (170, 0, 20)),
				Part ("HaracerPoint", world, new Vector3 (-110, 0, -80)) };
			gc.producedEnemyPrefabs = new GameObject [6];
			for (int i = 0; i < 6; i++) {
				gc.producedEnemyPrefabs [i] = Armed<Enemy> ("Haracer" + i, prefabs, Vector3.zero, 0, gunBlow).gameObject;
			}
		} else if (name == "Scenes/HostageScene") {
			// Four places where the bandits may hold the hostage; the one at a fair distance from the player is put into play.
			HostageSavingSceneController hostage = Root<HostageSavingSceneController> ("HostageSavingSceneController", npcs, Vector3.zero);
			gc.willRecordPosition = true;
			hostage.hostageElements = new GameObject [4];
			for (int i = 0; i < 4; i++) {
				GameObject set = hostage.hostageElements [i] = Make ("HostageElements" + i, world, false);
				set.transform.position = new Vector3 (i % 2 == 0 ? 50 : -50, 0, i < 2 ? 50 : -50);
				GameObject held = Part ("Hostage", set.transform, Vector3.zero, "BulletTargetLayer");
				Body (held, 1.8f, 0.4f);
				held.AddComponent<Hittable> ().hitPoints = 50;
				held.AddComponent<Triggerer> ().willFailTheMission = true;
				held.AddComponent<CompassTarget> ();
				GameObject[] captors = new GameObject [3];
				for (int k = 0; k < 3; k++) {
					captors [k] = Man ("Captor" + k, set.transform, set.transform.position + Quaternion.Euler (0, 120 * k, 0) * new Vector3 (0, 0, 3), gunBlow).gameObject;
				}
				MenDown ("Rescue", set.transform, captors);
			}
		} else if (name == "Scenes/AidScene") {
			// A wounded man down the street: a briefing, the area that keeps the player walking, and the man to reach.
			Root<AidSceneController> ("AidSceneController", npcs, Vector3.zero);
			TimedPauserMessage briefing = Root<TimedPauserMessage> ("Briefing", npcs, Vector3.zero);
			briefing.appearTime = 1;
			briefing.willPauseTheScreen = true;
			briefing.messageTextKey = "aid_t_desc";
			GameObject area = Box ("AidArea", world, new Vector3 (StarterX, 1, -20), new Vector3 (12, 2, 16), "Ignore Raycast", true);
			area.AddComponent<SymmetricTrigger> ().willShowAMessageOnExit = true;
			area.AddComponent<Triggerer> ().willDisableRunning = true;
			GameObject wounded = Trigger (Part ("Wounded", world, new Vector3 (StarterX, 0, -22)), 2);
			wounded.AddComponent<ContinuousDeActivator> ().objectToDeActivate = Template ("Bandage", wounded.transform);
			wounded.AddComponent<Triggerer> ().willCompleteTheScene = true;
		} else if (name == "Scenes/ParkourScene") {
			// One run for each parkour starter: its countdown fails the mission when time is up, its finish completes it.
			ParkourSceneController parkour = Root<ParkourSceneController> ("ParkourSceneController", npcs, Vector3.zero);
			parkour.parkourObjectGroups = new GameObject [7];
			for (int i = 0; i < 7; i++) {
				GameObject group = parkour.parkourObjectGroups [i] = Make ("ParkourGroup" + i, world, false);
				group.AddComponent<CountDowner> ().period = 40;
				group.AddComponent<Triggerer> ().willFailTheMission = true;
				GameObject finish = Box ("Finish", group.transform, new Vector3 (StarterX, 1, -12 - 4 * i), new Vector3 (4, 2, 1), "Ignore Raycast", true);
				finish.AddComponent<TriggeredPauserMessage> ().willShowAMessage = false;
				finish.AddComponent<Triggerer> ().willCompleteTheScene = true;
			}
		} else if (name == "Scenes/SpecialScene") {
			// Three marked men: when the last falls, the set checker completes the mission and unlocks its achievement.
			gc.isSpecialMission = true;
			Vector3[] places = { new Vector3 (7, 0, 9), new Vector3 (12, 0, 11), new Vector3 (10, 0, 16) };
			GameObject[] targets = new GameObject [3];
			for (int k = 0; k < 3; k++) {
				targets [k] = Man ("Target" + k, npcs, places [k], gunBlow).gameObject;
			}
			Triggerer done = MenDown ("Targets", npcs, targets);
			done.willUnlockAnAchievement = true;
			done.achievementID = "achievement_special_mission";
		}
	}

	static GameObject[] Models(string name, Transform parent, int count)
	{
		GameObject[] models = new GameObject [count];
		for (int i = 0; i < count; i++) {
			models [i] = Make (name + (i + 1), parent);
		}
		return models;
	}

	static void GunShopScene(string name)
	{
		GameObject root = Make ("GunShop", null, false);
		GunShopController shop = root.AddComponent<GunShopController> ();
		shop.gunModels = Array.ConvertAll (SceneLoader.instance.gunItems, g => Make (g.id, root.transform));
		Wire (shop, Make ("Canvas").transform);
		root.SetActive (true);
	}

	static void ArmorShopScene(string name)
	{
		GameObject root = Make ("ArmorShop", null, false);
		ArmorShopController shop = root.AddComponent<ArmorShopController> ();
		shop.manikin = Make ("Manikin", root.transform);
		shop.gunModels = Models ("Armor", shop.manikin.transform, 4);
		shop.bulletPouchModels = Models ("BulletPouch", (shop.bulletRoot = Make ("BulletRoot", root.transform)).transform, 3);
		shop.knifePouchModels = Models ("KnifePouch", (shop.knifeRoot = Make ("KnifeRoot", root.transform)).transform, 3);
		Wire (shop, Make ("Canvas").transform);
		root.SetActive (true);
	}

	// The seven skills; on PC the riding and sprint skills (indexes 3 and 5) come free and are skipped.
	static void SeclusionScene(string name)
	{
		GameObject root = Make ("Seclusion", null, false);
		SeclusionSceneController seclusion = root.AddComponent<SeclusionSceneController> ();
		string[] ids = { "concentration", "quick_sighting", "knife_skill", "horse_riding", "fast_reload", "sprint", "zoom_skill" };
		seclusion.skills = Array.ConvertAll (ids, id => new Skill { skillNameKey = id, maxLevel = id == "horse_riding" ? 2 : id == "sprint" ? 1 : 6 });
		Wire (seclusion, Make ("Canvas").transform);
		root.SetActive (true);
	}

	static void StoryScene(string name)
	{
		GameObject root = Make ("Story", null, false);
		StorySceneController story = root.AddComponent<StorySceneController> ();
		story.nextSceneToLoad = "Scenes/RamiMainScene";
		story.loadingWheel = Make ("loadingWheel", root.transform, false);
		Button ("NextButton", Make ("Canvas").transform, story, "LoadTheNextScene");
		root.SetActive (true);
	}
}
