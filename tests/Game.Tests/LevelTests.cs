using System;
using UnityEngine;
using Xunit;
using static Fresh;

public class LevelTests
{
	static ThirPersonCharacter Player { get { return TPSGameController.thePlayer; } }
	static Vector3 At { get { return Player.transform.position; } }

	static Hittable Npc(string name)
	{
		return Device.Find (name).GetComponent<Hittable> ();
	}

	static void Hold(string axis, float value, float seconds)
	{
		Device.Command ("axis " + axis + " " + value);
		EngineHost.Run (seconds);
		Device.Command ("axis " + axis + " 0");
	}

	[Fact]
	public void SpawnTakesHitPointsFromArmorAndTheSavedHealthAndShowsTheCounters()
	{
		Level (g => {
			g.armorLevel = 2;
			g.lastHealthRatio = 0.5f;
			g.akce = 500;
			g.experience = 20;
			g.bulletPouchLevel = 1;
			g.knifePouchLevel = 1;
		});
		Hittable h = Player.GetComponent<Hittable> ();
		Assert.Equal (200f, h.startingHitPoints);
		Assert.Equal (100f, h.hitPoints);
		Assert.True (At.magnitude < 0.01f);
		string screen = Device.Command ("screen");
		foreach (string shown in new[] { "akceText: 500", "experText: 20", "clipBulletIndicator: 6", "extraBulletIndicator: 18" }) {
			Assert.Contains (shown, screen);
		}
		Device.Command ("click KnifeSelectButtonClicked");
		Assert.Contains ("knifeCountText: 9", Device.Command ("screen"));

		SceneLoader.instance.willStartAtMarkedSpawnPoint = true;
		SceneLoader.instance.markedSpawnPointName = "MarkedSpawnPoint";
		SceneLoader.instance.LoadScene ("Scenes/TutorialScene");
		EngineHost.Run (1);
		Assert.True (Vector3.Distance (At, new Vector3 (0, 0, -12)) < 0.01f);
		SceneLoader.instance.willStartAtRecordedPosition = true;
		SceneLoader.instance.recordedPosition = new Vector3 (5, 3, 5);
		SceneLoader.instance.recordedCameraPosition = new Vector3 (5, 5, 0);
		SceneLoader.instance.LoadScene ("Scenes/TutorialScene");
		EngineHost.Run (1);
		Assert.True (Vector3.Distance (At, new Vector3 (5, 0, 5)) < 0.01f);
	}

	[Fact]
	public void TheJoystickRunsOrWalksTheToggleForcesOneAndTheCameraTurnsWithIt()
	{
		Level (g => g.runWalkToggle = true);
		Hold ("Vertical", 0.5f, 1);
		Assert.InRange (At.z, 4.8f, 5.1f);
		Device.Command ("click RunOrWalkButtonClicked");
		Assert.Contains ("RunButton", Device.Command ("screen"));
		Hold ("Vertical", 1, 1);
		Assert.InRange (At.z, 6.9f, 7.3f);

		Transform cam = Camera.main.transform;
		Func<float> heading = () => Quaternion.LookRotation (Vector3.Scale (At - cam.position, new Vector3 (1, 0, 1))).eulerAngles.y;
		Hold ("Horizontal", 1, 1);
		Assert.InRange (heading (), 30, 90);
		TheGame.instance.cameraAutoRotate = false;
		float before = heading ();
		Hold ("Horizontal", 1, 1);
		Assert.InRange (Mathf.DeltaAngle (before, heading ()), -10, 10);
	}

	[Fact]
	public void JumpGoesUpAndDownAndAJumpAtAWallsEdgeClimbsIt()
	{
		Level ();
		Device.Command ("click JumpButtonClicked");
		Assert.InRange (At.y, 0.4f, 1.1f);
		EngineHost.Run (1.5f);
		Assert.True (At.y < 0.01f);

		Hold ("Vertical", 0.5f, 1.2f);
		Device.Command ("click JumpButtonClicked");
		EngineHost.Run (2.5f);
		Assert.InRange (At.y, 1.79f, 1.82f);
		Assert.False (Player.meMover.isInClimbingState);
	}

	[Fact]
	public void AFallOverFourAndAHalfMetresCripplesForAWhileAndOverEightHurts()
	{
		Level ();
		Hittable h = Player.GetComponent<Hittable> ();
		foreach (float height in new[] { 4f, 6f, 10f }) {
			Player.transform.position = new Vector3 (0, height, -20);
			EngineHost.Run (1.6f);
			Assert.Equal (height > 4.5f, Player.meMover.isCrippled);
			Assert.Equal (height > 8 ? 80 : 100, h.hitPoints, 0);
			EngineHost.Run (2);
			Assert.False (Player.meMover.isCrippled);
		}
	}

	[Fact]
	public void CrouchSneaksSlowlyAndALearnedSprintStandsUpAndRunsFasterForAWhile()
	{
		Level ();
		Assert.StartsWith ("nothing to press", Device.Command ("click SprintButtonClicked"));
		Level (g => g.sprintSkillLevel = 1);
		Assert.Contains ("SprintButton", Device.Command ("screen"));
		Device.Command ("click CrouchButtonClicked");
		Assert.True (Player.isOnCrouchMode && Player.anim.GetBool ("isOnCrouch"));
		Hold ("Vertical", 1, 1);
		Assert.InRange (At.z, 1.7f, 1.9f);
		Device.Command ("click SprintButtonClicked");
		Assert.False (Player.isOnCrouchMode || Player.anim.GetBool ("isOnCrouch"));
		Vector3 from = At;
		Hold ("Horizontal", 1, 1);
		float sprinted = Vector3.Distance (from, At);
		Assert.DoesNotContain ("SprintButton", Device.Command ("screen"));
		EngineHost.Run (3);
		Assert.Contains ("SprintButton", Device.Command ("screen"));
		from = At;
		Hold ("Horizontal", 1, 1);
		Assert.True (sprinted > Vector3.Distance (from, At) + 1);
	}

	[Fact]
	public void TappingAnEnemyInRangeOrTheAutoFireButtonShootsItAndAKillScoresDropsAndPays()
	{
		Level (null, "Scenes/AutoAimTryScene");
		Player.joystick = null; // a scene without a joystick: its taps go on as well
		Hittable enemy = Npc ("Enemy1");
		Device.Command ("tap Enemy1");
		EngineHost.Run (1);
		string screen = Device.Command ("screen");
		Assert.Contains ("clipBulletIndicator: 5", screen);
		Assert.Contains ("AutoFireButton", screen);
		Assert.InRange (enemy.hitPoints, 55, 65);
		Device.Command ("click AutoFireButtonClicked");
		EngineHost.Run (1.5f);
		Device.Command ("tap Enemy1");
		EngineHost.Run (1.5f);
		Assert.True (enemy.isDead);
		Assert.Equal (1, Player.score);
		Assert.NotNull (Device.Find ("DropBox(Clone)"));
		Assert.Contains ("akceToGetText: +10", Device.Command ("screen"));
		Assert.Empty (EngineHost.errors);
	}

	[Fact]
	public void ReloadAddsABulletAtATimeByButtonAndWhenTheClipIsEmpty()
	{
		Level ();
		Player.meGunner.bulletsInClip = 2;
		Device.Command ("click ReloadButtonClicked");
		EngineHost.Run (0.3f);
		Assert.Contains ("clipBulletIndicator: 3\nextraBulletIndicator: 11", Device.Command ("screen"));
		EngineHost.Run (2);
		Assert.Contains ("clipBulletIndicator: 6\nextraBulletIndicator: 8", Device.Command ("screen"));
		Player.meGunner.bulletsInClip = 0;
		Device.Command ("tap Enemy1");
		EngineHost.Run (0.5f);
		Assert.Equal (7, Player.meGunner.extraBulletCount);
	}

	[Fact]
	public void AThrownKnifeKillsAndComesBackInTheDropAndTheRifleButtStrikesWithinReach()
	{
		Level ();
		Device.Command ("click KnifeSelectButtonClicked");
		EngineHost.Run (0.3f);
		Assert.True (Player.myKnife.activeSelf && !Player.meGunner.myGunAH.gameObject.activeSelf);
		Device.Command ("tap Enemy1");
		EngineHost.Run (0.5f);
		Assert.True (Npc ("Enemy1").isDead);
		Assert.Contains ("knifeCountText: 5", Device.Command ("screen"));
		GameObject drop = Device.Find ("DropBox(Clone)");
		Assert.Equal (1, drop.GetComponent<Collectable> ().knifeCount);
		Player.transform.position = drop.transform.position + Vector3.down;
		EngineHost.Run (0.2f);
		Assert.Equal (6, Player.knifeCount);
		Device.Command ("click GunSelectButtonClicked");
		EngineHost.Run (0.3f);
		Assert.True (Player.meGunner.myGunAH.gameObject.activeSelf && !Player.isOnKnifeMode);

		Player.transform.position = new Vector3 (12, 0, 31);
		Device.Command ("click DipcikButtonClicked");
		EngineHost.Run (0.5f);
		Assert.True (Npc ("Enemy2").isDead);
	}

	[Fact]
	public void ABulletLosesDamageWithDistanceAndAKillEndsTheTarget()
	{
		Level ();
		Hittable enemy = Npc ("Enemy1");
		Vector3 aim = enemy.hitCenter.transform.position;
		float[] lost = new float [2];
		for (int i = 0; i < 2; i++) {
			float before = enemy.hitPoints;
			TPSGameController.FireBullet (true, false, false, aim + Vector3.back * 10 * (i + 1), aim, 60, 25, 0.75f, null, 0);
			lost [i] = before - enemy.hitPoints;
		}
		Assert.True (lost [0] > lost [1] && lost [1] > 0);
		TPSGameController.FireBullet (true, false, false, aim + Vector3.back * 10, aim, 60, 25, 0.75f, null, 0);
		Assert.True (enemy.isDead);
		Assert.DoesNotContain (enemy.GetComponent<Enemy> (), TPSGameController.instance.enemies);
		Assert.Equal (1, Player.score);
	}

	[Fact]
	public void AKillPaysIntoTheGameOnAMapAndIntoTheCompletionRewardInAMission()
	{
		foreach (string scene in new[] { "Scenes/CiftlikScene", "Scenes/RamiFindScene" }) {
			Level (null, scene);
			Npc ("Enemy1").ReceiveDamage (1000);
			bool map = SceneLoader.instance.isOnMainMap;
			Assert.Equal (map ? 10 : 0, TheGame.instance.rewardedAkce + TheGame.instance.akce);
			Assert.Equal (map ? 1 : 0, TheGame.instance.experience);
			Assert.Equal (map ? 0 : 10, TPSGameController.instance.akceToEarnOnCompletion);
		}
	}

	[Fact]
	public void AnEnemyOutOfRangeOrOutOfSightIsNotShot()
	{
		Level ();
		Device.Command ("tap Enemy2");
		Assert.True (Player.outOfRangeImage.enabled);
		Device.Command ("tap Enemy3");
		EngineHost.Run (0.5f);
		Assert.True (Player.noSightImage.enabled);
		Assert.Equal (6, Player.meGunner.bulletsInClip);
		Assert.Equal (200, Npc ("Enemy2").hitPoints + Npc ("Enemy3").hitPoints);
	}
}
