using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Fresh;

public class PlayerTests
{
	static ThirPersonCharacter Player { get { return TPSGameController.thePlayer; } }
	static Hittable Health { get { return Player.GetComponent<Hittable> (); } }

	[Fact]
	public void SlowMotionSlowsTimeForAWhileAndEyeModeZoomsUntilARun()
	{
		Level (g => g.concentrationSkillLevel = g.zoomSkillLevel = 1);
		Device.Command ("click SlowButtonClicked");
		EngineHost.Run (1);
		Assert.Equal (0.3f, Time.timeScale, 3);
		Assert.Contains ("SlowButton (disabled)", Screen ());
		EngineHost.Run (14);
		Assert.Equal (1f, Time.timeScale);

		Device.Command ("click EyeButtonClicked");
		Assert.True (Player.isOnEyeMode && !Player.armature.activeSelf);
		Assert.Equal (15f, Camera.main.fieldOfView);
		Device.Command ("axis Vertical 1");
		EngineHost.Run (1);
		Assert.False (Player.isOnEyeMode);
		Assert.True (Player.armature.activeSelf);
	}

	[Fact]
	public void SlowMotionNeedsConcentrationAndLocksOutLongerAtLowerLevels()
	{
		foreach (int level in new[] { 0, 2 }) {
			Level (g => g.concentrationSkillLevel = level);
			if (level == 0) {
				Assert.DoesNotContain ("SlowButton", Screen ());
				continue;
			}
			Device.Command ("click SlowButtonClicked");
			Assert.InRange (Player.timeToUnlockSlowButton, 47, 48);
			Assert.Contains ("slowTimeText: " + Player.timeToUnlockSlowButton, Screen ());
			float game = Time.time;
			while (Time.timeScale < 1) {
				EngineHost.Run (0.1f);
			}
			Assert.InRange (Time.time - game, 3 + level, 3.5f + level);
			EngineHost.Run (Player.timeToUnlockSlowButton - 2);
			Assert.Contains ("SlowButton (disabled)", Screen ());
			EngineHost.Run (3);
			Assert.Contains ("SlowButton,", Screen ());
			Assert.DoesNotContain ("slowTimeText", Screen ());
		}
	}

	static void Mount()
	{
		Player.transform.position = new Vector3 (-10, 0, -3.6f);
		EngineHost.Run (0.5f);
		Device.Command ("click JumpButtonClicked");
		EngineHost.Run (2);
	}

	[Fact]
	public void ARiderMountsTramplesAnEnemyAtSpeedKeepsTheHorseOnTheRoadOutAndDismounts()
	{
		Level (g => g.horseRidingSkillLevel = 1);
		RideableHorse horse = Device.Find ("Horse").GetComponent<RideableHorse> ();
		Mount ();
		Assert.Equal (horse, Player.ridingHorse);
		Assert.Contains ("CrouchButton (disabled)", Screen ());
		Device.Command ("axis Vertical 1");
		EngineHost.Run (3);
		Hittable enemy = Device.Find ("Enemy4").GetComponent<Hittable> ();
		enemy.transform.position = horse.transform.position + horse.transform.forward * 8;
		EngineHost.Run (1);
		Assert.True (enemy.isDead);
		EngineHost.Run (2);
		Device.Command ("axis Vertical 0");
		Assert.Equal ("Scenes/TownScene", EngineHost.sceneName);
		Assert.Equal (horse, Player.ridingHorse);
		Assert.Single (UnityEngine.Object.FindObjectsOfType<RideableHorse> ());
		EngineHost.Run (2);
		Device.Command ("click JumpButtonClicked");
		EngineHost.Run (2);
		Assert.Null (Player.ridingHorse);
		Assert.Contains ("CrouchButton,", Screen ());
	}

	[Fact]
	public void RidingNeedsTheSkillAndShootingFromTheSaddleNeedsItsSecondLevel()
	{
		foreach (int skill in new[] { 0, 2 }) {
			Level (g => g.horseRidingSkillLevel = skill);
			Assert.Equal (skill > 0, Device.Find ("MapIcon") != null);
			Mount ();
			Assert.Equal (skill > 0, Player.ridingHorse != null);
			if (skill > 0) {
				Device.Command ("tap Enemy1");
				EngineHost.Run (1);
				Assert.NotNull (Player.ridingHorse);
				Assert.True (Device.Find ("Enemy1").GetComponent<Hittable> ().hitPoints < 100);
			}
		}
	}

	[Fact]
	public void ADragTurnsTheCameraAndOnTheMapPansItAPinchZoomsAndATapOnAHorseAStarterOrARelicMarksItForTheCompass()
	{
		Level (g => {
			g.horseRidingSkillLevel = 1;
			g.addToCompletedScenes ("Scenes/TutorialScene");
		}, "Scenes/CiftlikScene");
		Vector3 behind = Player.mainCamera.transform.position;
		Device.Command ("drag 300 0");
		Assert.True (Vector3.Distance (behind, Player.mainCamera.transform.position) > 1.5f);
		Device.Command ("click MapButtonClicked");
		Camera map = Player.mapCamera;
		Assert.True (Player.isOnMapMode && map.enabled && !Player.mainCamera.enabled);
		Assert.DoesNotContain ("JumpButton", Screen ());
		Device.Command ("drag 200 0");
		Assert.True (map.transform.position.x < -5);
		Device.Command ("pinch 200");
		Assert.InRange (map.orthographicSize, 60, 140);

		Device.Command ("tap Horse");
		Assert.Contains ("notificationText: " + LocalizationManager.instance.GetLocalizedValue ("ride_binek"), Screen ());
		Assert.Equal (Device.Find ("Horse").transform.position, Player.compassTarget.transform.position);
		foreach (MissionStarter starter in UnityEngine.Object.FindObjectsOfType<MissionStarter> ()) {
			if (!starter.attachedCivilian) {
				Device.Command ("tap " + starter.name);
				Assert.Equal (starter, Player.lastActivatedMissionStarter);
				Assert.Equal (starter.transform.position, Player.compassTarget.transform.position);
			}
		}
		Assert.Contains ("notificationText: ", Screen ());
		// A relic out of the horse's reach (a tap takes the first starter, then the first horse, within 10 m).
		Transform relic = Device.Find ("SecretRelic0").transform;
		relic.position = new Vector3 (-8, 0.5f, -20);
		Device.Command ("tap SecretRelic0");
		Assert.Equal (relic.position, Player.compassTarget.transform.position);
		Assert.True (Player.compassTargetMapMark.activeSelf);

		Device.Command ("click MapButtonClicked");
		Assert.False (Player.isOnMapMode || map.enabled);
		Assert.Contains ("JumpButton", Screen ());
		Vector3 toRelic = relic.position - Player.theCompass.transform.position;
		Assert.True (Vector3.Angle (toRelic, Player.theCompass.transform.forward) < 1);

		// A player without a map button still hides the crosshair as it wakes.
		Player.mapButton = null;
		Player.crosshairImage.gameObject.SetActive (true);
		UnityEngine.Object.Instantiate (Player.gameObject);
		Assert.False (Player.crosshairImage.gameObject.activeSelf);
	}

	[Fact]
	public void TheScreenShowsTheHealthBarFallOnAHurtAndRiseOnAHeal()
	{
		Level ();
		Assert.Contains ("healthBar: 1\n", Screen ());
		Player.transform.position = new Vector3 (0, 10, -20);
		EngineHost.Run (2);
		Assert.Contains ("healthBar: 0.8\n", Screen ());
		Player.transform.position = new Vector3 (0, 0, -7);
		EngineHost.Run (0.5f);
		Assert.Contains ("healthBar: 1\n", Screen ());
	}

	[Fact]
	public void PauseStopsTimeRestartKeepsTheHealthExitLeavesForTheMapAndDeathShowsTimeUp()
	{
		Level (g => g.lastHealthRatio = 0.5f, "Scenes/CiftlikScene");
		SceneLoader.instance.LoadScene ("Scenes/RamiFindScene");
		EngineHost.Run (1);
		Device.Command ("click PauserButtonClicked");
		Assert.Equal (0f, Time.timeScale);
		Assert.Contains ("PauserExitButton, PauserRestartButton, ShowLeaderboardButton", Screen ());
		Device.Command ("click PauserButtonClicked");
		Assert.Equal (1f, Time.timeScale);
		Assert.DoesNotContain ("PauserExitButton", Screen ());

		Health.ReceiveDamage (25);
		Click ("PauserButtonClicked", "PauserRestartButtonClicked", "RestartSureButtonClicked");
		EngineHost.Run (1);
		Assert.Equal ("Scenes/RamiFindScene", EngineHost.sceneName);
		Assert.Equal (50f, Health.hitPoints);
		Click ("PauserButtonClicked", "PauserExitButtonClicked", "ExitSureButtonClicked");
		EngineHost.Run (1);
		Assert.Equal ("Scenes/CiftlikScene", EngineHost.sceneName);

		Health.ReceiveDamage (1000);
		EngineHost.Run (2);
		Assert.Contains ("RestartSureButton, ExitSureButton, ShowLeaderboardButton", Screen ());
		Click ("ExitSureButtonClicked");
		EngineHost.Run (1);
		Assert.Equal ("Scenes/MainMenuScene", EngineHost.sceneName);
	}

	[Fact]
	public void LowHealthHealsItselfAKillsRewardDripsIntoTheSaveAndLeavingSavesTheHealth()
	{
		Level (null, "Scenes/CiftlikScene");
		Hittable h = Health;
		h.ReceiveDamage (90);
		EngineHost.Run (6);
		Assert.InRange (h.hitPoints, 20, 26);
		h.ReceiveDamage (h.hitPoints - 30);
		EngineHost.Run (3);
		Assert.Equal (30f, h.hitPoints);

		Device.Find ("Enemy1").GetComponent<Hittable> ().ReceiveDamage (1000);
		Assert.Equal (10, TheGame.instance.rewardedAkce);
		EngineHost.Run (1);
		Assert.Equal (0, TheGame.instance.rewardedAkce);
		Assert.Contains ("akceText: 10", Screen ());
		Assert.Equal (10, Saved ().akce);
		Assert.Equal (1f, Saved ().lastHealthRatio);
		SceneLoader.instance.LoadScene ("Scenes/RamiFindScene");
		EngineHost.Run (1);
		Assert.Equal (0.3f, Saved ().lastHealthRatio, 3);
	}

	// A line typed into the console's field while paused; ending the edit sends it on.
	static void Type(string line)
	{
		Device.Command ("click PauserButtonClicked");
		Device.Command ("click ConsoleField " + line);
	}

	[Fact]
	public void TheConsoleGivesMoneyExperienceAndIntelScalesTimeCompletesAndResets()
	{
		Level (null, "Scenes/RamiFindScene");
		Type ("gmmny 500");
		Type ("gvmxp 40");
		Type ("gvmntl 2");
		Assert.Equal (1f, Time.timeScale);
		Assert.Contains ("akceText: 500", Screen ());
		Assert.Contains ("experText: 40", Screen ());
		Assert.Equal (2, TheGame.instance.intel);
		Type ("tmscl 0.5");
		EngineHost.Run (2);
		Assert.Equal (0.5f, Time.timeScale);
		Type ("cmpltscn");
		EngineHost.Run (3);
		Assert.NotEqual ("Scenes/RamiFindScene", EngineHost.sceneName);
		Assert.True (Saved ().IsSceneCompleted ("Scenes/RamiFindScene"));

		SceneLoader.instance.LoadScene ("Scenes/CiftlikScene");
		EngineHost.Run (1);
		Type ("cmpltall");
		EngineHost.Run (2);
		Assert.True (Saved ().IsSceneCompleted ("Scenes/SamatyaFindScene"));
		SceneLoader.instance.LoadScene ("Scenes/CiftlikScene");
		EngineHost.Run (1);
		Type ("rstthgm");
		EngineHost.Run (2);
		Assert.Equal ("Scenes/MainMenuScene", EngineHost.sceneName);
		Assert.Equal (0, TheGame.instance.akce);
		Assert.Empty (TheGame.instance.completedScenes);
	}
}
