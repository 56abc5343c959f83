using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

// The levels: the chapter maps, the main missions and the side missions' scenes.
public static partial class Scenes
{
	static readonly Dictionary<string, Action<string>> levels = new Dictionary<string, Action<string>> {
		{ "Scenes/TutorialScene", Level },
		{ "Scenes/CiftlikScene", Level },
		{ "Scenes/RamiFindScene", Level },
		{ "Scenes/RamiDipcikScene", Level },
		{ "Scenes/RamiThrowScene", Level },
		{ "Scenes/RamiMainScene", Level },
		{ "Scenes/RamiMainScene2", Level },
		{ "Scenes/RamiMainSceneDefault", Level },
		{ "Scenes/SamatyaFindScene", Level },
		{ "Scenes/SamatyaMainScene", Level },
		{ "Scenes/TownScene", Level },
		{ "Scenes/AutoAimTryScene", Level },
		{ "Scenes/BuildingScene", Level },
	};

	// The messages each clip sends, "parameter message delay [repeat]": the parameter is what the code sets when the clip plays.
	const string PlayerModelClips = "isShooting BulletFired .3, isReloading OneReloadEnded .5 r, isThrowing KnifeThrowStarted .15, isThrowing KnifeThrowEnded .4,"
		+ " isDipciking DipcikSwingStarted .15, isDipciking DipcikSwingEnded .4, isPullingKnife KnifeGrabbed .3, isPullingKnife KnifePullEnded .5,"
		+ " isPullingGun GunGrabbed .3, isPullingGun GunPullEnded .5, Jump TryJumping .15, isMoving RunningFootHit .35 r, isWalking WalkingFootHit .5 r";
	const string PlayerRootClips = "Jump JumpStarted .1, isJumping JumpEnded .9, isClimbing ClimbEnded 1.9, Fall CrippleEnded 2,"
		+ " isShooting StartTurningToTargetHittable .05, isDipciking StartTurningToTargetHittable .05";
	const string GunnerClips = "isShooting StartTurningToTargetHittable .05, isShooting BulletFired .3, isReloading OneReloadEnded .5 r,"
		+ " isMoving RunningFootHit .35 r, isWalking WalkingFootHit .5 r";
	const string HorseClips = "currentSpeed RunningFootHit .3 r, currentSpeed RaiseAlarm 1 r";

	static void Clips(Animator a, GameObject receiver, string table)
	{
		foreach (string e in table.Split (',')) {
			string[] p = e.Trim ().Split (' ');
			a.AddEvent (p [0], p [1], float.Parse (p [2], CultureInfo.InvariantCulture), p.Length > 3, receiver);
		}
	}

	static GameObject Part(string name, Transform parent, Vector3 at, string layer = null)
	{
		GameObject go = Make (name, parent);
		go.transform.localPosition = at;
		if (layer != null) {
			go.layer = LayerMask.NameToLayer (layer);
		}
		return go;
	}

	static GameObject Box(string name, Transform parent, Vector3 at, Vector3 size, string layer, bool trigger = false)
	{
		GameObject go = Part (name, parent, at, layer);
		BoxCollider b = go.AddComponent<BoxCollider> ();
		b.size = size;
		b.isTrigger = trigger;
		return go;
	}

	static T Root<T>(string name, Transform parent, Vector3 at, float yaw = 0, string layer = null) where T : Component
	{
		GameObject go = Make (name, parent, false);
		go.transform.position = at;
		go.transform.rotation = Quaternion.Euler (0, yaw, 0);
		if (layer != null) {
			go.layer = LayerMask.NameToLayer (layer);
		}
		return go.AddComponent<T> ();
	}

	static CapsuleCollider Body(GameObject go, float height, float radius)
	{
		CapsuleCollider c = go.AddComponent<CapsuleCollider> ();
		c.center = new Vector3 (0, height / 2, 0);
		c.height = height;
		c.radius = radius;
		return c;
	}

	static GameObject Template(string name, Transform parent)
	{
		return Make (name, parent, false);
	}

	static Collectable Pickup(string name, Transform parent, Vector3 at, int bullets, int knives, float heal)
	{
		Collectable c = Root<Collectable> (name, parent, at);
		SphereCollider s = c.gameObject.AddComponent<SphereCollider> ();
		s.isTrigger = true;
		s.radius = 1;
		c.bulletCount = bullets;
		c.knifeCount = knives;
		c.healRate = heal;
		return c;
	}

	// An armed NPC: root collider on BulletTargetLayer, its Animator on the root, body parts on EnemyBodiesLayer.
	static Gunner Armed<T>(string name, Transform parent, Vector3 at, float yaw, GameObject gunBlow) where T : Component
	{
		T npc = Root<T> (name, parent, at, yaw, "BulletTargetLayer");
		GameObject go = npc.gameObject;
		Body (go, 1.8f, 0.4f);
		go.AddComponent<Rigidbody> ().isKinematic = true;
		Clips (go.AddComponent<Animator> (), null, GunnerClips);
		go.AddComponent<NavMeshAgent> ();
		Hittable h = go.AddComponent<Hittable> ();
		h.hitPoints = 100;
		Transform armature = Part ("Armature", go.transform, Vector3.zero).transform;
		h.upperVisiblePoint = Part ("Head", armature, new Vector3 (0, 1.65f, 0), "EnemyBodiesLayer");
		h.upperVisiblePoint.AddComponent<SphereCollider> ().radius = 0.15f;
		h.hitCenter = Box ("Torso", armature, new Vector3 (0, 1.15f, 0), new Vector3 (0.5f, 0.7f, 0.3f), "EnemyBodiesLayer");
		foreach (GameObject bone in new[] { h.upperVisiblePoint, h.hitCenter }) {
			bone.AddComponent<Rigidbody> ().isKinematic = true; // the ragdoll, still while the animator drives it
		}
		Gunner g = go.AddComponent<Gunner> ();
		g.gunDamage = 10;
		g.gunRange = 20;
		g.missPerMeter = 0.02f;
		g.gunBlow = gunBlow;
		g.myGunAH = Part ("Gun", armature, new Vector3 (0.25f, 1.3f, 0.5f)).AddComponent<Firearm> ();
		g.myGunAH.barrelTip = Part ("BarrelTip", g.myGunAH.transform, new Vector3 (0, 0, 0.3f));
		GameObject eyes = Part ("EyeCenter", go.transform, new Vector3 (0, 1.6f, 0.1f));
		Enemy e = npc as Enemy;
		if (e) {
			e.eyeCenter = eyes;
			e.armature = armature.gameObject;
			e.fingerTargetObject = Part ("FingerTarget", go.transform, new Vector3 (0, 1, 0), "FingerTargetLayer");
			e.fingerTargetObject.tag = "DynamicFingerTarget";
			e.fingerTargetObject.AddComponent<SphereCollider> ().radius = 1;
			e.fingerTargetObject.AddComponent<DynamicFingerTarget> ();
			go.AddComponent<Disposable> ();
		}
		Ally a = npc as Ally;
		if (a) {
			a.eyeCenter = eyes;
			a.armature = armature.gameObject;
		}
		return g;
	}

	static Civilian Civilian(string name, Transform parent, Vector3 at)
	{
		Civilian c = Root<Civilian> (name, parent, at);
		c.gameObject.AddComponent<NavMeshAgent> ();
		c.gameObject.AddComponent<Animator> ();
		return c;
	}

	static void Level(string name)
	{
		Transform world = Make ("Level", null, false).transform;
		Box ("Ground", world, new Vector3 (0, -0.5f, 0), new Vector3 (600, 1, 600), "FloorLayer");
		Box ("Cover", world, new Vector3 (-9, 1.5f, 12), new Vector3 (8, 3, 0.5f), "WallsLayer");
		for (int i = 1; i <= 6; i++) {
			Box ("Step" + i, world, new Vector3 (0, 0.9f * i, 3 * i + 1.5f), new Vector3 (2, 1.8f * i, 3), "WallsLayer");
		}
		Part ("Tree", world, new Vector3 (-30, 0, 30)).tag = "Tree";
		GameObject sun = Part ("Sun", world, new Vector3 (0, 50, 0));
		sun.tag = "Light";
		sun.AddComponent<Light> ();
		Part ("PlayerSpawnPoint", world, Vector3.zero).AddComponent<PlayerSpawnPoint> ();
		GameObject marked = Part ("MarkedSpawnPoint", world, new Vector3 (0, 0, -12));
		marked.SetActive (false);
		foreach (Vector3 p in new[] { new Vector3 (0, 0, 110), new Vector3 (110, 0, 0), new Vector3 (-90, 0, -70), new Vector3 (15, 0, -30) }) {
			Part ("EnemySpawnPoint", world, p).AddComponent<EnemySpawnPoint> ();
		}

		// The game controller and its prefabs (inactive templates).
		TPSGameController gc = Root<TPSGameController> ("GameController", null, Vector3.zero);
		Transform prefabs = Make ("Prefabs", gc.transform).transform;
		gc.isEndlessHunt = name == "Scenes/TownScene";
		gc.maxEnemyCount = gc.isEndlessHunt ? 12 : 8;
		gc.akcePerKilledEnemy = 10;
		gc.experPerKilledEnemy = 1;
		gc.markedSpawnPoints = new[] { marked };
		gc.missionGlow = Template ("MissionGlow", prefabs);
		gc.ezanlarObject = Template ("Ezanlar", prefabs);
		gc.horseNeighSounds = new[] { new AudioClip { name = "Neigh" } };
		gc.horsePuffSounds = new[] { new AudioClip { name = "Puff" } };
		gc.horseBrssSounds = new[] { new AudioClip { name = "Brss" } };
		gc.horseHirrSounds = new[] { new AudioClip { name = "Hirr" } };
		gc.bloodHit = Template ("BloodHit", prefabs);
		gc.bulletConcreteHitExplosion = Template ("ConcreteHit", prefabs);
		gc.bulletMarkPrefab = Template ("BulletMark", prefabs);
		gc.deadPusher = Template ("DeadPusher", prefabs);
		gc.deadPusher.AddComponent<PusherSphere> ();
		GameObject gunBlow = Template ("GunBlow", prefabs);
		gc.enemyDeathDropBox = Pickup ("DropBox", prefabs, Vector3.zero, 0, 0, 0).gameObject;
		gc.enemyDropHealthBoxPrefab = Pickup ("HealthBox", prefabs, Vector3.zero, 0, 0, 0).gameObject;
		gc.producedEnemyPrefabs = new[] { Armed<Enemy> ("ProducedEnemy", prefabs, Vector3.zero, 0, gunBlow).gameObject };
		MissionStarter hostage = Root<MissionStarter> ("HostageMissionStarter", prefabs, Vector3.zero);
		hostage.isHostageSaving = true;
		hostage.sceneFileToStart = "Scenes/HostageScene";
		MissionStarter harac = Root<MissionStarter> ("HaracMissionStarter", prefabs, Vector3.zero);
		harac.isHarac = true;
		harac.sceneFileToStart = "Scenes/HaracScene";
		foreach (MissionStarter m in new[] { hostage, harac }) {
			m.sceneFileToUnlock = "Scenes/TutorialScene";
			SphereCollider s = m.gameObject.AddComponent<SphereCollider> ();
			s.isTrigger = true;
			s.radius = 3;
		}
		gc.hostageMissionStarterPrefab = hostage.gameObject;
		gc.haracMissionStarterPrefab = harac.gameObject;
		Wire (gc, gc.transform);

		// The player, its model (the Animator, with its clips' events) and its gun, knife and pouches.
		ThirPersonCharacter pc = Root<ThirPersonCharacter> ("Player", null, Vector3.zero, 0, "PlayerLayer");
		GameObject player = pc.gameObject;
		Transform pt = player.transform;
		Body (player, 1.8f, 0.35f);
		player.AddComponent<Rigidbody> ().mass = 70;
		Hittable hp = player.AddComponent<Hittable> ();
		hp.hitPoints = 100;
		hp.hitCenter = Part ("HitCenter", pt, new Vector3 (0, 1.1f, 0));
		hp.upperVisiblePoint = Part ("UpperVisiblePoint", pt, new Vector3 (0, 1.6f, 0));
		Mover mover = player.AddComponent<Mover> ();
		mover.climbPoint = Part ("ClimbPoint", pt, new Vector3 (0, 2, 0.6f));
		Gunner gunner = player.AddComponent<Gunner> ();
		gunner.extraBulletCountMax = 24;
		gunner.gunBlow = gunBlow;
		GameObject model = Part ("Model", pt, Vector3.zero);
		Animator anim = model.AddComponent<Animator> ();
		model.AddComponent<AnimEventReceiver> ();
		Clips (anim, null, PlayerModelClips);
		Clips (anim, player, PlayerRootClips);
		anim.AddCurve ("Sprint", mover, "speed", 8f, 3f);
		anim.AddCurve ("Sprint", pc, "isSprinting", true, 3f);
		pc.armature = Part ("Armature", model.transform, Vector3.zero);
		pc.skin = Part ("Skin", model.transform, Vector3.zero);
		Transform hand = Part ("Hand", pc.armature.transform, new Vector3 (0.25f, 1.3f, 0.45f)).transform;
		gunner.myGunAH = Part ("Gun", hand, Vector3.zero).AddComponent<Firearm> ();
		gunner.myGunAH.barrelTip = Part ("BarrelTip", gunner.myGunAH.transform, new Vector3 (0, 0, 0.3f));
		pc.myGunAtHolster = Part ("Holster", pc.armature.transform, new Vector3 (0.2f, 0.9f, 0));
		GunItem[] guns = SceneLoader.instance ? SceneLoader.instance.gunItems : new GunItem[0];
		pc.pistols = Array.ConvertAll (guns, g => Part (g.id, gunner.myGunAH.transform, Vector3.zero));
		pc.pistolsAtHolster = Array.ConvertAll (guns, g => Part (g.id, pc.myGunAtHolster.transform, Vector3.zero));
		pc.myKnife = Part ("Knife", hand, Vector3.zero);
		pc.knifePouches = new GameObject[3];
		pc.bulletPouches = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			pc.bulletPouches [i] = Part ("BulletPouch" + (i + 1), pc.armature.transform, new Vector3 (0.2f, 0.9f, -0.1f));
			pc.knifePouches [i] = Part ("KnifePouch" + (i + 1), pc.armature.transform, new Vector3 (-0.2f, 0.9f, 0));
			KnifeSetHolder set = pc.knifePouches [i].AddComponent<KnifeSetHolder> ();
			set.knifeModels = new GameObject[pc.knifeCountMax + (i + 1) * StartupManager.knifeIncreasePerPouchLevel];
			for (int k = 0; k < set.knifeModels.Length; k++) {
				set.knifeModels [k] = Part ("PouchKnife" + (k + 1), pc.knifePouches [i].transform, Vector3.zero);
			}
		}
		pc.eyeCenter = Part ("EyeCenter", pt, new Vector3 (0, 1.6f, 0.1f));
		pc.theCompass = Part ("Compass", pt, new Vector3 (0, 2.3f, 0));
		pc.movementIndicator = Part ("MovementIndicator", pt, new Vector3 (0, 0.1f, 0));
		pc.thrownKnife = Template ("ThrownKnife", prefabs);
		pc.thrownKnife.AddComponent<Knife> ();
		pc.thrownKnife.AddComponent<Rigidbody> ();
		pc.mapTargetPrefab = Template ("MapTarget", prefabs);
		pc.mapTargetPrefab.AddComponent<MeshRenderer> ();
		pc.mapTargetPrefab.AddComponent<CompassTarget> ();

		// The HUD: counters, buttons, images, the joystick and the pause panels.
		Transform hud = Make ("HUD", null, false).transform;
		Transform panel = (pc.playerControlPanel = Make ("playerControlPanel", hud)).transform;
		pc.jumpButton = Button ("JumpButton", panel, mover);
		pc.crouchButton = Button ("CrouchButton", panel, pc);
		pc.sprintButton = Button ("SprintButton", panel, pc);
		pc.reloadButton = Button ("ReloadButton", panel, pc);
		gunner.clipBulletIndicator = Make<Text> ("clipBulletIndicator", pc.reloadButton.transform).gameObject;
		gunner.extraBulletIndicator = Make<Text> ("extraBulletIndicator", pc.reloadButton.transform).gameObject;
		pc.knifeButton = Button ("KnifeButton", panel, pc, "KnifeSelectButtonClicked");
		pc.gunButton = Button ("GunButton", panel, pc, "GunSelectButtonClicked");
		pc.dipcikButton = Button ("DipcikButton", panel, pc);
		pc.stabButton = Button ("StabButton", panel, null);
		pc.eyeButton = Button ("EyeButton", panel, pc);
		pc.slowButton = Button ("SlowButton", panel, pc);
		pc.autoFireButton = Button ("AutoFireButton", panel, pc);
		pc.runButton = Button ("RunButton", panel, pc, "RunOrWalkButtonClicked");
		pc.walkButton = Button ("WalkButton", panel, pc, "RunOrWalkButtonClicked");
		pc.mapButton = Button ("MapButton", hud, pc);
		pc.pauserButton = Button ("PauserButton", hud, pc);
		pc.goToMissionButton = Button ("GoToMissionButton", hud, pc);
		pc.joystick = Make<Joystick> ("Joystick", hud);
		pc.joystick.gameObject.AddComponent<Image> ();
		pc.akceText = Make<Text> ("akceText", (pc.akceUI = Make ("akceUI", hud)).transform);
		pc.akceToGetText = Make<Text> ("akceToGetText", pc.akceUI.transform);
		pc.akcePenaltyText = Make<Text> ("akcePenaltyText", pc.akceUI.transform);
		pc.experText = Make<Text> ("experText", (pc.experUI = Make ("experUI", hud)).transform);
		pc.experToGetText = Make<Text> ("experToGetText", pc.experUI.transform);
		pc.experPenaltyText = Make<Text> ("experPenaltyText", pc.experUI.transform);
		pc.intelText = Make<Text> ("intelText", (pc.intelUI = Make ("intelUI", hud)).transform);
		pc.scoreText = Make<Text> ("scoreText", (pc.scoreUIObject = Make ("scoreUIObject", hud)).transform);
		Transform pause = (pc.pauserMainPanel = Make ("pauserMainPanel", hud)).transform;
		Buttons (pc, pause, "PauserExitButton", "PauserRestartButton", "ShowLeaderboardButton");
		InputField console = Make<InputField> ("ConsoleField", pause);
		console.textComponent = gc.consoleText;
		gc.consoleText.transform.SetParent (console.transform, false);
		console.onEndEdit.AddListener (gc.ConsoleStringEntered);
		calls [console] = new[] { "ConsoleStringEntered", null };
		Buttons (pc, (pc.exitSurePanel = Make ("exitSurePanel", hud)).transform, "ExitSureButton", "ExitNotSureButton");
		Buttons (pc, (pc.restartSurePanel = Make ("restartSurePanel", hud)).transform, "RestartSureButton", "RestartNotSureButton");
		Transform message = (pc.pauserMessagePanel = Make ("pauserMessagePanel", hud)).transform;
		pc.pauserMessageText = Make<Text> ("pauserMessageText", message);
		pc.pauserMessageImage = Make<Image> ("pauserMessageImage", message);
		Button ("PauserMessageOkayButton", message, pc);
		Buttons (pc, (pc.timeUpPanel = Make ("timeUpPanel", hud, false)).transform, "RestartSureButton", "ExitSureButton", "ShowLeaderboardButton");
		hp.healthBarImage = Make<Image> ("healthBar", hud).gameObject;
		Wire (pc, hud);

		// The cameras: the main one follows the player; the map camera looks down.
		ThirdPersonFollowerCam cam = Root<ThirdPersonFollowerCam> ("MainCamera", null, new Vector3 (0, 2.4f, -5));
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<Camera> ();
		cam.target = pt;
		pc.mapCamera = Root<Camera> ("MapCamera", null, new Vector3 (0, 300, 0));
		pc.mapCamera.transform.rotation = Quaternion.Euler (90, 0, 0);
		pc.mapCamera.orthographic = true;
		pc.mapCamera.orthographicSize = 150;

		// Those the player meets: enemies (one out of range, one behind the cover, one by the ally, a runner who gives up
		// when Enemy1 falls), an ally, civilians, a horse to ride, a free horse with its cart, pickups and a moving platform.
		Transform npcs = Make ("NPCs", null, false).transform;
		Gunner enemy1 = Armed<Enemy> ("Enemy1", npcs, new Vector3 (7, 0, 9), 0, gunBlow);
		Armed<Enemy> ("Enemy2", npcs, new Vector3 (12, 0, 32), 0, gunBlow);
		Armed<Enemy> ("Enemy3", npcs, new Vector3 (-12, 0, 18), 0, gunBlow);
		Armed<Enemy> ("Enemy4", npcs, new Vector3 (-70, 0, -40), 0, gunBlow);
		Enemy runner = Armed<Enemy> ("Enemy5", npcs, new Vector3 (25, 0, 5), 0, gunBlow).GetComponent<Enemy> ();
		runner.willRunAwayFromPlayer = true;
		enemy1.gameObject.AddComponent<Triggerer> ().enemyToSurrender = runner;
		Ally ally = Armed<Ally> ("Ally", npcs, new Vector3 (-50, 0, -25), 0, gunBlow).GetComponent<Ally> ();
		ally.followedObject = player;
		ally.healRatePerSecond = 0.05f;
		ally.wantedFireRange = 15;
		ally.GetComponent<Gunner> ().gunDamage = 40;
		Civilian ("Civilian1", npcs, new Vector3 (20, 0, 20)).canHaveHaracMission = true;
		Civilian sitter = Civilian ("Civilian2", npcs, new Vector3 (-20, 0, 25));
		Civilian watcher = Civilian ("Civilian3", npcs, new Vector3 (25, 0, -10));
		sitter.isSitter = watcher.turnsToPlayer = true;
		sitter.isRandomWalker = watcher.isRandomWalker = false;
		RideableHorse horse = Root<RideableHorse> ("Horse", npcs, new Vector3 (-10, 0, -2), 0, "WallsLayer");
		CapsuleCollider belt = Body (horse.gameObject, 2.4f, 0.5f);
		belt.direction = 2;
		belt.center = new Vector3 (0, 1.2f, 0);
		horse.gameObject.AddComponent<Rigidbody> ().mass = 500;
		Clips (horse.gameObject.AddComponent<Animator> (), null, HorseClips);
		horse.manPoint = Part ("ManPoint", horse.transform, new Vector3 (0, 1.5f, 0));
		horse.mapIcon = Part ("MapIcon", horse.transform, new Vector3 (0, 5, 0));
		// The road out, ahead of the horse: riding on keeps the horse for the next scene.
		GameObject road = Box ("Road", world, new Vector3 (-10, 1, 60), new Vector3 (10, 2, 4), "Ignore Raycast", true);
		road.AddComponent<TriggeredPauserMessage> ().willShowAMessage = false;
		Triggerer roadOut = road.AddComponent<Triggerer> ();
		roadOut.willKeepTheHorse = roadOut.willSwitchToAScene = true;
		roadOut.sceneToSwitchTo = "Scenes/TownScene";
		FreeHorse freeHorse = Root<FreeHorse> ("FreeHorse", npcs, new Vector3 (20, 0, -30));
		freeHorse.gameObject.AddComponent<NavMeshAgent> ();
		Clips (freeHorse.gameObject.AddComponent<Animator> (), null, HorseClips);
		freeHorse.followCloseEnoughDistance = 5;
		Body (freeHorse.gameObject, 2.4f, 0.5f);
		freeHorse.gameObject.AddComponent<Rigidbody> ().isKinematic = true;
		GameObject routeA = Box ("HorseRouterA", world, new Vector3 (20, 0, -30), new Vector3 (3, 4, 3), null, true);
		GameObject routeB = Box ("HorseRouterB", world, new Vector3 (20, 0, -5), new Vector3 (3, 4, 3), null, true);
		routeA.AddComponent<FreeHorseRouter> ().routingPoint = routeB;
		routeB.AddComponent<FreeHorseRouter> ().routingPoint = routeA;
		HorseFollowingCart cart = Root<HorseFollowingCart> ("Cart", npcs, new Vector3 (20, 0, -34));
		cart.anchorPoint = Part ("CartAnchor", freeHorse.transform, new Vector3 (0, 0, -1.5f));
		cart.wheels = new[] { Part ("LeftWheel", cart.transform, new Vector3 (-1, 0.5f, 0)), Part ("RightWheel", cart.transform, new Vector3 (1, 0.5f, 0)) };
		Pickup ("AmmoPickup", npcs, new Vector3 (2, 0.5f, -4), 6, 0, 0);
		Pickup ("KnifePickup", npcs, new Vector3 (-2, 0.5f, -4), 0, 2, 0);
		Pickup ("HealPickup", npcs, new Vector3 (0, 0.5f, -7), 0, 0, 0.25f);
		RingHorse platform = Root<RingHorse> ("MovingPlatform", npcs, new Vector3 (30, 0, -20));
		platform.gameObject.AddComponent<Rigidbody> ().isKinematic = true;
		platform.visitPoints = new[] { Part ("PlatformStopA", world, new Vector3 (30, 0, -20)), Part ("PlatformStopB", world, new Vector3 (30, 0, 20)) };
		Box ("Deck", platform.transform, new Vector3 (0, 0.1f, 0), new Vector3 (4, 0.2f, 4), "WallsLayer");
		Box ("PlatformTrigger", platform.transform, new Vector3 (0, 1.1f, 0), new Vector3 (4, 2, 4), null, true).AddComponent<TouchPlatform> ();
		// An ambush: walking into its zone wakes a ghost that sends two men to the rally point.
		Ghost ghost = Root<Ghost> ("Ghost", world, new Vector3 (0, 0, -90));
		ghost.producedEnemyPrefab1 = Armed<Enemy> ("GhostEnemy", prefabs, Vector3.zero, 0, gunBlow).gameObject;
		ghost.countToProduce = 2;
		ghost.rallyPoint = Part ("RallyPoint", world, new Vector3 (0, 0, -60));
		GameObject ambush = Box ("AmbushZone", world, new Vector3 (0, 1, -45), new Vector3 (20, 2, 4), null, true);
		ambush.AddComponent<TriggeredPauserMessage> ().willShowAMessage = false;
		ambush.AddComponent<Triggerer> ().objectToActivate = ghost.gameObject;
		if (name == "Scenes/AutoAimTryScene") {
			Make ("AutoAimTryButtonEnabler", npcs).AddComponent<AutoAimTryButtonEnabler> ();
		}
		Missions (name, gc, world, npcs);

		foreach (Transform root in new[] { world, hud, cam.transform, pc.mapCamera.transform, gc.transform, pt, npcs }) {
			root.gameObject.SetActive (true);
		}
		foreach (Transform t in npcs) {
			t.gameObject.SetActive (true);
		}
	}
}
