using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

// The online joust's round: an arena with the local player, spawn points, the opponents' avatar prefabs, civilians and pickups.
public static partial class Scenes
{
	const string AvatarClips = "isShooting BulletFired .3, isShooting StartTurningToTargetHittable .05, isReloading OneReloadEnded .5 r,"
		+ " isDipciking DipcikSwingStarted .15, isDipciking DipcikSwingEnded .4, isMoving RunningFootHit .35 r, Jump JumpStarted .1, isJumping JumpEnded .9";

	// A remote participant's puppet: its Animator on the root, hit boxes on BulletTargetLayer, a barrel tip.
	static GameObject Avatar(string name, Transform parent)
	{
		PlayerAvatar av = Root<PlayerAvatar> (name, parent, Vector3.zero);
		av.name = name;
		GameObject go = av.gameObject;
		Body (go, 1.8f, 0.35f);
		go.AddComponent<Rigidbody> ();
		go.AddComponent<Disposable> ();
		Clips (go.AddComponent<Animator> (), null, AvatarClips);
		av.head = Part ("AvatarHead", go.transform, new Vector3 (0, 1.65f, 0), "BulletTargetLayer");
		av.head.AddComponent<SphereCollider> ().radius = 0.15f;
		av.head.AddComponent<AvatarHittablePart> ().damageMultiplier = 2;
		Box ("AvatarTorso", go.transform, new Vector3 (0, 1.1f, 0), new Vector3 (0.5f, 0.9f, 0.3f), "BulletTargetLayer").AddComponent<AvatarHittablePart> ();
		av.gunBarrelTip = Part ("AvatarBarrelTip", go.transform, new Vector3 (0.25f, 1.3f, 0.8f));
		return go;
	}

	static void Curcuna()
	{
		Transform world = Make ("Arena", null, false).transform;
		Box ("Ground", world, new Vector3 (0, -0.5f, 0), new Vector3 (120, 1, 120), "FloorLayer");
		Box ("Wall", world, new Vector3 (0, 1.5f, 8), new Vector3 (6, 3, 0.5f), "WallsLayer");
		for (int i = 0; i < 4; i++) {
			GameObject sp = Part ("PlayerSpawnPoint" + (i + 1), world, Quaternion.Euler (0, 90 * i, 0) * new Vector3 (0, 0, -20));
			sp.transform.rotation = Quaternion.Euler (0, 90 * i, 0);
			sp.AddComponent<PlayerSpawnPoint> ();
		}

		// The player: its model's Animator (with its clips' events) on the root, beside MultiGunner, Mover, Hittable and the Rigidbody.
		// Its clips don't turn it to a target (Mover's turning would stop its shot).
		MultiplayerCharacter mc = Root<MultiplayerCharacter> ("Player", null, Vector3.zero, 0, "PlayerLayer");
		GameObject player = mc.gameObject;
		Transform pt = player.transform;
		Body (player, 1.8f, 0.35f);
		player.AddComponent<Rigidbody> ();
		Animator anim = player.AddComponent<Animator> ();
		Clips (anim, null, PlayerModelClips);
		Clips (anim, null, "Jump JumpStarted .1, isJumping JumpEnded .9, Fall CrippleEnded 2");
		Hittable hp = player.AddComponent<Hittable> ();
		hp.hitPoints = 100;
		hp.hitCenter = Part ("HitCenter", pt, new Vector3 (0, 1.1f, 0));
		hp.upperVisiblePoint = Part ("UpperVisiblePoint", pt, new Vector3 (0, 1.6f, 0));
		player.AddComponent<Mover> ().climbPoint = Part ("ClimbPoint", pt, new Vector3 (0, 2, 0.6f));
		MultiGunner gunner = player.AddComponent<MultiGunner> ();
		gunner.gunDamage = 80;
		gunner.gunRange = 25;
		gunner.extraBulletCountMax = 24;
		mc.armature = Part ("Armature", pt, Vector3.zero);
		mc.skin = Part ("Skin", pt, Vector3.zero);
		gunner.myGunAH = Part ("Gun", mc.armature.transform, new Vector3 (0.25f, 1.3f, 0.45f)).AddComponent<Firearm> ();
		gunner.myGunAH.barrelTip = Part ("BarrelTip", gunner.myGunAH.transform, new Vector3 (0, 0, 0.3f));
		mc.myKnife = Part ("Knife", mc.armature.transform, new Vector3 (0.25f, 1.3f, 0.45f));
		mc.myKnife.AddComponent<MeshRenderer> ();
		mc.eyeCenter = Part ("EyeCenter", pt, new Vector3 (0, 1.6f, 0.1f));

		Transform prefabs = Make ("Prefabs", null, false).transform;
		mc.playerAvatarPrefabs = new[] { Avatar ("Sipahi", prefabs), Avatar ("Yeniçeri", prefabs), Avatar ("Akıncı", prefabs), Avatar ("Levent", prefabs) };
		mc.backupAvatarPrefab = mc.playerAvatarPrefabs [0];
		mc.dropBoxPrefab = Pickup ("DropBox", prefabs, Vector3.zero, 0, 0, 0).gameObject;
		mc.deadPusher = Template ("DeadPusher", prefabs);
		mc.deadPusher.AddComponent<PusherSphere> ();
		mc.thrownKnife = Template ("ThrownKnife", prefabs);
		mc.thrownKnife.AddComponent<Knife> ();
		mc.bloodExplosion = Template ("BloodExplosion", prefabs);
		mc.bulletConcreteHitExplosion = Template ("ConcreteHit", prefabs);
		mc.bulletMarkPrefab = Template ("BulletMark", prefabs);
		gunner.gunBlow = Template ("GunBlow", prefabs);

		// The HUD: score, time, notification, buttons, the joystick and the pause, exit and time-up panels.
		Transform hud = Make ("HUD", null, false).transform;
		mc.crouchButton = Button ("CrouchButton", hud, mc);
		mc.reloadButton = Button ("ReloadButton", hud, mc);
		gunner.clipBulletIndicator = Make<Text> ("clipBulletIndicator", mc.reloadButton.transform).gameObject;
		gunner.extraBulletIndicator = Make<Text> ("extraBulletIndicator", mc.reloadButton.transform).gameObject;
		mc.dipcikButton = Button ("DipcikButton", hud, mc);
		mc.knifeButton = Button ("KnifeButton", hud, mc, "KnifeSelectButtonClicked");
		mc.gunButton = Button ("GunButton", hud, mc, "GunSelectButtonClicked");
		mc.jumpButton = Button ("JumpButton", hud, player.GetComponent<Mover> ());
		mc.pauserButton = Button ("PauserButton", hud, mc);
		mc.joystick = Make<Joystick> ("Joystick", hud);
		mc.joystick.transform.position = new Vector3 (240, 240, 0);
		Buttons (mc, (mc.pauserMainPanel = Make ("pauserMainPanel", hud)).transform, "ContinueButton", "PauserExitButton");
		Buttons (mc, (mc.exitSurePanel = Make ("exitSurePanel", hud)).transform, "ExitSureButton", "ExitNotSureButton");
		Buttons (mc, (mc.timeUpPanel = Make ("timeUpPanel", hud)).transform, "TimeUpExitButton", "TimeUpLeaderboardButton");
		Transform message = (mc.pauserMessagePanel = Make ("pauserMessagePanel", hud)).transform;
		mc.pauserMessageText = Make<Text> ("pauserMessageText", message);
		mc.pauserMessageImage = Make<Image> ("pauserMessageImage", message);
		Button ("PauserMessageOkayButton", message, mc);
		hp.healthBarImage = Make<Image> ("healthBar", hud).gameObject;
		Wire (mc, hud);

		ThirdPersonFollowerCam cam = Root<ThirdPersonFollowerCam> ("Main Camera", null, new Vector3 (0, 2.4f, -5));
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<Camera> ();
		cam.target = pt;

		Transform npcs = Make ("NPCs", null, false).transform;
		Civilian ("Civilian1", npcs, new Vector3 (10, 0, 10)).isRandomWalker = true;
		Civilian ("Civilian2", npcs, new Vector3 (-10, 0, 10)).isSitter = true;
		Pickup ("AmmoPickup", npcs, new Vector3 (0, 0.5f, -14), 6, 0, 0);
		Pickup ("HealPickup", npcs, new Vector3 (14, 0.5f, 0), 0, 0, 0.25f);

		foreach (Transform root in new[] { world, hud, cam.transform, pt, npcs }) {
			root.gameObject.SetActive (true);
		}
		foreach (Transform t in npcs) {
			t.gameObject.SetActive (true);
		}
	}
}
